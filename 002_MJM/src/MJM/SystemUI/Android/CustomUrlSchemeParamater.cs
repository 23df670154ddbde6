using System.Text.RegularExpressions;
using MJM.Replay.Mobile;
using UnityEngine;

namespace MJM.SystemUI.Android
{
    public static class CustomURLSchemeParamater
    {

        public static void start()
        {
            CustomURLSchemeSetter.setReplayURL = setReplayURLFromIntentData;
        }

        public static void setReplayURLFromIntentData(string uri)
        {
            // The old URL is deleted first, so a URI that fails the checks leaves no replay URL
            // stored.
            if (PlayerPrefs.HasKey(Settings.ReplayURLKey))
            {
                PlayerPrefs.DeleteKey(Settings.ReplayURLKey);
            }
            string replayURL = null;
            if (Regex.IsMatch(uri, "mjmobile://"))
            {
                // Regex.Replace removes every occurrence, not only a leading one; with no match,
                // replayURL stays null, and any exception from the check is swallowed.
                replayURL = Regex.Replace(uri, "mjmobile://", string.Empty);
            }
            try
            {
                if (ReplayUtil.IsReplayURL(replayURL))
                {
                    PlayerPrefs.SetString(Settings.ReplayURLKey, replayURL);
                }
            }
            catch 
            {
            }
        }
    }
}
