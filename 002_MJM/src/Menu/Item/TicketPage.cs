/*
 * Menu sequence step that shows the ticket view from the application server inside an embedded
 * WebView. OnEntry builds a TicketPageDisp and takes the web view rectangle from its background
 * when one is available, otherwise a resolution-scaled default. It then opens the WebView on
 * Settings.ApplicationServerURL plus a relative path carrying the app version, and OnExit disposes
 * both. Back sets next to the previous sequence, which finishes the step. OpenBrowser opens the
 * same path through NetworkUtil when a session exists.
 */
using System;
using System.Collections.Specialized;
using MJM.Network;
using MJM.Network.Internal;
using UnityEngine;
using MJM;
using MJM.Sequence;
using MJM.OfficialInfo;

namespace Menu.Item
{
    class TicketPage : BackableSequenceBase<MenuSequenceManager>
    {
        private static readonly int status_bar_height_4S = 40;
        private static readonly int bottom_bar_height_4S = 60;

        /// <summary>
        /// Worked out: y = 40 + 100 = 140, and height = 640 − (40 + 60 + 150) = 390.
        /// </summary>
        private static readonly Rect WebViewRect4S = new Rect
        {
            x = 256,
            y = status_bar_height_4S + 100,
            width = 690,                                // bar: 128*5.40 = 691,20, sprite: 690(=128*5.3892), leave: 688(=128*5.375)
            height = 640 - (status_bar_height_4S + bottom_bar_height_4S + 150),
        };

        /// <summary>
        /// The default rectangle is scaled once, when the page is created. OnEntry replaces it when
        /// the display supplies a rectangle.
        /// </summary>
        private Rect WebViewRect = MJM.ScreenUtil.adjustRectByResolutionScale(WebViewRect4S);
        private WebView webView;
        private string url;

        private TicketPageDisp disp;
        private SequenceBase<MenuSequenceManager> next;
        private SequenceBase<MenuSequenceManager> prev;

        private TicketPage(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent) : base(parent)
        {
            this.prev = prev;
        }

        public static void OpenBrowser()
        {
            // Open API with Browser
            NetworkSessionManager.SessionData sessionData = NetworkSessionManager.sessionData;
            if (sessionData != null)
            {
                // The relative path is passed as makeURI builds it; without a session nothing is
                // opened.
                NetworkUtil.OpenAPIWithBrowser(makeURI(sessionData));
            }
            else
            {
                // No sessionData.
            }
        }

        public override void OnEntry()
        {
            base.OnEntry();
            
            disp = new TicketPageDisp(parent, parent.playerInfoWindow, Back);
            
            Rect webViewRect;
            if (disp.getWebViewScreenRect(out webViewRect))
            {
                WebViewRect = webViewRect;
            }

            // makeURI returns an empty string when there is no session, so the WebView then loads
            // the bare server URL.
            url = Settings.ApplicationServerURL + makeURI(NetworkSessionManager.sessionData);
            
            webView = new WebView(WebViewRect, url);
            webView.SetBGColor(Color.clear);
        }
        
        public override void OnUpdate()
        {
            base.OnUpdate();

            // disp is created in OnEntry, so OnEntry must run before OnUpdate.
            disp.OnUpdate();
        }
        
        public override void OnExit()
        {
            if (disp != null)
            {
                disp.OnExit();
            }
            
            if (webView != null)
            {
                webView.Dispose();
                webView = null;
            }
            
            base.OnExit();
        }
        
        public void Back()
        {
            next = CreatePreviousSequence();
        }
        
        /// <summary>
        /// The session only decides whether a path is built; none of its contents go into the path.
        /// The result is "user_customize_view/showTicket?" followed by the encoded ver parameter.
        /// </summary>
        private static String makeURI(MJM.Network.NetworkSessionManager.SessionData sessionData)
        {
            if (sessionData != null)
            {
                NameValueCollection uriNameValCol = new NameValueCollection
				{
					{ "ver", MJM.PrjConfig.AppVersion },
				};

                String queryString = HttpPostUtil.EncodeHttpPostQuery(uriNameValCol);

                String uri = String.Format(
                    "{0}?{1}",
                    "user_customize_view/showTicket",
                    queryString);

                return uri;
            }

            return String.Empty;
        }
        
        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return next;
        }
        
        public override bool IsFinish()
        {
            return next != null;
        }
        
        public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return prev;
        }
        
        /// <summary>
        /// Unlike TemporaryPage.Create, this passes no rebuild factory to the official-info
        /// decorator.
        /// </summary>
        public static SequenceBase<MenuSequenceManager> Create(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
        {
            return new OfficialInfoButtonDecorator<MenuSequenceManager>(
                new MenuItemTabDecorator<MyItemMenu>(
                    new MainMenuButtonDecorator(
                        new TicketPage(prev, parent), parent), parent), parent);
        }
    }
}
