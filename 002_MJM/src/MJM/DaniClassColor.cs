namespace MJM {
    public enum DaniClassColor {
        /// <summary>
        /// NON is 0 and means no colour.
        /// </summary>
        NON    = 0,

        BLUE   = 1, //　青
        RED    = 2, //　赤
        PURPLE = 3, //　紫
        GOLD   = 4  //　金
    }
}
