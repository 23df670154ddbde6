/*
 * Opens a league or user-info page for the current session, in a skinned in-app web view when
 * supported and in the external browser otherwise. makeURI builds the server-relative path with an
 * encoded app version query. IsFinish lets the owner poll until the view is closed, and Dispose
 * brings back the other web views.
 */
using UnityEngine;
using System;
using System.Collections.Specialized;

using MJM;
using MJM.Network;
using MJM.Network.Internal;

namespace Menu {
	public class MenuLeagueInfoWindow : System.IDisposable {
		
		public enum Mode {
			USER_INFO,
			TONPU_LEAGUE_PLAY_DATA,
			SANMA_LEAGUE_PLAY_DATA,
		}

		private WebViewWithSkin webView = null;

		public MenuLeagueInfoWindow( Mode in_mode ) {

			if( MJM.WebView.IsWebViewSupported ) {
				NetworkSessionManager.SessionData session_data = NetworkSessionManager.sessionData;
				webView = new WebViewWithSkin(
					Settings.ApplicationServerURL + makeURI( session_data, in_mode ), true );
				// Other web views stay hidden while this one is open; Dispose shows them all
				// again.
				MJM.WebView.HideOtherThan( webView );
			} else {
				OpenBrowser( in_mode );
			}
		}

		public static void OpenBrowser( Mode in_mode ) {
			NetworkSessionManager.SessionData session_data = NetworkSessionManager.sessionData;
			if( session_data != null ) {
				NetworkUtil.OpenAPIWithBrowser( makeURI( session_data, in_mode ) );
			}
		}

		public void Dispose() {
			if( webView != null ) {
				webView.Dispose();
				webView = null;

				MJM.WebView.ShowAll();
			}
		}

		public bool IsFinish() {
			// With no web view, as on the browser path, the window counts as finished at once.
			if( webView == null ) {
				return true;
			} else {
				return webView.IsDisposed;
			}
		}

		private static string makeURI( NetworkSessionManager.SessionData sessionData, Mode in_mode ) {
			if( sessionData != null ) {
				NameValueCollection query = new NameValueCollection() {
					{ "ver", PrjConfig.AppVersion ?? string.Empty },	// バージョン
				};

				var postData = HttpPostUtil.EncodeHttpPostQuery( query );

				// The league paths already carry a query, so the version is joined with &, while
				// the user-info path gets it after ?. Without a session the result is an empty
				// string.
				switch( in_mode ) {
                    case MenuLeagueInfoWindow.Mode.TONPU_LEAGUE_PLAY_DATA:
						return string.Format( "{0}&{1}",
							"playdata_view/showLeague?syumoku_no=0&hbs=1"
							, postData
						);
                    case MenuLeagueInfoWindow.Mode.SANMA_LEAGUE_PLAY_DATA:
						return string.Format( "{0}&{1}",
							"playdata_view/showLeague?syumoku_no=1&hbs=1"
							, postData
						);
                    case MenuLeagueInfoWindow.Mode.USER_INFO:
					default:
						return string.Format( "{0}?{1}",
							"user_info_view/index"
							, postData
						);
				}
			} else {
				return string.Empty;
			}
		}
	}

}
