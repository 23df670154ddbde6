/*
 * Shows the bundled LICENSE.html. With web view support, and only when no web view exists yet, it
 * reads the file from streaming assets through WWW, writes a copy to persistent data and opens
 * that copy in a skinned web view. Without support, it opens the file in the external browser.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using System.Text;
using MJM;
using MJM.Network;
using AEWidget;

namespace Menu
{
    class LicenseView {
        public LicenseView()
        {
            string set_path = Application.streamingAssetsPath + "/LICENSE.html";
            if( WebView.IsWebViewSupported ) {
                if( ! WebView.IsExist ) {
                    CoroutineBeh.StartCoroutine(setup(set_path));
                }
            } else {
                NetworkUtil.OpenBrowser(Application.streamingAssetsPath + "/LICENSE.html");
            }
        }

        IEnumerator setup(string path)
        {
            string localPath = Application.persistentDataPath + "/LICENSE.html";

            WWW www = new WWW(path);

            yield return www;

            File.WriteAllText (localPath, www.text, Encoding.UTF8);

            path = "file://" + localPath;

            WebViewWithSkin view = new WebViewWithSkin( path, true );
            view.SetBGColor(Color.white);

            yield break;
        }
    }
}
