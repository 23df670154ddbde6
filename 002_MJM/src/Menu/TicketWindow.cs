/*
 * Small window on the online game menu that shows the player's play tickets and lets them toggle
 * whether one is used. It appears only for the official Dani, high-rank and event modes. With
 * ticket data it shows a toggle, the ticket count and the ticket image, plus a detail button that
 * opens a server page. Without ticket data it shows a looping error animation in the same slot.
 * The caller reads UseTicket afterwards and must call Dispose to release all widgets.
 */
using FileSets = DraveBex.FileSets;
namespace Menu
{
	using System;
	using System.Collections.Specialized;
	using DraveBex;
	using AEWidget;
	using MJM.Item;
	using Menu.Internal;
	using MJM;
	using MJM.Network;
	using MJM.Network.Internal;
	using Sound;
	using UnityEngine;
	using AE;
	using AEU = DraveBex;

	/// <summary>プレイチケット使用指定用ウィンドウ</summary>
	internal class TicketWindow : System.IDisposable
	{
		/// <summary>
		/// Relative API path; makeURI appends the version query to it.
		/// </summary>
		private static readonly string ticketAPI = "user_customize_view/showTicket";

		/// <summary>
		/// Input priority shared by the detail button, the toggle and the error animation.
		/// </summary>
		private const int MENU_BUTTON_LISTENER_PRIORITY = 2;

		private DraveBex.AEPlayer layout;

		private ToggleButton window;
		/// <summary>
		/// Kept in sync with the toggle by its change listeners. It stays false whenever no usable
		/// ticket existed at construction.
		/// </summary>
		public bool UseTicket { get; set; }

		private LoopPushMarkerButton button;
		private DraveBex.AEPlayer errorWindow;
		private WebViewWithSkin webView;

		/// <summary>
		/// 構築関数
		/// </summary>
		/// <param name="mainModeType">メインモード種別</param>
		/// <param name="ticket">プレイチケット情報</param>
		/// <param name="canUseTicket">チケット使用可能か</param>
		/// <param name="useTicket">チケットを使用するか</param>
		public TicketWindow(MainModeType mainModeType, PlayTicket? ticket, bool canUseTicket, bool useTicket)
		{
			// チケット使用可能か
			bool canUseTicket_ = ticket != null && ticket.Value.Count > 0 && canUseTicket;
			
			// チケットを使用するか
			this.UseTicket = useTicket && canUseTicket_;

			// The two flags exclude each other, because one requires ticket data and the other its
			// absence. For any other mode both are false and nothing is built. A ticket with Count
			// 0 still shows its info, but UseTicket is false.
			bool dispTicketInfo = needDispTicketInfo(mainModeType, ticket);
			bool dispErrorMessage = needDispErrorMessage(mainModeType, ticket);

			try
			{
				// The layout and detail button are shared by the info display and the error
				// display.
				if (dispTicketInfo || dispErrorMessage)
				{
					layout = AEItemCreator.CreateAEPlayar(FileSets.MENU.GAME_ONLINE.CompList.TICKET_WINDOW_LAYOUT, FileSets.MENU.GAME_ONLINE.FileSet, MenuAEManager.Instance.UserScreenManager);
					
					button = new LoopPushMarkerButton(FileSets.MENU.GAME_ONLINE.FileSet,
						FileSets.MENU.GAME_ONLINE.CompList.BUTTON_TICKET_DETAIL, MENU_BUTTON_LISTENER_PRIORITY, MenuAEManager.Instance.UserScreenManager);
					AEFunctions.SnapToAELayer(layout, FileSets.MENU.GAME_ONLINE.CompList.BUTTON_TICKET_DETAIL + "__POS", button.aeItem);
					
					button.OnPush.AddEventListener((sender) =>
					{
						SoundManager.requestSystemSE_StepOverScenes(SoundDefines.SYS_SE_BUTTON_TYPE2);
					});

					// The web view needs the full server URL, while OpenAPIWithBrowser receives
					// only the relative path and query. With no session data, makeURI returns an
					// empty string.
					button.OnPushAnimEnded.AddEventListener((sender) =>
					{
						if (WebView.IsWebViewSupported)
						{
							if (this.webView == null || this.webView.IsDisposed)
							{
								this.webView = new WebViewWithSkin(Settings.ApplicationServerURL + TicketWindow.makeURI(NetworkSessionManager.sessionData));
							}
						}
						else
						{
							NetworkUtil.OpenAPIWithBrowser(TicketWindow.makeURI(NetworkSessionManager.sessionData));
						}
					});
				}

				if (dispTicketInfo)
				{
					window = new ToggleButton(FileSets.MENU.GAME_ONLINE.FileSet,
						FileSets.MENU.GAME_ONLINE.CompList.TOGGLE_TICKET_WINDOW, MENU_BUTTON_LISTENER_PRIORITY, MenuAEManager.Instance.UserScreenManager,
						UseTicket ? ToggleButton.State.On : ToggleButton.State.Off);

					// Listeners are attached only when a ticket is usable; otherwise the toggle
					// can never change UseTicket.
					if (canUseTicket_) {
						window.OnChangeOff.AddEventListener((sender) =>
						{
							SoundManager.requestSystemSE_StepOverScenes(SoundDefines.SYS_SE_BUTTON_TYPE2);
						
							UseTicket = false;
						});
						window.OnChangeOn.AddEventListener((sender) =>
						{
							SoundManager.requestSystemSE_StepOverScenes(SoundDefines.SYS_SE_BUTTON_TYPE2);
							
							UseTicket = true;
						});
					}
					else {
						// 選べないのでチェックのレイヤを少し暗くする
						ILayer checkBox = window.aePlayer.composition.FindLayerByName("CHECKBOX__POS");
						// A missing layer throws, and the catch below turns that into a full
						// Dispose.
						if (checkBox == null) {
							throw new ApplicationException("TicketWindow : CHECKBOX__POS not found!");
						}
						checkBox.opacity = 0.7f;
						window.IsTouchable = false;
					}
					
					AEFunctions.SnapToAELayer(layout, FileSets.MENU.GAME_ONLINE.CompList.TOGGLE_TICKET_WINDOW + "__POS", window.aeItem);
					
					var ticketText = window.aePlayer.FindTextLayer("TICKET_COUNT__TEXT");
					// ticket is non-null here because dispTicketInfo requires it. A count of 3 is
					// shown as ×3.
					ticketText.Text = "×" + ticket.Value.Count.ToString();
					var tickets = window.aePlayer.composition.FindLayerByName("TICKETS");
					if (tickets == null) {
						throw new ApplicationException("TicketWindow : TICKETS not found!");
					}
					// Each enum name is used as a layer name under TICKETS, plus "<name>Disable".
					// Missing layers are skipped, and "Unknown" has no layer.
					TicketImageType[] ticketTypes = (TicketImageType[])Enum.GetValues(typeof(TicketImageType));
					foreach (var type in ticketTypes) {
						if (type == TicketImageType.Unknown) {
							continue;
						}
						var typeStr = type.ToString();
						var ticketType = tickets.FindLayerByName(typeStr);
						if (ticketType != null) {
							// The plain image shows when the type matches and the caller's
							// canUseTicket flag is set. The Disable image shows when the type
							// matches and the flag is clear. Layers of all other types are hidden.
							ticketType.videoActive = ticket.Value.ImageType == type && canUseTicket;
						}
						var ticketTypeDisable = tickets.FindLayerByName(typeStr + "Disable");
						if (ticketTypeDisable != null) {
							ticketTypeDisable.videoActive = ticket.Value.ImageType == type && ! canUseTicket;
						}
					}
				}
				else if (needDispErrorMessage(mainModeType, ticket)) {
					// Looping error animation placed in the toggle's slot of the layout.
					errorWindow = AEItemCreator.CreateAEPlayar(FileSets.MENU.GAME_ONLINE.CompList.TOGGLE_TICKET_WINDOW_ERROR, FileSets.MENU.GAME_ONLINE.FileSet, MenuAEManager.Instance.UserScreenManager);
					AEFunctions.SnapToAELayer(layout, FileSets.MENU.GAME_ONLINE.CompList.TOGGLE_TICKET_WINDOW + "__POS", errorWindow);
					errorWindow.priority = MENU_BUTTON_LISTENER_PRIORITY;
					errorWindow.wrapMode = AEU.WrapMode.Loop;
					errorWindow.Play();
				}
			}
			catch (Exception)
			{
				// Any exception while building releases whatever was created so far. The instance
				// is still returned but shows nothing, and UseTicket keeps its computed value.
				Dispose();
			}
		}

		public void Dispose()
		{
			if (webView != null) {
				if (!webView.IsDisposed) {
					webView.Dispose();
				}
				webView = null;
			}

			if (button != null) {
				button.Dispose();
				button = null;
			}
			if (window != null) {
				window.Dispose();
				window = null;
			}

			if (errorWindow != null) {
				errorWindow.Dispose();
				errorWindow = null;
			}

			// The layout is released last, after the widgets snapped to it. Each field is nulled,
			// so a repeated Dispose skips it.
			if (layout != null) {
				layout.Dispose();
				layout = null;
			}
		}

		private static string makeMessage(PlayTicket? ticket, bool useTicket)
		{
			string ret = "チケットWindow(仮)\n\n";
			if (ticket != null)
			{
				if (ticket.Value.Count > 0)
				{
					ret += string.Format("{0} x{1}\n\n{2} 使用する",
						ticket.Value.Name, ticket.Value.Count, useTicket ? "■" : "□");
				}
			}
			else
			{
				ret += "プレイチケットの情報を\n取得できませんでした。";
			}
			return ret;
		}

		private static bool needDispTicketInfo(MainModeType mainModeType, PlayTicket? ticket) {
			if (ticket != null &&
				(mainModeType == MainModeType.OfficialDani || mainModeType == MainModeType.OfficialHighRank || mainModeType == MainModeType.OfficialEvent)) {
				return true;
			}
			else {
				return false;
			}
		}
		
		private static bool needDispErrorMessage(MainModeType mainModeType, PlayTicket? ticket) {
			if (ticket == null &&
			    (mainModeType == MainModeType.OfficialDani || mainModeType == MainModeType.OfficialHighRank || mainModeType == MainModeType.OfficialEvent)) {
				return true;
			}
			else {
				return false;
			}
		}

		private static string makeURI(NetworkSessionManager.SessionData sessionData)
		{
			if (sessionData != null)
			{
				NameValueCollection collection = new NameValueCollection();
				collection.Add("ver", PrjConfig.AppVersion);
				string query = HttpPostUtil.EncodeHttpPostQuery(collection);

				// The result is the API path, a question mark, then the encoded query holding only
				// the ver parameter.
				return string.Format("{0}?{1}", TicketWindow.ticketAPI, query);
			}
			return string.Empty;
		}
	}
}
