using MJM.Item.Treasure.TreasureProperty;
using MJM.Item.Treasure.TreasureDisp;
using MJM;

namespace MJM.Item
{
    public enum ItemRarity
    {
        Unknown,
        Common,     // コモン
        Uncommon,   // アンコモン
        Rare,       // レア
        SuperRare,  // スーパーレア
    }

    /// <summary>
    /// A higher value is drawn and touched above a lower one; purchase windows sit at 73 to 77 so
    /// they cover the shop list.
    /// </summary>
    public enum Priority_ItemMenu
    {
        SUB_MENU_BLACK_SCREEN = 50,
        SUB_MENU_AVATAR_BASE = 51,

        CONFIRM_WINDOW = 52,		// 確認ダイアログは一番使われる可能性が高い(所持アイテムがすべて無くなった時など)ので、サブメニュー相当にしました

        CONFIRM_BUTTON = 53,

        SUB_MENU_BASE = 55,
        SUB_MENU_CARD = 56,
        SUB_MENU_BUTTON = 57,

        MOVE_MENU_BLACK_SCREEN = 70,
        MOVE_MENU_BASE = 71,		// 外側へ移動するメニューは画面ブラック、ベース、ボタン
        MOVE_MENU_BUTTON = 72,

        PurchaseWindowMask = 73,		// マスクの優先度。課金ボタン付きアイテムの購入ウインドウを出すとき、ショップ一覧の優先度を超えるため
        PurchaseBase = 74,		// 課金ボタン付きアイテムの購入ウインドウ
        PurchaseButton = 75,		// 課金ボタン付きアイテムの購入ボタン
        PurchaseBanner = 76,		// 課金ボタン付きアイテムの購入ウインドウのバナー(アプリ内課金なので、バナーではないが、見栄えは常に最上に)
        PurchaseBuyingMask = 77,		// 課金処理で使用する中央くるくるマスク

        /// <summary>
        /// Far above every other layer so the unsafe-area mask always stays on top.
        /// </summary>
        TouchPriorityOfUnsafeAreaMask = 9999,   // 端末ごとの余白部分を暗くするマスクの優先度。スクリーンサイズに依存するため、アイテムメニューの一部として実装する

        /// <summary>
        /// Upper bound for priorities.
        /// </summary>
        Max = 10000,
    }

	/// <summary>
	/// 購入できるアイテムの方法
	/// </summary>
	public enum ShopType
	{
		/// <summary>
		/// UrlJump and ChangeNickname are shop entries that are not ordinary items.
		/// </summary>
		Unknown				= 0,
		Normal				= 1,		// 通常のアイテムが買える
		MedalExchange		= 2,		// メダル交換で買える
		WebShop				= 3,		// Webショップで申し込み
		NoahOffer			= 4,		// ノアのオファーであそぶ、で獲得できる 

		/// <summary>
		/// URLJump はアイテム自体ではない特別なもの。
		/// </summary>
		UrlJump				= 5,

		ChangeNickname		= 6,		// ニックネーム変更

		/// <summary>牌色の交換</summary>
		PaiColorExchange	= 7,

		/// <summary>上がり演出の交換</summary>
		AgariEffectExchange = 8,
	};

	/// <summary>
	/// 通貨の単位
	/// </summary>
	public enum ShopCurrency
	{
        Unknown = 0,
        /// <summary>メダル</summary>
        Medal = 1,
        /// <summary>MJチップ</summary>
        MJChip = 2,
        /// <summary>金</summary>
        Gold = 3,
	};

    /// <summary>
    /// アイテムの所持場所。
    /// このタイプを見て、アイテムは他の場所へ移動できるかどうかを判定している。
    /// (アバター着せ替えのみ用途が違っているので、専用のデータ形式になっている。)
    /// </summary>
    public enum ItemLocationType
    {
        /// <summary>
        /// Decides whether an item may move between locations; selector locations 5 to 9 mirror the
        /// equipable item types.
        /// </summary>
        None = 0,
        Closet = 1,     // クロゼット
        Garage = 2,     // ガレージ
        Temporary = 3,  // 移動先
        CardBinder = 4, // 手作りカード
        CharaSelector = 5,  // キャラ選択
        VoiceSelector = 6,  // 声選択
        BgmSelector = 7,  // BGM選択
        PaiColorSelector = 8,  // 牌色選択
        AgariEffectSelector = 9,  // 上がり演出選択
    }

    /// <summary>
    /// 自分の持っているアイテムの種類
    /// </summary>
    public enum TreasureItemType
    {
        Unknown = 0,
        CustomizeItem = 1,  // カスタマイズ
        Card = 2,   // 手作りカード
        MJChip = 3, // 麻雀チップ

        /// <summary>
        /// メダル
        /// </summary>
        Medal = 4,

        /// <summary>
        /// Values are explicit because they match item kind codes; do not reorder them.
        /// </summary>
        PSO = 5,
        Character = 6,  // キャラ
        Voice = 7,  // ボイス
        BGM = 8,  // BGM
        Ticket = 9,  // 券

        /// <summary>
        /// カジノチップ
        /// </summary>
        CasinoChip = 10,

        /// <summary>牌色ID</summary>
        PaiColor = 11,

        /// <summary>上がり演出ID</summary>
        AgariEffect = 12,
    };

    /// <summary>
    /// Ordered by box grade, from Wood at 1 to Special at 4.
    /// </summary>
    public enum TreasureBoxKind
    {
        Unknown = 0,
        Wood = 1,
        Silver = 2,
        Gold = 3,
        Special = 4,
    }

    /// <summary>
    /// Unknown is 0, so a default MedalKind is not a real medal.
    /// </summary>
    public enum MedalKind
    {
        Unknown,
        /// <summary>
        /// 銅メダル
        /// </summary>
        Bronze,
        /// <summary>
        /// 銀メダル
        /// </summary>
        Silver,
        /// <summary>
        /// 金メダル
        /// </summary>
        Gold,
    }

    /// <summary>
    /// The gaps between 7 and 14 and between 16 and 101 are intentional; values must match the
    /// server's ticket IDs.
    /// </summary>
    public enum TicketImageType
    {
        // 不正な値
        Unknown = 0,

        ChipGacha = 1,                       // チップガチャ券
        ChipGachaSP = 2,                     // 金チップガチャ券

        /// <summary>段位認定(段位上限撤廃後)</summary>
        DaniPlayTicket = 3,               

        /// <summary>イベント専用の券</summary>
        EventPlayTicket = 4,              

        /// <summary>高レート戦専用の券</summary>
        HighRankPlayTicket = 5,

        /// <summary>スペシャルゲーム用の券</summary>
        SpecialModePlayTicket = 6,

        /// <summary>段位認定(段位上限撤廃前)</summary>
        NormalRankPlayTicket = 7,

        // 名人戦トーナメント
        TournamentTicket = 14,

        ///<summary>キャラクター入手用コイン</summary>
        SPCharaGachaCoin = 16,

        /// <summary>
        /// Sits far apart from the play tickets at 101.
        /// </summary>
        GarageTicket = 101,
    }

    /// <summary>
    /// 何かのアイテムに特別な要素を持たせたい場合はこのインターフェイスを継承し、
    /// このインターフェイスを使用すればよい
    /// </summary>
    public interface IMasterIDItem
    {
        /// <summary>マスターID</summary>
        uint MasterID { get; }
    }

    public interface ITreasureData
    {
        /// <summary>アイテム種別</summary>
        TreasureItemType ItemType { get; }

        /// <summary>
        /// 通常のアイテムかどうか
        /// </summary>
        bool IsGoldItem { get; }
    }

    /// <summary>
    /// True when this price covers the given price.
    /// </summary>
    public interface IPrice
    {
        bool Enough(IPrice price);
    }

    public interface IMedalPrice : IPrice
    {
        /// <summary>
        /// Returns the number of medals of that kind.
        /// </summary>
        int this[MedalKind kind] { get; }
    }
}
