namespace Menu.LoginBonus
{
    /// <summary>
    /// ボーナスアイテムの種類
    /// マスターデータと揃えること
    /// </summary>
    public enum BonusItemKind
    {
        /// <summary>無し</summary>
        NONE = 0,
        /// <summary>アイテムボックス(木)</summary>
        BOX_WOOD,
        /// <summary>アイテムボックス (銀)</summary>
        BOX_SILVER,
        /// <summary>アイテムボックス(金)</summary>
        BOX_GOLD,
        /// <summary>アイテムボックス(SP)</summary>
        BOX_SP,
        /// <summary>装飾</summary>
        ICON_ACCE,
        /// <summary>背景アイコン</summary>
        ICON_BG,
        /// <summary>枠デコ</summary>
        ICON_DECO,
        /// <summary>顔アイコン</summary>
        ICON_FACE,
        /// <summary>頭アイコン</summary>
        ICON_HEAD,
        /// <summary>牌背インナー</summary>
        ICON_INNER,
        /// <summary>牌背面</summary>
        ICON_OUTER,
        /// <summary>牌背表面</summary>
        ICON_SURFACE,
        /// <summary>枠アイコン</summary>
        ICON_WAKU,
        /// <summary>BGM</summary>
        ICON_BGM,
        /// <summary>ボイス</summary>
        ICON_VOICE,
        /// <summary>キャラクター</summary>
        ICON_CHARA,
        /// <summary>銅メダル</summary>
        MEDAL_BRONZE,
        /// <summary>銀メダル</summary>
        MEDAL_SILVER,
        /// <summary>金メダル</summary>
        MEDAL_GOLD,
        /// <summary>プレイチケット</summary>
        TICKET_PLAY,
        /// <summary>特別ドカ勝ちフリーチケット</summary>
        TICKET_EVENT,
        /// <summary>パネルを削ろう ガチャコイン</summary>
        TICKET_GACHA,
        /// <summary>パネルを削ろう プレミアムガチャコイン</summary>
        TICKET_GACHA_SP,
        /// <summary>全カード</summary>
        CARD_ALL,
        /// <summary>チップ</summary>
        CHIP,
        /// <summary>天鳳アイコン</summary>
        ICON_TOPS,
        /// <summary>エントリチケット</summary>
        TICKET_TOUR,
        /// <summary>カジノチップ</summary>
        CASINO_CHIP,
        /// <summary>ガチャコイン</summary>
        GACHA_COIN,
    }
}
