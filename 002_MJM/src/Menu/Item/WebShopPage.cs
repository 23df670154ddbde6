/*
 * Shows a shop's web page in an embedded web view inside the menu and feeds values the page
 * exports back into the player info window. The URL is the application server URL plus the shop
 * URL with a version query added. Each frame the page evaluates a JavaScript expression whose text
 * is split into a numeric id and a JSON payload. A new payload updates medals, chips and gold,
 * seed event IDs and member rank. WebShopPageDisp provides the background, directory text, back
 * button and web view rectangle, and exit disposes the web view and restores the default player
 * window mode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;
using DraveBex;
using DraveBex.FileManage;
using AEWidget;
using MJM;
using MJM.Item;
using MJM.OfficialInfo;
using MJM.Sequence;
using MJM.Network;

namespace Menu.Item {
	internal class WebShopPage : BackableSequenceBase<MenuSequenceManager> {

		private static readonly int status_bar_height_4S = 40;
		private static readonly int bottom_bar_height_4S = 60;
		/// <summary>
		/// Reference-screen rectangle: x 256, y 40 + 100 = 140, width 690, height 640 - (40 + 60 +
		/// 150) = 390.
		/// </summary>
		private static readonly Rect WebViewRect4S = new Rect {
			x = 256f,
			y = status_bar_height_4S + 100,
			width = 690f,
			height = 640 - (status_bar_height_4S + bottom_bar_height_4S + 150)
		};
		/// <summary>
		/// Scaled to the current resolution; used only when the background supplies no web view
		/// rectangle.
		/// </summary>
		private Rect WebViewRect = ScreenUtil.adjustRectByResolutionScale(WebViewRect4S);

		private ShopLocation shopLocation;
		private MJM.WebView webView = null;
		private string url = null;
		private WebShopPageDisp disp;
		private SequenceBase<MenuSequenceManager> next;
		private SequenceBase<MenuSequenceManager> prev;
		/// <summary>
		/// Last payload handled, so an unchanged payload is not applied again each frame.
		/// </summary>
		private string dataText = string.Empty;

		private WebShopPage(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent, ShopLocation shop_loc) : base(parent) {
			this.prev = prev;
			this.shopLocation = shop_loc;
		}

		/// <summary>
		/// Opens the shop URL plus the version query in an external browser; without a session
		/// nothing happens.
		/// </summary>
		public static void OpenBrowser(ShopData in_shop) {
			NetworkSessionManager.SessionData sessionData = NetworkSessionManager.sessionData;
			if (sessionData != null) {
				NetworkUtil.OpenAPIWithBrowser(makeURI(sessionData, in_shop.Url));
			} else { }
		}

		public override void OnEntry() {
			base.OnEntry();

			disp = new WebShopPageDisp(shopLocation.m_shop.Name, parent, parent.playerInfoWindow, Back);

			Rect rect;
			// The rectangle taken from the background replaces the default.
			if (disp.getWebViewScreenRect(out rect)) {
				WebViewRect = rect;
			}

			// Without a session makeURI returns an empty string, so the URL is the server URL
			// alone.
			url = MJM.Network.Settings.ApplicationServerURL + makeURI(NetworkSessionManager.sessionData, shopLocation.m_shop.Url);
			this.webView = new MJM.WebView(WebViewRect, url);
			this.webView.SetBGColor(Color.clear);

			// Medal shops switch the player window into its shop display mode; OnExit switches
			// back.
			if (shopLocation.m_shop.Currency == ShopCurrency.Medal) {
				parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.FOR_SHOP_MENU);
			} else {
				parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
			}
		}

		public override void OnUpdate() {
			base.OnUpdate();

			if (MJM.WebView.IsWebViewSupported && this.webView != null) {
				if (this.webView.IsFinishEvalJavaScript) {
					// The text splits on spaces: "3 {...}" gives id 3, and the remaining pieces
					// are joined with " " into the payload, so spaces inside the JSON survive. A
					// missing or non-positive id drops the result.
					var texts = (webView.EvalJavaScriptResult ?? "").Split(' ');
					if (texts.Length >= 2) {
						int id = 0;
						int.TryParse(texts[0], out id);
						if (id > 0) {
							var data = PrjStringUtil.ConcatWithDelimiter(texts.Skip(1), " ");
							if (data != dataText) {
								dataText = data;
								receiveResult(dataText);
							}
						}
					}
				}

				// Only one evaluation is in flight at a time; the next starts once the previous
				// finishes.
				if (!this.webView.IsWaitingEvalJavaScript) {
					this.webView.RequestEvalJavaScript("export_to_app.msg + \" \" + export_to_app.data");
				}
			}

			this.disp.OnUpdate();
		}

		/// <summary>
		/// Each group of values is applied only when all of its fields are present; parse errors
		/// and any exception are dropped silently.
		/// </summary>
		private void receiveResult(string result) {
			try {
				var json = JSONUtil.ToJSONObject(result);
				if (json == null) {
					return;
				}

				var bronze = JSONUtil.NoExeption.GetNumberFromJSON(json, "bronze_medal");
				var silver = JSONUtil.NoExeption.GetNumberFromJSON(json, "silver_medal");
				var gold = JSONUtil.NoExeption.GetNumberFromJSON(json, "gold_medal");
				if (bronze.HasValue && silver.HasValue && gold.HasValue) {
					this.parent.playerInfoWindow.UpdatePlayerProfile_Medal((int)bronze.Value, (int)silver.Value, (int)gold.Value);
				}

				// JSON numbers arrive as doubles and are cast to int, dropping any fraction.
				int? mjChip = JSONUtil.NoExeption.GetNumberFromJSON(json, "mjchip") is double _mjChip ? (int?)_mjChip : null;
				int? mjGold = JSONUtil.NoExeption.GetNumberFromJSON(json, "gold") is double _mjGold ? (int?)_mjGold : null;
				if (mjChip.HasValue && mjGold.HasValue) {
					this.parent.playerInfoWindow.UpdatePlayerProfile_MJChipAndGold(mjChip.Value, mjGold.Value);
				}

				int? seedIdTonpu = JSONUtil.NoExeption.GetNumberFromJSON(json, "seed_event_id_tonpu") is double _tonpu ? (int?)_tonpu : null;
				int? seedIdSanma = JSONUtil.NoExeption.GetNumberFromJSON(json, "seed_event_id_sanma") is double _sanma ? (int?)_sanma : null;
				if (seedIdTonpu.HasValue && seedIdSanma.HasValue) {
					this.parent.playerInfoWindow.UpdatePlayerProfile_SeedEventID(seedIdTonpu.Value, seedIdSanma.Value);
				}

				int? memberRank = JSONUtil.NoExeption.GetNumberFromJSON(json, "member_rank") is double _memberRank ? (int?)_memberRank : null;
				if (memberRank.HasValue) {
					// The number is cast straight to MemberRank without checking it is a defined
					// value.
					var memberRankEnum = (MemberRank)memberRank.Value;
					this.parent.playerInfoWindow.UpdatePlayerProfile_MemberRank(memberRankEnum);
				}
			} catch (Exception) {
			}
		}

		public override void OnExit() {
			if (disp != null) {
				disp.OnExit();
			}

			if (this.webView != null) {
				this.webView.Dispose();
				this.webView = null;
			}

			base.OnExit();

			// Runs after base.OnExit and restores the default player window mode whatever OnEntry
			// chose.
			parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
		}

		public void Back() {
			next = CreatePreviousSequence();
		}

		/// <summary>
		/// Joins the shop URL and the encoded "ver" query with '&amp;', so the version follows any
		/// query the shop URL already has.
		/// </summary>
		private static string makeURI(NetworkSessionManager.SessionData sessionData, string in_url) {
			if (sessionData != null) {
				NameValueCollection nvCollection = new NameValueCollection();
				nvCollection.Add("ver", PrjConfig.AppVersion);

				var w = MJM.Network.Internal.HttpPostUtil.EncodeHttpPostQuery(nvCollection);
				return string.Format("{0}&{1}", in_url, w);
			} else {
				return string.Empty;
			}
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence() {
			return next;
		}

		public override bool IsFinish() {
			return next != null;
		}

		public override SequenceBase<MenuSequenceManager> CreatePreviousSequence() {
			return prev;
		}

		/// <summary>
		/// Built for use inside the shop menu: main menu button, ShopMenu tab and official info
		/// button around the page.
		/// </summary>
		public static SequenceBase<MenuSequenceManager> Create(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent, ShopLocation shop_loc) {
			var webseq = new WebShopPage(prev, parent, shop_loc);
			var showAfterUpdateCheck = new MainMenuButtonDecorator(webseq, parent);
			var showAfterAddonCheck = new MenuItemTabDecorator<ShopMenu>(showAfterUpdateCheck, parent);
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(showAfterAddonCheck, parent);
		}

		/// <summary>
		/// Built for entry from outside the shop menu: it also loads the MENU.ITEM file set, runs
		/// the updated-addon download check and restarts file-list observation, and its official
		/// info button returns to prev.
		/// </summary>
		public static SequenceBase<MenuSequenceManager> CreateFromOutsideShopMenu(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent, ShopLocation shop_loc) {
			var webpage = new WebShopPage(prev, parent, shop_loc);
			var showAfterUpdateCheck = new MainMenuButtonDecorator(webpage, parent);
			var showAfterAddonCheck = new MenuItemTabDecorator<ShopMenu>(showAfterUpdateCheck, parent);
			var backSeq = new OfficialInfoButtonDecorator<MenuSequenceManager>(showAfterAddonCheck, () => prev, parent);

			var fileSetManagers = new List<AEFileSetManager>();
			fileSetManagers.Add(DraveBex.FileSets.MENU.ITEM.Manager);

			return DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
				new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
				new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>(backSeq, fileSetManagers, parent), parent),
				prev,
				parent);
		}
	}

	/// <summary>
	/// Display for the web shop page: background, directory text and back button only; paging,
	/// status and sub-window hooks do nothing.
	/// </summary>
	internal class WebShopPageDisp : MyItemMainWindowBase {
		public WebShopPageDisp(string in_shop_name, MenuSequenceManager in_manager, PlayerInfoWindow in_player_window, Action requestBackFunc) {
			RequestBG((string)DraveBex.FileSets.MENU.ITEM.CompList.SHOP_MENU, 1);

			// ここからpg左。
			SetDirectoryText("ショップ", in_shop_name, null);

			// ここからpg上。
			RequestBackButton(obj => requestBackFunc());
		}

		/// <summary>
		/// Returns false when the background gives no rectangle, and WebShopPage then keeps its
		/// scaled default.
		/// </summary>
		public bool getWebViewScreenRect(out Rect dst_rect) {
			return getWebViewScreenRectFromBG(out dst_rect);
		}

		public override void recalcStatus() {}
		public override void changePage(int in_page) {}
		public override void closeSubWindow() {}

		public void OnUpdate() {
			Update();
		}
		public void OnExit() {
			Dispose();
		}
	}
}
