/*
 * Shows a gacha page from the application server in an embedded web view while this menu sequence
 * is active, and applies the chip, gold and medal totals the page reports back. OnEntry builds the
 * URL, places the web view on the rect of the animation layer "WEBVIEW__POS" or on a fixed
 * fallback rect, and switches the player info window to its gacha mode. Each OnUpdate polls a
 * JavaScript expression on the page, and when a new reply with a positive leading number arrives,
 * receiveResult parses the rest as JSON and pushes the totals into the player info window. OnExit
 * releases the animation player and web view and restores the default display mode.
 */
using System;
using System.Linq;
using MJM;
using MJM.Network;
using System.Collections;
using System.Collections.Specialized;
using MJM.Sequence;

namespace Menu.Item {


	/// <summary>
	/// ガチャメニュー
	/// </summary>
	internal class GachaMenu : SequenceBase<MenuSequenceManager> {

		/// <summary>
		/// ステータスバーの高さ
		/// </summary>
		private static readonly int status_bar_height_4S = 40;
		/// <summary>
		/// 下部バーの高さ
		/// </summary>
		private static readonly int bottom_bar_height_4S = 60;

		/// <summary>
		/// WebViewの位置と大きさ
		/// </summary>
		private static readonly UnityEngine.Rect WebViewRect4S
			= new UnityEngine.Rect { x = 270, y = status_bar_height_4S, width = 640, height = UnityEngine.Mathf.Min(538, 640 - (status_bar_height_4S + bottom_bar_height_4S)) }
		;

		/// <summary>
		/// WebViewRect4S height works out as Min(538, 640 - (40 + 60)) = Min(538, 540) = 538; this
		/// field is that rect scaled by ScreenUtil to the current resolution and is used whenever
		/// no layout layer is available.
		/// </summary>
		private UnityEngine.Rect WebViewRect = ScreenUtil.adjustRectByResolutionScale(WebViewRect4S);

		private MJM.WebView webView;
		private string url;

		private DraveBex.AEPlayer aePlayer;

		/// <summary>
		/// Last reply payload handed to receiveResult, so the same reply read again on later frames
		/// is not applied twice.
		/// </summary>
		private string dataText = string.Empty;

		private GachaMenu(MenuSequenceManager parent) : base(parent) { }

		//---------------------------------------------------------------------

		/// <summary>
		/// ブラウザを開く
		/// </summary>
		public static void OpenBrowser() {
			// Opens the same relative URI through NetworkUtil in a browser; without session data
			// nothing happens.
			NetworkSessionManager.SessionData sessionData = NetworkSessionManager.sessionData;
			if (sessionData != null) {
				string uri = makeURI(sessionData);
				NetworkUtil.OpenAPIWithBrowser(uri);
			}
		}

		//---------------------------------------------------------------------
		// SequenceBase

		/// <summary>
		/// 入場処理
		/// </summary>
		public override void OnEntry() {
			base.OnEntry();
			parent.ResetGachaNoticeMessage();

			// makeURI returns an empty string when there is no session, leaving url as just the
			// server base URL.
			this.url = MJM.Network.Settings.ApplicationServerURL + makeURI(NetworkSessionManager.sessionData);

			{
				this.aePlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.ITEM.CompList.GACHA_MENU, DraveBex.AEScreens.ItemMenu);

				if (this.aePlayer != null) {
					this.aePlayer.Pause();

					var aeLayer = this.aePlayer.composition.FindLayerByName("WEBVIEW__POS");
					if (aeLayer != null) {
						var rc = DraveBex.Conversion.AELayerToRect(this.aePlayer, aeLayer);
						// The layer rect is flipped vertically, e.g. a layer spanning y 100 to 600
						// on a screen 1136 high gives y = 1136 - 600 = 536.
						rc.y = UnityEngine.Screen.height - rc.yMax;

						this.webView = new MJM.WebView(rc, this.url);
						// Only the layer-positioned view gets a clear background; the fallback
						// views keep their default.
						this.webView.SetBGColor(UnityEngine.Color.clear);
					} else {
						this.webView = new MJM.WebView(this.WebViewRect, this.url);
					}
				} else {
					this.webView = new MJM.WebView(this.WebViewRect, this.url);
				}
			}

			this.parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.FOR_GACHA_MENU);
		}

		/// <summary>
		/// 退場処理
		/// </summary>
		public override void OnExit() {
			// The animation player is both disposed and destroyed as a Unity object, then nulled
			// so a repeated exit skips it.
			if (this.aePlayer != null) {
				this.aePlayer.Dispose();
				UnityEngine.Object.Destroy(this.aePlayer);
				this.aePlayer = null;
			}

			if (this.webView != null) {
				this.webView.Dispose();
				this.webView = null;
			}

			// Base exit runs only after the player and web view are released.
			base.OnExit();

			this.parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void OnUpdate() {
			base.OnUpdate();

			// After OnExit the web view is null, so late updates do nothing.
			if (this.webView == null) {
				return;
			}

			// 通信
			if (WebView.IsWebViewSupported) {
				if (this.webView.IsFinishEvalJavaScript) {
					// The reply is "msg data" as built by the expression below; the first token is
					// the status number and the remaining tokens are rejoined with single spaces,
					// so "1 {\"a\": 2}" gives status 1 and text "{\"a\": 2}".
					var results = (this.webView.EvalJavaScriptResult ?? string.Empty).Split(new char[] { ' ' });
					if (2 <= results.Length) {
						int errNum = 0;
						// A non-numeric first token leaves errNum at 0, so that reply is ignored.
						int.TryParse(results[0], out errNum);

						if (0 < errNum) {
							var txt = PrjStringUtil.ConcatWithDelimiter(results.Skip(1), " ");
							{
								if (txt != this.dataText) {
									this.dataText = txt;
									this.receiveResult(this.dataText);
								}
							}
						}
					}
				}
				// A new evaluation is requested only when none is pending, so at most one is
				// outstanding and its result is read on a later frame.
				if (!this.webView.IsWaitingEvalJavaScript) {
					this.webView.RequestEvalJavaScript("export_to_app.msg + \" \" + export_to_app.data");
				}
			}
		}

		/// <summary>
		/// 表示処理
		/// </summary>
		public override void OnGUI() {
			base.OnGUI();
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// URIの生成
		/// </summary>
		/// <param name="sessionData">セッションデータ</param>
		/// <returns>URI</returns>
		private static string makeURI(NetworkSessionManager.SessionData sessionData) {
			// With a session the result is "gacha_view/index?" followed by the encoded query
			// carrying the app version as "ver".
			if (sessionData != null) {
				var param = new NameValueCollection {
					{ "ver", PrjConfig.AppVersion },
				};
				var query = MJM.Network.Internal.HttpPostUtil.EncodeHttpPostQuery(param);
				return string.Format("{0}?{1}", "gacha_view/index", query);
			}
			return string.Empty;
		}

		/// <summary>
		/// 結果を受け取ります。
		/// </summary>
		/// <param name="result">通信結果</param>
		private void receiveResult(string result) {
			// Any exception, including Enum.Parse rejecting an unknown or missing response_code,
			// is swallowed, leaving the UI unchanged.
			try {
				// JSONを辞書オブジェクトへ変換
				Hashtable hTable = JSONUtil.ToJSONObject(result);
				if (hTable == null) {
					return;
				}

				// レスポンスコードを取得
				MJM.Network.Gacha.GachaResponseCode responseCode = (MJM.Network.Gacha.GachaResponseCode)Enum.Parse(typeof(MJM.Network.Gacha.GachaResponseCode), JSONUtil.GetStringFromJSON(hTable, "response_code"));
				// Only SUCCESS and SUCCESS_FROM_LOG update the UI; other codes are parsed and then
				// ignored.
				if (responseCode == MJM.Network.Gacha.GachaResponseCode.SUCCESS || responseCode == MJM.Network.Gacha.GachaResponseCode.SUCCESS_FROM_LOG) {
					// チップの変更があったらUIを更新
					var chipAmount = JSONUtil.NoExeption.GetNumberFromJSON(hTable, "after_chip");
					var goldAmount = JSONUtil.NoExeption.GetNumberFromJSON(hTable, "after_gold");
					// Chip and gold are updated together only when both are present; the casts to
					// int drop any fractional part.
					if (chipAmount.HasValue && goldAmount.HasValue) {
						UnityEngine.Debug.Log(string.Format("update chip({0}) and gold({1})", (int)chipAmount.Value, (int)goldAmount.Value));
						this.parent.playerInfoWindow.UpdatePlayerProfile_MJChipAndGold((int)chipAmount.Value, (int)goldAmount.Value);
					}

					// メダルの変更があったらUIを更新
					var bronze_medal = JSONUtil.NoExeption.GetNumberFromJSON(hTable, "bronze_medal");
					var silver_medal = JSONUtil.NoExeption.GetNumberFromJSON(hTable, "silver_medal");
					var gold_medal = JSONUtil.NoExeption.GetNumberFromJSON(hTable, "gold_medal");
					// All three medal counts must be present, otherwise no medal update is made.
					if (bronze_medal.HasValue && silver_medal.HasValue && gold_medal.HasValue) {
						int num_bronze = (int)bronze_medal.Value;
						int num_silver = (int)silver_medal.Value;
						int num_gold = (int)gold_medal.Value;
						UnityEngine.Debug.Log(string.Format("update medal(bronze : {0}, silver : {1}, gold : {2})", num_bronze, num_silver, num_gold));
						this.parent.playerInfoWindow.UpdatePlayerProfile_Medal(num_bronze, num_silver, num_gold);
					}
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// This sequence never reports itself finished and offers no next sequence.
		/// </summary>
		public override bool IsFinish() { return false; }
		public override SequenceBase<MenuSequenceManager> CreateNextSequence() { return null; }

		//---------------------------------------------------------------------

		//-----------------------------------------------------------------
		//-- ファクトリメソッド

		/// <summary>
		/// ガチャメニュー
		/// </summary>
		/// <param name="parent">親</param>
		/// <returns>結果</returns>
		public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent) {
			// Builds the sequence from the inside out: GachaMenu, then main menu button, item tab,
			// official info button (with a lambda that builds a fresh copy through Create),
			// loading of these animation file sets, file list observation, and finally the addons
			// download wrapper given MainMenu.Create.
			var fileManagers = new global::System.Collections.Generic.List<DraveBex.FileManage.AEFileSetManager>() {
				DraveBex.FileSets.MENU.ITEM.Manager,
				DraveBex.FileSets.TREASURE.TREASURE_DISP.Manager,
				DraveBex.FileSets.CARD.BINGO.Manager,
				DraveBex.FileSets.CARD.CHALLENGE.Manager
			};

			// 戻るの時はメインメニューに戻る
			return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
				new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
					new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>(
						new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
							new MenuItemTabDecorator<GachaMenu>(
								new MainMenuButtonDecorator(
									new GachaMenu(parent),
									parent),
								parent),
							()=> { return Create(parent); },
							parent
						),
						fileManagers,
						parent
					),
					parent
				),
				MainMenu.Create(parent),
				parent
			);
		}
	}


	//#################################################################################
}
