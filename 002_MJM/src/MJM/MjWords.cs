/*
 * Holds the fixed Japanese display strings for item, currency, storage and error wording as static
 * readonly fields, so the game's UI code can share one spelling of each term.
 */
namespace MJM
{
	// 麻雀のゲームシステムで使う単語
	public static class MjWords
	{
    public static readonly string SP_CHARA_WITH_VOICE = "ボイス付キャラクター";

    public static readonly string JIKKYOU = "実況・解説";
    /// <summary>
    /// Static readonly fields initialize in textual order, so JIKKYOU must stay declared above this
    /// line; if it came later, concatenation would treat the still-null value as empty and this
    /// would be just the suffix.
    /// </summary>
    public static readonly string JIKKYOU_VOICE = JIKKYOU + "ボイス";

		// チケットガチャ
		public static readonly string TICKET_PLAY = "段位認定/トーナメントPLAY券";   
		public static readonly string TICKET_EVENT = "イベントPLAY券";

		// チップガチャ
		public static readonly string TICKET_GACHA = "チップガチャ券";
		public static readonly string TICKET_GACHA_SP = "チップガチャSP券";
		public static readonly string TICKET_TOUR = "トーナメントエントリー券";

    // SPキャラガチャ
    public static readonly string SPCHARA_GACHA_COIN = "SPキャラガチャコイン";

		// プレイ本数
		public static readonly string MEDAL_BRONZE = "銅メダル";
		public static readonly string MEDAL_SILVER = "銀メダル";
		public static readonly string MEDAL_GOLD = "金メダル";

		// チップ
		public static readonly string MJCHIP = "MJチップ";
    public static readonly string CASINO_CHIP = "カジノチップ";
		/// <summary>
		/// This is a full-width character, not ASCII, so any text built or compared with it must
		/// use the same character.
		/// </summary>
		public static readonly string UNIT_OF_CHIP = "Ｇ";
		
		// アイテム
		public static readonly string BINGO_CARD = "アガリ牌deBingoカード";
		public static readonly string CHALLENGE_CARD = "チャレンジカード";
		
		// アバター・CP
		public static readonly string CLOSET = "クローゼット";
		public static readonly string GARAGE = "倉庫";
    public static readonly string CARD_BINDER = "カードバインダー";

		// 一時預かり所
		public static readonly string TEMPORARY_GARAGE = "一時預かり所";

    #region カジノで出てくるワード

    /// <summary>
    /// The embedded \n splits this message over two lines when it is shown in a multi-line text
    /// box.
    /// </summary>
    public static readonly string CASINO_FUNDAGE_CHECK_IS_FAILED =
				"MJチップ、GOLD、\nカジノチップが足りません。";

    #endregion

    public static readonly string AGARI_EFFECT = "アガリ演出";
    public static readonly string YOU_CAN_PLAY_OFFLINE_ONLY = "オフラインモードのみプレイできます。";

    /// <summary>
    /// The three download errors are separate cases: failing to receive the file list, failing to
    /// download the files themselves, and failing to read a list that was received.
    /// </summary>
    public static readonly string ERROR_DOWNLOADING_DLFILELIST = "追加ファイル情報を受信できませんでした。";
    public static readonly string ERROR_DOWNLOADING_DLFILELIST_RESOURCE = "ダウンロードに失敗しました。";
    public static readonly string ERROR_LOADING_DLFILELIST = "追加ファイル情報の読み込みに失敗しました。";
    public static readonly string RESOURCE_NAME_ONLINE = "オンライン対戦に必要なファイル";
    public static readonly string RESOURCE_NAME_UPDATED = "追加データ";
  }
}
