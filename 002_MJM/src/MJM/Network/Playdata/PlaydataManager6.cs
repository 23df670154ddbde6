using System.Collections.Generic;
using System.Net;
using MJM;
using MJM.Item;
using MJM.SpMode;
using MJM.DoubleupMode;
using Menu;
namespace MJM.Network.Playdata
{
	//=========================================================
	/// <summary>
	/// スペシャルモード設定取得コールバック
	/// </summary>
	public delegate void ReceiveGetSpecialModeCallback (
		bool success,                    //成功フラグ
		HttpStatusCode statusCode,       //HTTPステータスコード
		SpecialModeSetting spModeSetting,//スペシャルモード設定
		SpecialModeData eventCSetting,   //イベントC設定
		DoubleupModeSetting doubleupModeSetting, //ダブルアップ設定
		List<SpecialModeData>  eventDSetting //イベントD設定
	);

	//=========================================================
	/// <summary>
	/// モードデータ取得コールバック
	/// </summary>
	public delegate void ReceiveGetModeData (
		bool success,                    //成功フラグ
		HttpStatusCode statusCode,       //HTTPステータスコード
		PlayTicket playTicket,           //リーグ用ダミーチケット
		bool canUseTicket,
		PlayerLeagueData league4nin,
		PlayerLeagueData league3nin,
		PlayerLeagueResult leagueResult4nin,
		PlayerLeagueResult leagueResult3nin,
		int? doubleupStraightVictories,
		TournamentV2ModeMenuData tournament_v2_ton, //トーナメントv2遊べるトーナメントデータ
		TournamentV2ModeMenuParam tournament_v2_param_ton,
		TournamentV2ModeMenuData tournament_v2_3ma,
		TournamentV2ModeMenuParam tournament_v2_param_3ma
	);

	//=========================================================
	/// <summary>
	/// ゲームモード設定取得コールバック
	/// </summary>
	public delegate void ReceiveGameModeSettingCallback (
		bool success,   //成功フラグ
		HttpStatusCode statusCode,   //HTTPステータスコード
		List<GameModeSetting> gameModeSettings,
		MainMenuOpenSetting mainMenuOpenSetting,  //メニュー画面の開け方制御設定
		bool isBeginnerGuideOn,
		string daniModeRequirementStr,
		string highRankModeRequirement
	);

	//=========================================================
	/// <summary>
	/// プレイデータ取得共通コールバック
	/// </summary>
	public delegate void ReceiveGetPlaydataCallback (
		bool success,       //成功フラグ
		HttpStatusCode statusCode, // HTTPステータスコード
		PlayerProfileData prof,
		string gachaNoticeMessage,
		PlayerLeagueResult leagueResult4nin,
		PlayerLeagueResult leagueResult3nin
	);

	//=========================================================
	/// <summary>
	/// 情報取得結果共通コールバック
	/// </summary>
	public delegate void ReceiveGameInfoCallback (
		bool success,   //成功フラグ
		HttpStatusCode statusCode, //HTTPステータスコード
		SoudatuInfo? soudatuInfo,   // 争奪情報(NULLなら表示させない)
		TreasureChanceInfo? tcInfo    //宝箱チャンス情報
	);

}
