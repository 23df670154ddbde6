/*
 * Runs the full login for one account as a chain of server callbacks: login, post-login, play-log
 * upload and report, apply results, profile, mode settings, stamps, BGM, avatar parts, tile
 * colour, win effect, background and board surface, then a coroutine that fetches asset file lists
 * and add-on files. Each callback stores its result in UserDataManager or a static holder and then
 * sends the next request, so the code fixes the order of the steps. A failed step ends the chain
 * by clearing isProcessingAppServerRequest, and the later steps also reset PostLoginStatusCode to
 * Unknown. The caller builds the agent, which sends the first request at once, and then calls
 * Update repeatedly. Update polls IsProcessing and saves account data once, after everything has
 * finished.
 */
using CpuGameCount;
using DLFileList;
using Global;
using MJM;
using MJM.ApplyResult;
using MJM.Avatar;
using MJM.Banner;
using MJM.Casino;
using MJM.CardItem;
using MJM.DoubleupMode;
using MJM.Event;
using MJM.Network;
using MJM.Network.AvatarParts;
using MJM.Network.Config;
using MJM.Network.Login;
using MJM.Network.Playdata;
using MJM.Network.Report;
using MJM.Network.UserCustomize;
using MJM.SpMode;
using MJM.Network.Userdata;
using Menu;
using Prj.Tar;
using Regist;
using BribeVex;
using Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Login
{
	/// <summary>
	/// ログイン処理アゲント。
	/// </summary>
	public class LoginAgent
	{
		#region フィールド
		//--------------------------------------------------

		//----------------------------------------------
		// アカウント登録
		//----------------------------------------------

		/// <summary>
		/// アカウント情報の変更か全く新規で設定したものかのフラグ。
		/// </summary>
		private bool isChangeData;

		//----------------------------------------------
		// ログイン情報記憶
		//----------------------------------------------

		private bool rememberMe = true;

		//----------------------------------------------
		// アバター取得
		//----------------------------------------------

		private readonly int retryDownloadAvatarMax = 3;

		/// <summary>
		/// アバター取得のリトライカウンター
		/// </summary>
		private int retryDownloadAvatarCount;

		//----------------------------------------------
		// 対局・レコード情報取得
		//----------------------------------------------

		private readonly int retryGetPlaydataMax = 3;

		/// <summary>
		/// 対局・レコード情報取得のリトライカウンター
		/// </summary>
		private int retryGetPlaydataCount;

		//----------------------------------------------
		// モード設定取得
		//----------------------------------------------

		private readonly int retryGameModeSettingMax = 3;

		/// <summary>
		/// モード設定取得リトライカウンター
		/// </summary>
		private int retryGameModeSettingCount;

		//----------------------------------------------
		// スペシャルモード設定取得
		//----------------------------------------------

		private readonly int retrySpecialModeSettingMax = 3;

		/// <summary>
		/// スペシャルモード設定取得のリトライカウンター
		/// </summary>
		private int retrySpecialModeSettingCount;

		//----------------------------------------------
		// BGM
		//----------------------------------------------

		private readonly int retryUserEquipBgmMax = 3;
		/// <summary>
		/// Number of re-requests already made for the equipped BGM lists. At most
		/// retryUserEquipBgmMax (3) are made before the login is marked failed. Counters are never
		/// reset, so each agent gets one budget per step.
		/// </summary>
		private int retryUserEquipBgmCount;

		//----------------------------------------------
		// 枠
		//----------------------------------------------

		private readonly int retryDownloadWakuMax = 3;
		/// <summary>
		/// Used by both onReceiveSpecialAvatar and onReceiveWaku, so retries spent on the character
		/// part reduce the retries left for the frame.
		/// </summary>
		private int retryDownloadWakuCount;

		//----------------------------------------------
		// 牌の色
		//----------------------------------------------

		private readonly int retryUserEquipPaiColorItemIdMax = 3;
		/// <summary>
		/// Counts re-requests of the equipped tile-colour item id. This is separate from
		/// retryDownloadPaiColorCount, which counts downloads of that item's colour info.
		/// </summary>
		private int retryUserEquipPaiColorItemIdCount;

		/// <summary>
		/// Limit on re-requests of the colour info file in onReceivePaiColor. Each request uses
		/// paicolor_item_id.
		/// </summary>
		private readonly int retryDownloadPaiColorMax = 3;
		private int retryDownloadPaiColorCount;

		//----------------------------------------------
		// 花萬混一色・暗一色成立時エフェクト
		//----------------------------------------------

		private readonly int retryUserEquipAgariEffectItemIdMax = 3;
		/// <summary>
		/// Counts re-requests of the equipped win-effect item id, limited to 3.
		/// </summary>
		private int retryUserEquipAgariEffectItemIdCount;

		//----------------------------------------------
		// BG
		//----------------------------------------------

		private readonly int retryDownloadBGMax = 3;
		/// <summary>
		/// Counts re-downloads of the background part, limited to 3.
		/// </summary>
		private int retryDownloadBGCount;

		//----------------------------------------------
		// 盤面
		//----------------------------------------------

		private readonly int retryDownloadSurfaceMax = 3;
		/// <summary>
		/// Counts re-downloads of the board surface part. It is only used when SurfaceItemID is
		/// non-zero.
		/// </summary>
		private int retryDownloadSurfaceCount;

		//----------------------------------------------

		private MJM.PlayerProfileData profileData;

		/// <summary>
		/// True from construction until the last step succeeds or any step fails. IsProcessing
		/// combines it with PostLoginStatusCode and the event manager state.
		/// </summary>
		private bool isProcessingAppServerRequest;

		//----------------------------------------------
		// プレイログ投稿 2011/11/30
		//----------------------------------------------
		private StringBuilder play_log;

		/// <summary>
		/// Holds the equipped tile-colour item id between onReceiveGetUserEquipPaiColorItemId and
		/// every retry in onReceivePaiColor, so each retry asks for the same item.
		/// </summary>
		private uint paicolor_item_id;

		//----------------------------------------------
		// DLするAssetリスト取得
		//----------------------------------------------
		private readonly int retryDownloadDLFileListMax = 3;
		/// <summary>
		/// Holds the running dlTask coroutine. Every exit path of dlTask sets it back to null.
		/// </summary>
		private Coroutine downloadDLFileListTask;

		#endregion

		#region 静的メソッド
		//--------------------------------------------------

		/// <summary>
		/// 引数で指定された文字列に対してＳＨＡ１によるハッシュ値を取得し、
		/// 16進の文字列にして返します。
		/// </summary>
		private static string CreateHashedString(string s)
		{
			byte[] hash;
			// Encoding.Unicode is UTF-16 little-endian, so each character contributes two bytes;
			// "A" hashes as 0x41 0x00. The result therefore differs from a SHA-1 of the UTF-8
			// bytes of the same text.
			using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
			{
				hash = sha1.ComputeHash(Encoding.Unicode.GetBytes(s));
			}

			StringBuilder builder = new StringBuilder();
			foreach (byte b in hash)
			{
				// Alignment 0 adds no padding, and x2 writes each byte as two lowercase hex
				// digits, e.g. 10 becomes "0a". The 20 SHA-1 bytes therefore give a 40-character
				// string.
				builder.Append(string.Format("{0,0:x2}", b));
			}
			return builder.ToString();
		}

		#endregion

		#region コンストラクタ

		/// <summary>
		/// Normal login: calls the full constructor with forced login off and no one-time key.
		/// </summary>
		public LoginAgent(string loginID, string password,
			Regist.AccountData.AccountType accountType, bool isChangeRegistData, bool rememberMe)
			: this(loginID, password, accountType, isChangeRegistData,
					rememberMe,
					false, null)
		{ }

		/// <summary>
		/// Resets the previous session and profile, sends the login request immediately, and sets
		/// the processing flag, so IsProcessing reports true from the moment the object exists.
		/// </summary>
		public LoginAgent(string loginID, string password,
			Regist.AccountData.AccountType accountType, bool isChangeRegistData, bool rememberMe,
			bool forceLogin, string oneTimeKeyForForceLogin)
		{

			// These credentials are sent by RequestLogin and written back by saveAccountData when
			// the result is known.
			this.LoginData = new LoginData { ID = loginID, Password = password, AccountType = accountType, IsForceLogin = forceLogin };
			this.isChangeData = isChangeRegistData;

			this.rememberMe = rememberMe;

			// ログインの処理が進行中かどうかのフラグ
			this.isProcessingAppServerRequest = true;

			// PostLoginの結果
			this.PostLoginStatusCode = MJM.Network.Login.PostLoginStatusCode.Unknown;

			// Kept until onReceiveLogin passes it to RequestPostLogin together with IsForceLogin.
			this.oneTimeKeyForForceLogin = oneTimeKeyForForceLogin;

			// 前回セッション情報クリア
			MJM.Network.NetworkSessionManager.Clear();

			// プロフィール系もクリア
			MJM.UserDataManager.RemoveData<MJM.PlayerProfileData>(MJM.UserDataType.PlayerProfile);
			// onReceivePostLogin fills in nickname, region and avatar here. onReceivePlaydata then
			// copies them onto the fetched profile.
			profileData = default(MJM.PlayerProfileData);

			// ログインID保存
			if(accountType == Regist.AccountData.AccountType.MJM_ID)
			{
				// Only MJM_ID accounts have their login ID saved here. Other account types skip
				// this.
				MJM.Network.Settings.SaveLoginID(loginID);
			}

			// 読み込み元ID初期化
			GlobalSequenceRecorder.init(loginID);
			// Set lists are cleared here; onReceiveUserEquipBgm later writes the account's lists
			// with overwriteSetList.
			SoundManager.resetAllSetList();

			// アプリケーションサーバにログインリクエスト送信
			// 暗号化はアプリケーションサーバ側で一括で行うためここでは何もしない
			MJM.Network.ApplicationServerAPI.RequestLogin(this.LoginData.ID, this.LoginData.Password, this.LoginData.AccountType, onReceiveLogin);

			// 闘鬼牌を使用する前提のシーケンスとなっているため先に読み込んでしまう
			if (!DraveBex.FileSets.CARD.INFO.IsLoaded)
			{
				// Each card file set is loaded only if its IsLoaded flag is false, so a second
				// agent does not reload it. This happens after the login request has been sent.
				DraveBex.FileSets.CARD.INFO.Load(true);
			}

			if (!DraveBex.FileSets.CARD.USERCARD.IsLoaded)
			{
				DraveBex.FileSets.CARD.USERCARD.Load(true);
			}
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// Trace: a login failure leaves PostLoginStatusCode Unknown with the flag false, so the
		/// first check gives false. After a successful chain the flag is false and the status
		/// non-Unknown, so the result depends on EventManager. It is false if event info failed,
		/// true until IsReady, then false.
		/// </summary>
		public bool IsProcessing
		{
			get
			{
				// ログインが失敗していたら処理せずに抜ける
				if (this.isProcessingAppServerRequest == false &&
					this.PostLoginStatusCode == PostLoginStatusCode.Unknown)
				{
					// Reached when onReceiveLogin failed (the status is still Unknown from the
					// constructor) or a later step reset the status to Unknown.
					return false;
				}

				// 既にイベント情報の取得に失敗しているため終了
				if (this.isProcessingAppServerRequest == false &&
					EventManager.IsGetEventInfoFailed == true)
				{
					return false;
				}

				// リクエストが全て終わっていない、またはイベント情報の取得が終わっていない
				if (this.isProcessingAppServerRequest ||
					EventManager.IsReady == false)
				{
					// EventManager is started only in onReceivePostLogin, so after a full chain
					// the agent keeps reporting busy until event info is ready.
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Set by onReceiveLogin from the server response and read by updateAccountData.
		/// </summary>
		public LoginStatusCode LoginStatusCode { get; private set; }
		/// <summary>
		/// Besides holding the server's answer, this is set back to Unknown by any failed later
		/// step. Unknown therefore also means the login did not complete.
		/// </summary>
		public PostLoginStatusCode PostLoginStatusCode { get; private set; }
		public string StatusMessage { get; private set; }

		public LoginData LoginData { get; private set; }
		public string LoginMessage { get; private set; }
		/// <summary>
		/// Assigned only when post-login returns non-null recovery data; otherwise it stays unset.
		/// </summary>
		public MJM.Network.Login.RecoveryData PlayNowRecoveryData { get; private set; }
		public string LicenseAgreeKey { get; private set; }

		#region カジノ系パラメータ

		public string CasinoAuthKey { get; private set; }
		public string CasinoMSHost { get; private set; }
		public uint CasinoDistKey { get; private set; }
		public uint CasinoRoomKey { get; private set; }
		public uint CasinoWeekKey { get; private set; }
		public uint CasinoBootID { get; private set; }
		public CasinoGame CasinoGameID { get; private set; }

		#endregion

		#endregion

		#region パブリックメソッド

		/// <summary>
		/// Must be called repeatedly by the owner. isSaved is set even when updateAccountData
		/// decides not to write, so each agent makes at most one save decision.
		/// </summary>
		public void Update()
		{
			// 処理が終了している
			if (this.IsProcessing == false &&
				this.isSaved == false)
			{
				this.updateAccountData(LoginStatusCode, PostLoginStatusCode);
				this.isSaved = true;
			}
		}

		#endregion

		#region プライベートメソッド
		//--------------------------------------------------

		/// <summary>
		/// アカウント情報を保存します。
		/// </summary>
		private void updateAccountData(LoginStatusCode loginStatusCode, PostLoginStatusCode postLoginStatusCode)
		{
			// Example: OK plus OK_PLAY_READY saves with true; NG_ID_PASS saves with false; any
			// other listed error, or OK plus Unknown, writes nothing.
			switch (loginStatusCode)
			{
				// 処理が進行中の場合は何もしない
				case LoginStatusCode.Unknown:
					return;

				// IDもしくはパスワードが間違ったためログインできなかった
				case LoginStatusCode.NG_ID_PASS:
					// A wrong ID or password still writes the file, so the remember setting and
					// the failed-certification mark are stored.
					this.saveAccountData(false);
					return;

				// その他のエラー
				case LoginStatusCode.ERROR_VER_OLD:
				case LoginStatusCode.ERROR_ACCOUNT_FUTURE_VER:
				case LoginStatusCode.NG_ID_STOP:
				case LoginStatusCode.NG_MAINTENANCE:
				case LoginStatusCode.NG_OVER_LOGIN:
				case LoginStatusCode.NG_OTHER_LOGIN:
				case LoginStatusCode.NG_LICENSE_AGREEMENT:
				case LoginStatusCode.NG_SEGAID_LOGIN_FAILED:
					return;

				case LoginStatusCode.OK:
					switch (postLoginStatusCode)
					{
						case PostLoginStatusCode.Unknown:
						case PostLoginStatusCode.WARNING_PLAY_NOW:
							// Unknown (a later step failed) and WARNING_PLAY_NOW leave the account
							// file untouched, as does any post-login code not listed here.
							break;

						case PostLoginStatusCode.OK:
						case PostLoginStatusCode.OK_PENALTY:
						case PostLoginStatusCode.OK_NO_PLAYDATA:
						case PostLoginStatusCode.OK_PLAY_READY:
						case PostLoginStatusCode.OK_PLAY_NOW:
						case PostLoginStatusCode.OK_PLAY_CASINO_READY:
						case PostLoginStatusCode.OK_PLAY_CASINO_NOW:
						case PostLoginStatusCode.OK_PLAY_CASINO_END:
							// Only a fully successful sequence reaches this, because every failed
							// step after post-login resets the status to Unknown.
							this.saveAccountData(true);
							break;
					}
					return;
			}
		}

		#endregion

		#region APIコールバック

		/// <summary>
		/// First callback of the chain. It records the status, message and license key in every
		/// case, so callers can show them even on failure.
		/// </summary>
		private void onReceiveLogin(bool success,
			HttpStatusCode statusCode,
			MJM.Network.Login.LoginStatusCode loginStat,
			int userID, string sessionKey, string uniqueID,
			string mjmID, string licenseAgreeKey, string message)
		{
			this.LoginStatusCode = loginStat;
			this.StatusMessage = message;
			this.LicenseAgreeKey = licenseAgreeKey;

			if (success == false ||
				loginStat != MJM.Network.Login.LoginStatusCode.OK)
			{
				// PostLoginStatusCode is still Unknown here, so IsProcessing becomes false on its
				// next read.
				this.isProcessingAppServerRequest = false;
				return;
			}

			// 通信用のセッションデータをセット
			NetworkSessionManager.Set(new MJM.Network.NetworkSessionManager.SessionData(
				this.LoginData.ID, sessionKey, userID, 0, uniqueID, mjmID, string.Empty));

			// The session stored just above carries PlayID 0 and an empty setting-update time.
			// onReceivePostLogin rebuilds it with the server's setting-update time.
			ApplicationServerAPI.RequestPostLogin(LoginData.IsForceLogin, oneTimeKeyForForceLogin, this.onReceivePostLogin);
		}

		/// <summary>
		/// Second step. On success it spreads the response over several global holders and stores
		/// casino values on this agent. It starts the banner request and the event manager on the
		/// side, then continues the chain through the play-log upload or directly to the report.
		/// </summary>
		private void onReceivePostLogin(bool success,
			HttpStatusCode statusCode,
			string nickname,
			MJM.Region region,
			MJM.CharacterAvatar avatarData,
			MJM.Network.Login.PostLoginStatusCode postLoginStatus,
			string statusMessage,
			string loginInfoURL,
			uint playCount,
			uint gameID,
			uint casinoGameID,
			uint gameServer,
			uint gameMode,
			MJM.CardItem.CardItemHeader cardItemHeader,
			string loginMessage,
			MJM.RecvPlayLog recvPlayLog,
			MJM.Network.Login.RecoveryData recoveryData,
			int nextReportCount,
			MJM.RequireMemory requireMemory,
			bool preallocMemory,
			bool loadMemory,
			string settingUpdateTime,
			string casinoAuthKey,
			string casinoMSHost,
			uint distKey,
			uint roomKey,
			uint weekKey,
			uint bootID)
		{
			this.PostLoginStatusCode = postLoginStatus;
			this.StatusMessage = statusMessage;

			// OK_NO_PLAYDATA is in this list, so that status continues the login, matching
			// updateAccountData, which treats it as a save case.
			bool postLoginSucceeded =
				this.PostLoginStatusCode == PostLoginStatusCode.OK ||
				this.PostLoginStatusCode == PostLoginStatusCode.OK_PENALTY ||
				this.PostLoginStatusCode == PostLoginStatusCode.OK_NO_PLAYDATA ||
				this.PostLoginStatusCode == PostLoginStatusCode.OK_PLAY_READY ||
				this.PostLoginStatusCode == PostLoginStatusCode.OK_PLAY_NOW ||
				this.PostLoginStatusCode == PostLoginStatusCode.OK_PLAY_CASINO_READY ||
				this.PostLoginStatusCode == PostLoginStatusCode.OK_PLAY_CASINO_NOW ||
				this.PostLoginStatusCode == PostLoginStatusCode.OK_PLAY_CASINO_END;


			if (success == false ||
				postLoginSucceeded == false)
			{
				// On failure PostLoginStatusCode keeps the server's code rather than Unknown, so
				// IsProcessing then decides from the event-manager checks instead of the first
				// check.
				this.isProcessingAppServerRequest = false;
				return;
			}

			this.LoginMessage = loginMessage;
			if (!string.IsNullOrEmpty(loginInfoURL))
			{
				UserDataManager.SetData(UserDataType.LoginInfoURL, loginInfoURL);
			}

			// This count is what requestSendReport sends and what onReceiveSendReport compares the
			// server's reply against.
			MJM.Network.ReportCountHolder.Set(nextReportCount);
			MJM.RequireMemoryManager.Set(requireMemory);
			Global.MemCheck.SetEnableFlag(preallocMemory, loadMemory);

			// The session is rebuilt from the stored one with every field copied, and only the
			// setting-update time is replaced.
			MJM.Network.NetworkSessionManager.SessionData currentSessionData = MJM.Network.NetworkSessionManager.LoadLastSessionData();
			MJM.Network.NetworkSessionManager.Set(new MJM.Network.NetworkSessionManager.SessionData(
				currentSessionData.LoginID, currentSessionData.SessionKey, currentSessionData.UserID, currentSessionData.PlayID,
				currentSessionData.UniqueID,
				currentSessionData.MJMID,
				settingUpdateTime));

			// Kept on the agent because onReceivePlaydata replaces profileData with the fetched
			// profile and copies these three values onto it.
			this.profileData.Nickname = nickname;
			this.profileData.Region = region;
			this.profileData.AvatarData = avatarData;

			// 永久BAN送られてきたらすぐログアウト
			if (this.PostLoginStatusCode == PostLoginStatusCode.OK_PENALTY)
			{
				// A forced return to the main menu is only requested here; the rest of this method
				// and the chain still run.
				MenuSequenceManager.RequestForceMainMenu();
			}
			#region 枠・スペシャルアバター・新アイテム情報設定

			CardItemManager.SetCardItem(cardItemHeader);

			if(cardItemHeader != null)
			{
			}

			#endregion

			#region 自動対局情報取得

			if (recoveryData != null)
			{
				this.PlayNowRecoveryData = recoveryData;
			}

			#endregion

			#region 対局進行パラメータ取得
			GameMode setmode;
			// A gameMode of 0 means no mode was sent, so FreeSingle4NinTonpu is used. Any other
			// number is converted with ModeNumberToGameMode before it is passed on as uint.
			if (gameMode != 0)
			{
				setmode = GameModeUtil.ModeNumberToGameMode((int)gameMode);
			}
			else
			{
				setmode = GameMode.FreeSingle4NinTonpu;
			}
			SpAPI.SetGameStartParam(playCount, gameID, gameServer, (uint)setmode, 0);
			#endregion

			#region カジノ情報取得

			this.CasinoAuthKey = casinoAuthKey;
			this.CasinoMSHost = casinoMSHost;
			this.CasinoDistKey = distKey;
			this.CasinoRoomKey = roomKey;
			this.CasinoWeekKey = weekKey;
			this.CasinoBootID = bootID;
			// The numeric id is cast directly to the CasinoGame enum.
			this.CasinoGameID = (CasinoGame)casinoGameID;

			#endregion

			// The banner request runs alongside the chain. Its result is applied only on success
			// and has no effect on IsProcessing.
			ApplicationServerAPI.RequestBannerSetting((banner_success, stat, infoList) =>
			{
				if (banner_success)
				{
					BannerInfoManager.Reset(infoList);
				}
			});

			// イベント開始
			if (!MJM.Event.EventManager.IsBusy)
			{
				// The event manager is started only if it is not already busy. IsProcessing waits
				// for its IsReady or IsGetEventInfoFailed.
				MJM.Event.EventManager.Start();
			}

			// プレイログサーバーにログ送信する 2011/11/30 >>>
			if ((recvPlayLog != null) && (recvPlayLog.getMaxSize() > 0))
			{
				// A log is built only when the server sends a request with a positive maximum
				// size. The tag and range come from that request.
				play_log = new StringBuilder();
				play_log.Append(PlayLog.getUploadLog(recvPlayLog.getTag(), recvPlayLog.getBegin(),
															recvPlayLog.getEnd(), recvPlayLog.getMaxSize()));
			}

			// Both branches lead to requestSendReport: directly, or after the upload callback.
			if ((play_log != null) && (play_log.Length > 0))
			{
				ApplicationServerAPI.RequestSendPlayLog(play_log, onReceiveSendPlayLog);
			}
			else
			{
				requestSendReport();
			}
			// プレイログサーバーにログ送信する 2011/11/30 <<<
		}

		// プレイログサーバー送信完了 2011/11/30 >>>
		private void onReceiveSendPlayLog(bool success, HttpStatusCode statusCode)
		{
			// The upload result is ignored, so a failed log upload does not stop the login.
			requestSendReport();
		}
		// プレイログサーバー送信完了 2011/11/30 <<<

		private void onReceiveSendReport(bool success, HttpStatusCode statusCode, int nextReportCount, bool clearOK)
		{
			// If sending the report fails, the count and recovery info are left as they are, and
			// the chain still moves on to the apply-result request.
			if (success)
			{
				// Example: with the held count at 5, a reply of 6 matches, so recovery info is
				// dropped only if clearOK is true. A reply of 8 does not match, so it is dropped
				// anyway. Both cases then store the reply as the new count.
				if (nextReportCount != MJM.Network.ReportCountHolder.NextReportCount + 1)
				{
					// 完了報告のリトライ時に回数が飛んだら回復情報は捨てる(接続先切り替えの可能性アリ)
					// クリアだが、サーバ側失敗時対策のため捨てる
					SpAPI.DeleteRecoveryInfoCount();
					SpAPI.DeleteInvestigationRecovery();
				}
				else
				{
					// 完了報告時にフラグ落ちてたら回復情報を捨てる
					if (clearOK)
					{
						SpAPI.DeleteRecoveryInfoCount();
						SpAPI.DeleteInvestigationRecovery();
					}
				}
				// カウント更新
				MJM.Network.ReportCountHolder.Set(nextReportCount);
			}

			// 申請結果取得リクエスト
			ApplicationServerAPI.RequestApplyResult(onReceiveApplyResult);
		}

		private void onReceiveApplyResult(bool success, HttpStatusCode statusCode, ApplyResultData results)
		{
			// A failed or non-OK reply only skips storing the results; the profile request is
			// still sent.
			if (success && statusCode == HttpStatusCode.OK)
			{
				UserDataManager.SetData(UserDataType.ApplyResultData, results);
			}
			else
			{
				// 失敗時は次回ログインまでしらじらしく切断しない
			}

			// プロフィール情報取得リクエスト
			ApplicationServerAPI.RequestGetPlaydata(onReceivePlaydata);
		}

		/// <summary>
		/// Profile step. Up to three re-requests are made, four requests in all, before the login
		/// is marked failed.
		/// </summary>
		private void onReceivePlaydata(bool success,
			HttpStatusCode statusCode,
			MJM.PlayerProfileData prof,
			string gachaNoticeMessage,
			MJM.PlayerLeagueResult leagueResult4nin,
			MJM.PlayerLeagueResult leagueResult3nin)

		{
			if (success == false ||
				statusCode != HttpStatusCode.OK)
			{
				if (this.retryGetPlaydataCount < this.retryGetPlaydataMax)
				{
					this.retryGetPlaydataCount++;

					ApplicationServerAPI.RequestGetPlaydata(this.onReceivePlaydata);
					return;
				}

				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}

			//前データを引き継ぎ
			prof.Nickname = this.profileData.Nickname;
			// The fetched profile is overwritten with the nickname, region and avatar from
			// post-login, so those values take precedence over the profile response.
			prof.Region = this.profileData.Region;
			prof.AvatarData = this.profileData.AvatarData;
			this.profileData = prof;

			UserDataManager.SetData(UserDataType.PlayerProfile, this.profileData);
			UserDataManager.SetData(UserDataType.GachaNoticeMessage, gachaNoticeMessage);

			// An absent league result removes the stored entry, so a value from an earlier session
			// is not left behind. The same holds for three-player results below.
			if(leagueResult4nin == null)
			{
				UserDataManager.RemoveData<MJM.PlayerLeagueResult>(UserDataType.LeagueResult4nin);
			}
			else
			{
				UserDataManager.SetData(UserDataType.LeagueResult4nin, leagueResult4nin);
			}

			if(leagueResult3nin == null)
			{
				UserDataManager.RemoveData<MJM.PlayerLeagueResult>(UserDataType.LeagueResult3nin);
			}
			else
			{
				UserDataManager.SetData(UserDataType.LeagueResult3nin, leagueResult3nin);
			}

			// The mode settings request is sent only after the profile and league data are stored.
			ApplicationServerAPI.RequestGameModeSetting(onReceiveGameModeSetting);
		}

		/// <summary>
		/// Stores the mode list and menu settings. The raw flag and requirement strings are wrapped
		/// in their setting objects before storing, and then the special-mode step follows.
		/// </summary>
		private void onReceiveGameModeSetting(bool success,
			HttpStatusCode statusCode,
			List<GameModeSetting> settings,
			MainMenuOpenSetting openSetting,
			bool isBeginnerGuideOn,
			string daniModeRequirementStr,
			string highRankModeRequirement)
		{
			if (success == false ||
				statusCode != HttpStatusCode.OK)
			{
				if (this.retryGameModeSettingCount < this.retryGameModeSettingMax)
				{
					this.retryGameModeSettingCount++;

					ApplicationServerAPI.RequestGameModeSetting(this.onReceiveGameModeSetting);
					return;
				}

				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}

			UserDataManager.SetData(UserDataType.GameModeSettings, settings);
			UserDataManager.SetData(UserDataType.MainMenuOpenSetting, openSetting);
			UserDataManager.SetData(UserDataType.BeginnerGuideSetting, new BeginnerGuideSetting(isBeginnerGuideOn));
			UserDataManager.SetData(UserDataType.DaniModeRequirement, new DaniModeRequirement(daniModeRequirementStr));
			UserDataManager.SetData(UserDataType.HighRankModeRequirement, new HighRankModeRequirement(highRankModeRequirement));

			// スペシャルモード設定取得リクエスト
			ApplicationServerAPI.RequestSpecialModeSetting(this.onReceiveSpecialModeSetting);
		}

		/// <summary>
		/// Stores special, double-up and two event settings, then moves on to the stamp lists.
		/// Failure follows the same three-retry rule as the earlier steps.
		/// </summary>
		private void onReceiveSpecialModeSetting(bool success,
			HttpStatusCode statusCode,
			MJM.Network.Playdata.SpecialModeSetting spModeSetting,
			SpecialModeData eventCSetting,
			DoubleupModeSetting doubleupSetting,
			List<SpecialModeData> eventDSetting)
		{
			if (success == false ||
				statusCode != HttpStatusCode.OK)
			{
				if (this.retrySpecialModeSettingCount < this.retrySpecialModeSettingMax)
				{
					this.retrySpecialModeSettingCount++;

					ApplicationServerAPI.RequestSpecialModeSetting(this.onReceiveSpecialModeSetting);
					return;
				}

				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}


			// スペシャルモード設定保存
			UserDataManager.SetData(UserDataType.SpecialModeSettings, spModeSetting);
			UserDataManager.SetData(UserDataType.DoubleupModeSetting, doubleupSetting);
			UserDataManager.SetData(UserDataType.EventCSetting, eventCSetting);
			UserDataManager.SetData(UserDataType.EventDSetting, eventDSetting);

			// スタンプリスト
			ApplicationServerAPI.RequestStamp(this.onReceiveStamp);
		}

		/// <summary>
		/// Unlike the earlier steps, this step has no retry: a single failed stamp request ends the
		/// login as failed.
		/// </summary>
		private void onReceiveStamp(bool success, HttpStatusCode statusCode, LoginStampData stampData)
		{
			if(success == false ||
			   statusCode != HttpStatusCode.OK)
			{
				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;
				return;
			}

			UserDataManager.SetData(UserDataType.LoginStampData, stampData);
	
			// 新規アカウントスタンプリスト
			ApplicationServerAPI.RequestNewAccountStamp(this.onReceiveNewAccountStamp);
		}

		/// <summary>
		/// Also without retry. On success the BGM request follows.
		/// </summary>
		private void onReceiveNewAccountStamp(bool success, HttpStatusCode statusCode, LoginStampData stampData)
		{
			if(success == false ||
			   statusCode != HttpStatusCode.OK)
			{
				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;
				return;
			}
			
			UserDataManager.SetData(UserDataType.NewAccountLoginStampData, stampData);
			
			// BGM
			ApplicationServerAPI.RequestGetUserEquipBgm(onReceiveUserEquipBgm);
		}

		/// <summary>
		/// The equipped set lists replace those cleared in the constructor, and then the avatar
		/// image download starts.
		/// </summary>
		private void onReceiveUserEquipBgm(bool success, HttpStatusCode statusCode, BgmSetList[] setlist)
		{
			if (success == false ||
				statusCode != HttpStatusCode.OK)
			{
				if (this.retryUserEquipBgmCount < this.retryUserEquipBgmMax)
				{
					this.retryUserEquipBgmCount++;

					// BGM
					ApplicationServerAPI.RequestGetUserEquipBgm(this.onReceiveUserEquipBgm);
					return;
				}
				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}

			// 設定されているアイテムIDを保存
			SoundManager.overwriteSetList(setlist);

			// アバター画像取得リクエスト
			ApplicationServerAPI.RequestDownloadAvatar(this.onReceiveAvatar);
		}

		/// <summary>
		/// Reached only when the avatar has a character item. This step ends the same way whether
		/// it succeeds or not: once retries run out it moves on to the frame download instead of
		/// failing the login.
		/// </summary>
		private void onReceiveSpecialAvatar(bool success, HttpStatusCode statusCode, TarFile tarFile)
		{
			Action moveNext = () =>
			{
				// 枠取得
				ApplicationServerAPI.RequestDownloadAvatarParts(this.profileData.AvatarData.Type, ItemCategory.Waku, this.profileData.AvatarData.FrameItemID, this.onReceiveWaku);
			};

			if (success == false ||
				statusCode != HttpStatusCode.OK ||
				tarFile.Count == 0)
			{
				// Example: two failed character downloads use two of the three frame retries,
				// leaving one for onReceiveWaku.
				if (this.retryDownloadWakuCount < this.retryDownloadWakuMax)
				{
					this.retryDownloadWakuCount++;

					// キャラクター取得
					ApplicationServerAPI.RequestDownloadAvatarParts(this.profileData.AvatarData.Type, ItemCategory.Character, this.profileData.AvatarData.CharacterItemID, this.onReceiveSpecialAvatar);
					return;
				}

				// The character part is optional; exhausted retries continue with the frame.
				moveNext();
			}
			else
			{
				Texture2D character_tex;
				Texture2D character_name_tex;
				AvatarUtil.getExItemTexture(tarFile, out character_tex, out character_name_tex);

				if (character_tex != null)
				{
					// Only the name-plate texture is kept; the character texture is destroyed
					// straight away.
					GameObject.Destroy(character_tex);
					character_tex = null;
				}

				if (character_name_tex != null)
				{
					UserDataManager.SetData(UserDataType.AvatarImage_NamePlate, character_name_tex);
				}

				// 枠取得
				moveNext();
			}
		}

		/// <summary>
		/// 取得が完了したら呼びだされる関数
		/// </summary>
		/// <param name="success">Success.</param>
		/// <param name="statusCode">Status code.</param>
		/// <param name="bytes">Avatar image bytes.</param>
		private void onReceiveAvatar(bool success, HttpStatusCode statusCode, byte[] bytes)
		{
			// 動的処理で「アバター」を突っ込んだので取得しに行く
			Action moveNext = () =>
			{
				// A CharacterItemID of 0 skips onReceiveSpecialAvatar and goes straight to the
				// frame.
				if (this.profileData.AvatarData.CharacterItemID == 0)
				{
					// 枠取得
					ApplicationServerAPI.RequestDownloadAvatarParts(this.profileData.AvatarData.Type, ItemCategory.Waku, this.profileData.AvatarData.FrameItemID, this.onReceiveWaku);
				}
				else
				{
					// キャラクター取得
					ApplicationServerAPI.RequestDownloadAvatarParts(this.profileData.AvatarData.Type, ItemCategory.Character, this.profileData.AvatarData.CharacterItemID, this.onReceiveSpecialAvatar);
				}
			};

			if (success == false ||
				statusCode != HttpStatusCode.OK)
			{
				if (this.retryDownloadAvatarCount < this.retryDownloadAvatarMax)
				{
					this.retryDownloadAvatarCount++;

					ApplicationServerAPI.RequestDownloadAvatar(this.onReceiveAvatar);
					return;
				}

				// Once retries are used up no further request is sent, so the chain stops here.
				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;
			}
			else
			{
				// アバターデータが存在しない -> 新規アカウント作成の場合、リトライしてもタイムアウトして処理が終わらないので再生成する
				if (bytes == null || bytes.Length == 0)
				{
					// Empty image data is recreated rather than retried. The callback checks that
					// an AvatarImage texture was stored before continuing, and otherwise fails the
					// login.
					AvatarImageRecreator.Request(() =>
					{
						Texture2D avatarTex;
						
						if (UserDataManager.GetData(UserDataType.AvatarImage, out avatarTex) && avatarTex != null)
						{
							// 再生成後再取得されたら次へ
							moveNext();
						}
						else
						{
							this.isProcessingAppServerRequest = false;
							this.PostLoginStatusCode = PostLoginStatusCode.Unknown;
						}
					});
				}
				else
				{
					// The 8x8 size is only a starting size; LoadImage resizes the texture to the
					// decoded image.
					Texture2D tmpTextureData = new Texture2D(8, 8, TextureFormat.ARGB32, false);
					tmpTextureData.LoadImage(bytes);
					UserDataManager.SetData(UserDataType.AvatarImage, tmpTextureData);
					// 次のパーツ取得
					moveNext();
				}
			}
		}

		/// <summary>
		/// Frame step. Failure means a transport failure, a non-OK status or an empty archive. All
		/// three are retried from the counter shared with the character step.
		/// </summary>
		private void onReceiveWaku(bool success, HttpStatusCode statusCode, TarFile tarFile)
		{
			if (success == false ||
				statusCode != HttpStatusCode.OK ||
				tarFile.Count == 0)
			{
				if (this.retryDownloadWakuCount < this.retryDownloadWakuMax)
				{
					this.retryDownloadWakuCount++;

					// 枠
					ApplicationServerAPI.RequestDownloadAvatarParts(this.profileData.AvatarData.Type, ItemCategory.Waku, this.profileData.AvatarData.FrameItemID, this.onReceiveWaku);
					return;
				}

				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}

			Texture2D avatar_waku;
			Texture2D avatar_waku_name;
			AvatarUtil.getExItemTexture(tarFile, out avatar_waku, out avatar_waku_name);

			if (avatar_waku == null)
			{
				// A missing frame texture marks the status Unknown, but the chain continues. When
				// it finishes, IsProcessing gives false and updateAccountData saves nothing.
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;
			}
			else
			{
				UserDataManager.SetData(UserDataType.AvatarWaku, avatar_waku);

			}

			// 名前枠バッファできたら格納
			if (avatar_waku_name != null)
			{
				UserDataManager.SetData(UserDataType.AvatarWaku_NamePlate, avatar_waku_name);
			}

			// 牌の色ユーザー装備取得リクエスト
			ApplicationServerAPI.RequestGetUserEquipPaiColor(onReceiveGetUserEquipPaiColorItemId);
		}

		/// <summary>
		/// Item id 0 stores colour id 0 and skips the colour info download. Any other id is fetched
		/// with onReceivePaiColor before the win-effect step.
		/// </summary>
		private void onReceiveGetUserEquipPaiColorItemId(bool success, HttpStatusCode statusCode, int item_id)
		{
			if (success == false ||
				statusCode != HttpStatusCode.OK)
			{
				if (this.retryUserEquipPaiColorItemIdCount < this.retryUserEquipPaiColorItemIdMax)
				{
					this.retryUserEquipPaiColorItemIdCount++;

					// 牌の色ユーザー装備取得リクエスト
					ApplicationServerAPI.RequestGetUserEquipPaiColor(this.onReceiveGetUserEquipPaiColorItemId);
					return;
				}

				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}

			// 通常色の場合PaiColorID0
			if (item_id == 0)
			{
				// 牌の色IDを保存
				UserDataManager.SetData(UserDataType.PaiColorID, 0);
				// 花満混一色・暗一色成立時エフェクトユーザー装備取得リクエスト
				ApplicationServerAPI.RequestGetUserEquipAgariEffect(onReceiveGetUserEquipAgariEffectItemId);
			}
			else
			{
				// Kept in the field so each retry in onReceivePaiColor asks for the same item.
				paicolor_item_id = (uint)item_id;
				ApplicationServerAPI.RequestDownloadPaiColorInfo(paicolor_item_id, onReceivePaiColor);
			}

		}

		private void onReceivePaiColor(bool success, HttpStatusCode statusCode, string contentText)
		{
			// Empty content is treated like a failed request and retried.
			if (success == false || statusCode != HttpStatusCode.OK || contentText == string.Empty)
			{
				if (this.retryDownloadPaiColorCount < this.retryDownloadPaiColorMax)
				{
					this.retryDownloadPaiColorCount++;

					ApplicationServerAPI.RequestDownloadPaiColorInfo(paicolor_item_id, this.onReceivePaiColor);
					return;
				}

				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}

			int paicolor_id;

			// A parse failure leaves paicolor_id at 0, the same value the item_id 0 branch stores.
			int.TryParse(contentText, out paicolor_id);

			UserDataManager.SetData(UserDataType.PaiColorID, paicolor_id);

			// 花萬混一色・暗一色成立時エフェクトユーザー装備取得リクエスト
			ApplicationServerAPI.RequestGetUserEquipAgariEffect(onReceiveGetUserEquipAgariEffectItemId);
		}

		/// <summary>
		/// 花萬混一色・暗一色成立時エフェクトユーザー装備リクエスト（ItemID取得）
		/// </summary>
		/// <param name="success">Success.</param>
		/// <param name="statusCode">Status code.</param>
		/// <param name="item_id">Item_id.</param>
		private void onReceiveGetUserEquipAgariEffectItemId(bool success, HttpStatusCode statusCode, int item_id)
		{
			if (success == false ||
				statusCode != HttpStatusCode.OK)
			{
				if (this.retryUserEquipAgariEffectItemIdCount < this.retryUserEquipAgariEffectItemIdMax)
				{
					this.retryUserEquipAgariEffectItemIdCount++;

					// 花萬混一色・暗一色成立時エフェクトユーザー装備取得リクエスト
					ApplicationServerAPI.RequestGetUserEquipAgariEffect(this.onReceiveGetUserEquipAgariEffectItemId);
					return;
				}

				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}

			// 花萬混一色・暗一色成立時エフェクトIDを保存
			UserDataManager.SetData(UserDataType.AgariEffect, item_id);

			// BGファイルのダウンロード
			ApplicationServerAPI.RequestDownloadAvatarParts(this.profileData.AvatarData.Type, ItemCategory.BG, this.profileData.AvatarData.BGItemID, this.onReceiveBG);
		}

		/// <summary>
		/// Background step. It handles a missing texture like the frame step. It then chooses the
		/// surface download or, when SurfaceItemID is 0, starts dlTask directly.
		/// </summary>
		private void onReceiveBG(bool success, HttpStatusCode statusCode, TarFile tarFile)
		{
			if (success == false ||
				statusCode != HttpStatusCode.OK ||
				tarFile.Count == 0)
			{
				if (this.retryDownloadBGCount < this.retryDownloadBGMax)
				{
					this.retryDownloadBGCount++;

					// BG
					ApplicationServerAPI.RequestDownloadAvatarParts(this.profileData.AvatarData.Type, ItemCategory.BG, this.profileData.AvatarData.BGItemID, this.onReceiveBG);

					return;
				}

				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}

			Texture2D avatar_bg;
			Texture2D avatar_bg_name;
			AvatarUtil.getExItemTexture(tarFile, out avatar_bg, out avatar_bg_name);

			if (avatar_bg == null)
			{
				// As with the frame, this marks the login as not completed but still continues the
				// chain.
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;
			}
			else
			{
				UserDataManager.SetData(UserDataType.AvatarBG, avatar_bg);
			}

			// 名前枠バッファできたら格納
			if (avatar_bg_name != null)
			{
				UserDataManager.SetData(UserDataType.AvatarBG_NamePlate, avatar_bg_name);
			}

			// 盤面データの指定が無い場合は取得を飛ばす
			if (this.profileData.AvatarData.SurfaceItemID == 0)
			{
				// 全適用ファイルのダウンロード開始
				this.downloadDLFileListTask = CoroutineBeh.StartCoroutine(this.dlTask());
			}
			else
			{
				// 盤面ファイルのダウンロード
				ApplicationServerAPI.RequestDownloadAvatarParts(this.profileData.AvatarData.Type, ItemCategory.Surface, this.profileData.AvatarData.SurfaceItemID, this.onReceiveSurface);
			}
		}

		/// <summary>
		/// Surface step, reached only for a non-zero SurfaceItemID. On success it starts dlTask,
		/// the last stage.
		/// </summary>
		private void onReceiveSurface(bool success, HttpStatusCode statusCode, TarFile tarFile)
		{
			if (success == false ||
				statusCode != HttpStatusCode.OK ||
				tarFile.Count == 0)
			{
				if (this.retryDownloadSurfaceCount < this.retryDownloadSurfaceMax)
				{
					this.retryDownloadSurfaceCount++;

					// 盤面
					ApplicationServerAPI.RequestDownloadAvatarParts(this.profileData.AvatarData.Type, ItemCategory.Surface, this.profileData.AvatarData.SurfaceItemID, this.onReceiveSurface);

					return;
				}

				this.isProcessingAppServerRequest = false;
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;

				return;
			}

			Texture2D avatar_surface;
			Texture2D avatar_surface_name;
			AvatarUtil.getExItemTexture(tarFile, out avatar_surface, out avatar_surface_name);

			if (avatar_surface == null)
			{
				this.PostLoginStatusCode = PostLoginStatusCode.Unknown;
			}
			else
			{
				UserDataManager.SetData(UserDataType.AvatarSurface, avatar_surface);
			}

			// 名前枠バッファできたら格納
			if (avatar_surface_name != null)
			{
				UserDataManager.SetData(UserDataType.AvatarSurface_NamePlate, avatar_surface_name);
			}

			// 全適用ファイルのダウンロード開始
			this.downloadDLFileListTask = CoroutineBeh.StartCoroutine(this.dlTask());
		}

		#endregion

		#region ダウンロードタスク
		//--------------------------------------------------

		IEnumerator dlTask()
		{
			// The three lists are fetched in this order, each fully before the next. One list that
			// fails three times aborts the rest.
			List<DLFileListReceiver.AssetFileListType> assetlist = new List<DLFileListReceiver.AssetFileListType>();
			assetlist.Add(DLFileListReceiver.AssetFileListType.Bundle);
			assetlist.Add(DLFileListReceiver.AssetFileListType.Bgm);
			assetlist.Add(DLFileListReceiver.AssetFileListType.Commentary);

			foreach (DLFileListReceiver.AssetFileListType list_type in assetlist)
			{
				// Example: attempts 0 and 1 fail (1 and 2 are below 3); attempt 2 fails and 3 >= 3
				// stops. That gives three attempts per list, one fewer than the callback steps
				// allow.
				for (int retry_count = 0; ; retry_count++)
				{
					using (DLFileListReceiver receiver = new DLFileListReceiver(list_type, false))
					{
						while (receiver.IsDownloading)
						{
							// Polled once per frame until the receiver stops downloading.
							yield return new WaitForEndOfFrame();
						}

						// エラーが無かったら抜ける
						if (receiver.IsError == false)
						{
							// The break leaves the retry loop; the using block disposes the
							// receiver first.
							break;
						}
					}
					// 一定回数エラーならログイン失敗にする
					if (retry_count + 1 >= this.retryDownloadDLFileListMax)
					{
						this.isProcessingAppServerRequest = false;
						this.PostLoginStatusCode = PostLoginStatusCode.Unknown;
						// The task field is cleared on every exit. PostLoginStatusCode is Unknown,
						// so IsProcessing reports a failed login.
						this.downloadDLFileListTask = null;
						yield break;
					}
				}
			}

			List<DLFileListDownloader.ReqArgs> dl_list = new List<DLFileListDownloader.ReqArgs>();
			// The online add-on list comes first, followed by the delivery lists, and all are
			// downloaded as one batch.
			dl_list.Add(new DLFileListDownloader.ReqArgs(Util.GetOnlineAddonDLFileListURL(), Util.GetOnlineAddonDLFileListFullPath()));

			List<DLFileListDownloader.ReqArgs> online_addon_list = Util.CreateDeliveryFileListReqArgs();
			dl_list.AddRange(online_addon_list);

			// イベントデータとして保存する
			foreach (DLFileListDownloader.ReqArgs args in online_addon_list)
			{
				// Delivery list URLs are recorded before the download starts, so they stay
				// recorded even if the download then fails.
				DLFileList.Manager.PreserveEventDLFileListURL(args.URL);
			}

			// オンライン追加アセットのダウンロード
			for (int retry_count = 0; ; retry_count++)
			{
				// A failure repeats the whole batch, with the same three-attempt limit as the list
				// fetches.
				using (DLFileListDownloader downloader = new DLFileListDownloader(dl_list))
				{
					while (downloader.IsFinished == false)
					{
						yield return new WaitForEndOfFrame();
					}

					// エラーが無かったら抜ける
					if (downloader.IsError == false)
					{
						break;
					}
				}
				// 一定回数エラーならログイン失敗にする
				if (retry_count + 1 >= this.retryDownloadDLFileListMax)
				{
					this.isProcessingAppServerRequest = false;
					this.PostLoginStatusCode = PostLoginStatusCode.Unknown;
					this.downloadDLFileListTask = null;
					yield break;
				}
			}
			// Only this path ends processing without touching PostLoginStatusCode, which is what
			// lets updateAccountData save.
			this.downloadDLFileListTask = null;

			// 完了
			this.isProcessingAppServerRequest = false;
		}

		#endregion

		#region アカウントデータ保存
		//--------------------------------------------------

		private readonly string oneTimeKeyForForceLogin;

		/// <summary>
		/// 2回目以降保存処理が走らないようにするためのフラグ。
		/// </summary>
		private bool isSaved;

		/// <summary>
		/// アカウント情報の保存を行います。
		/// </summary>
		/// <param name="isOK">ログインチェックが成功したらtrue。失敗したら別の場所で登録したと見なす。</param>
		private void saveAccountData(bool isOK)
		{
			// An existing account file is loaded, or a new one is used when none exists.
			// RememberMe is written on every call, and the file is saved on every call.
			AccountFileReader reader = new AccountFileReader();
			reader.Load();
			AccountData data = reader.Exist ? reader.Data : new AccountData();

			// 記憶する・しないの設定を保存する
			data.RememberMe = rememberMe;

			if (isChangeData)
			{
				// Credentials are recorded as manual data only when the user chose to be
				// remembered and the login succeeded. Otherwise the stored manual data stays as it
				// was.
				if (this.rememberMe && isOK)
				{
					data.ManualRegistData = new AccountData.RegistData
					{
						LoginID = this.LoginData.ID,
						Password = this.LoginData.Password,
						Type = this.LoginData.AccountType,
						IsLastCertifyOK = true,
					};
				}
			}
			else
			{
				// ログインNGは都度最終利用アカウントを書き換える
				if (!isOK && this.LoginStatusCode == LoginStatusCode.NG_ID_PASS)
				{
					// 別の場所でアカウント情報を編集しているかもしれないのでAccountDataをリロードする必要はない
					if (data.IsManualRegistDataEnable())
					{
						// Manual data takes precedence; auto data is marked only when no manual
						// data is enabled.
						data.ManualRegistData.IsLastCertifyOK = false;
					}
					else if (data.IsAutoRegistDataEnable())
					{
						data.AutoRegistData.IsLastCertifyOK = false;
					}
				}
			}

			AccountFileWriter writer = new AccountFileWriter();
			writer.Save(data);
		}

		#endregion

		#region 報告完了要求

		private void requestSendReport()
		{
			//-------------------------------------------------------------------
			// 未報告回復データ
			//-------------------------------------------------------------------
			Hashtable recoveryTable = SpAPI.GetInvestigationRecovery();
			// A null result is replaced by an empty table, so JsonEncode always receives a table.
			if (recoveryTable == null)
			{
				recoveryTable = new Hashtable();
			}
			string recoveryJson = NewJSON.JsonEncode(recoveryTable);
			//-------------------------------------------------------------------
			// 研修データ
			//-------------------------------------------------------------------
			// 98牌捨て理牌研修(TAI1)データ
			TrainingReportData trainingData;
			// The base training data comes from this file, or Empty if it is missing. The TAI2 and
			// TAI3 files below only update their counts on whatever base was chosen.
			if (LocalStorage.Exist("data/TAI.bin"))
			{
				// 報告用に最初のタグ全部引っ張って来る
				trainingData = TrainingReportData.CreateFromAchieveDataList(LocalStorage.Read("data/TAI.bin"));
			}
			else
			{
				// 万が一エラーが出た場合も、空で送りつづける。
				trainingData = TrainingReportData.Empty;
			}
			// 99待ち/テンパイ聴牌チェック研修(TAI2)の正答数データ
			if (LocalStorage.Exist("data/TAI2.bin"))
			{
				// Applied even when the base is Empty, so these counts can be reported without TAI
				// data.
				trainingData.UpdateMachiQuizParamFromAchieveDataList(LocalStorage.Read("data/TAI2.bin"));
			}
			// TAI3 牌点付け研修の正答数データ
			if (LocalStorage.Exist("data/TAI3.bin"))
			{
				trainingData.UpdateTensuuQuizParamFromAchieveDataList(LocalStorage.Read("data/TAI3.bin"));
			}
			//-------------------------------------------------------------------
			// 通算CPU戦成績
			//-------------------------------------------------------------------
			int cpuGameCount = GameCountInfo.GetCpuGameCount();
			// Sent with the count set in onReceivePostLogin and the recovery values from SpAPI.
			// onReceiveSendReport then continues the chain.
			int offlineGameCount = GameCountInfo.GetOfflineGameCount();
			//-------------------------------------------------------------------

			//-------------------------------------------------------------------
			// サーバー送信
			//-------------------------------------------------------------------
			ApplicationServerAPI.RequestSendReport(
				ReportCountHolder.NextReportCount,
				SpAPI.GetRecoveryInfoAri(),
				SpAPI.GetRecoveryInfoNasi(),
				recoveryJson,
				trainingData,
				cpuGameCount,
				offlineGameCount,
				onReceiveSendReport);
		}

		#endregion
	}
}
