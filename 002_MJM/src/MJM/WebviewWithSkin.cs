/*
 * Builds a web view framed by a skin with a close button, optionally over a half-transparent
 * screen mask, and ties their lifetimes together. The constructor creates the skin first and then
 * opens the native view inside the rectangle the skin reports. Closing the skin disposes
 * everything. Hiding or disposing the view is forwarded to the skin and to the mask.
 */
using UnityEngine;

namespace MJM
{
    internal class WebViewWithSkin : WebView
    {
        const DraveBex.AEScreens AESCREEN = DraveBex.AEScreens.System;
        const int PRIORITY = 950;

        WebViewSkinImpl.WebViewSkinDisp skin;
        WebViewSkinImpl.ColoredTouchMask touchMask;

        public WebViewWithSkin(string url, bool maskBack = true)
        {
            global::AEAuthScreenManager authScreen = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.System);

            Rect dimension = new Rect(0, 0, 640f, Screen.height);
            RectOffset padding = new RectOffset(0, 0, 40, 40);

            // Priority 950 puts the skin one above the mask's 949, and the skin's close button
            // takes 951.
            this.skin = new WebViewSkinImpl.WebViewSkinDisp(dimension, padding, PRIORITY, authScreen);
            // The close button raises OnDown both when touched and when the Android back button is
            // pressed, so either one disposes this whole view.
            this.skin.OnDown.AddEventListener((object obj) => Dispose());

            if (maskBack)
            {
                TouchWrapper.TouchAreaGroupName touchGroupName = AEWidget.TouchArea.AEScreensToTouchAreaGroupName(DraveBex.AEScreens.System);
                touchMask = new WebViewSkinImpl.ColoredTouchMask (new Color (0, 0, 0, 0.5f), 949, touchGroupName, authScreen);
            }

            Rect rect = this.skin.GetWebViewRect();

            // The native view is opened only after the skin exists, because its rectangle is the
            // skin body minus the skin border.
            this.impl.OpenView(rect);
            this.impl.LoadRequest(url);
        }

        public bool IsDisposed
        {
            get;
            private set;
        }

        public override bool IsHidden
        {
            get
            {
                return base.IsHidden;
            }

            set
            {
                base.IsHidden = value;
                skin.IsHidden = value;

                // touchMask is null when maskBack was false or after Dispose, so hiding is
                // forwarded to it only when it is present.
                if (touchMask != null)
                {
                    touchMask.IsHidden = value;
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            if (skin != null)
            {
                skin.Dispose();
                // Each part is nulled after disposal, so repeated Dispose calls skip it.
                skin = null;
            }

            if (touchMask != null)
            {
                touchMask.Dispose();
                touchMask = null;
            }

            IsDisposed = true;
        }

        public void OnGUI()
        {
        }
    }
}
