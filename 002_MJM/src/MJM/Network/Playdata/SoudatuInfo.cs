/*
 * Holds a flag that is NONE or one of two SOUDATUSEN variants, along with gen_num and four level
 * values, lv1 to lv4. All of them are read-only and set by the constructor.
 */
namespace MJM.Network.Playdata
{
    public struct SoudatuInfo
    {
        public enum SoudatuInfoFlag
        {
            NONE,
            SOUDATUSEN,
            SOUDATUSEN_SP
        }

        public readonly SoudatuInfo.SoudatuInfoFlag flag;

        public readonly int gen_num;

        public readonly int lv1;

        public readonly int lv2;

        public readonly int lv3;

        public readonly int lv4;

        /// <summary>
        /// Because NONE is zero, default(SoudatuInfo) has flag NONE and every number set to 0.
        /// </summary>
        public SoudatuInfo(SoudatuInfo.SoudatuInfoFlag soudatuInfoFlag, int gen_num, int lv1, int lv2, int lv3, int lv4)
        {
            this.flag = soudatuInfoFlag;
            this.gen_num = gen_num;
            this.lv1 = lv1;
            this.lv2 = lv2;
            this.lv3 = lv3;
            this.lv4 = lv4;
        }
    }
}
