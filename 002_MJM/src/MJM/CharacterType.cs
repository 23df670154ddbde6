namespace MJM {
    public enum CharacterType {
        /// <summary>
        /// The values run 0 to 13, 14 to 29 are unused, and Special is 30. The values are explicit
        /// and must stay fixed.
        /// </summary>
        Street          = 0, // ストリート不良
        Host            = 1, // ホスト
        NiceGray        = 2, // いい感じのオッサン
        Massive         = 3, // 大柄のオッサン
        Casual          = 4, // カジュアルなオッサン
        OL              = 5, // おしゃれなOL
        Taiku           = 6, // 体育教師みたいなオッサン
        Visual          = 7, // ビジュアル系バンドのおっさん
        Intell          = 8, // インテリ眼鏡のおっさん
        Business        = 9, // ビジネスマン
        Boss            = 10, // ヤクザの兄貴
        Healing         = 11, // ゆるふわ系おっさん
        Actor           = 12, // 俳優?の方
        Aniki           = 13, // 兄貴
        
        Special     = 30,  // スペシャルキャラクター
    }
}
