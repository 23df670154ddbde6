/*
 * Lists the kinds of player action and holds one action being handled: the player it comes from,
 * the player it targets and the tile involved.
 */
namespace Game
{
	/// <summary>
	/// プレイヤーアクションの種類
	/// </summary>
	public enum PlayerActionType
	{
		Tsumohai,
		Dahai,
		TsumoAgari,
		Act99,
		Ankan,
		Kakan,
		RyuKyoku,
		ReactionNone,
		ReactionRon,
		ReactionPon,
		ReactionChi,
		ReactionMinkan,
		ReactionNagashiMangan,
	}

	/// <summary>
	/// プレイヤーが処理中のアクション（ツモ、打牌、鳴き等）の対象
	/// </summary>
	public class PlayerActionData
	{
		public short SourcePlayerID { get; set; }	// 発信元のPlayerのID
		public short TargetPlayerID { get; set; }	// 対象となるPlayerのID
		public MJM.PaiData TargetPai { get; set; }	// 対象の牌
	}
}
