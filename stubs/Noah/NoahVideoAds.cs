// Stand-in for the Noah video ads SDK: rewarded video entry point; it connects to nothing and has no video ready.
using System.Collections;

namespace NoahVideoAdsUnity
{
    public delegate void NoahVideoAdsCallback(Hashtable hashTable);

    public class NoahVideoAds
    {
        public enum FailConnectState { INVALID_INFO, SERVER_CONNECT_FAILED, UNKNOWN }

        public enum VideoPlayState { Playing, Completed, Closed, Failed }

        static readonly NoahVideoAds instance = new NoahVideoAds();
        public static NoahVideoAds Instance { get { return instance; } }

        public NoahVideoAdsCallback connectFailedCallback;
        public NoahVideoAdsCallback videoAvailabilityChangeCallBack;
        public NoahVideoAdsCallback videoPlayCallBack;
        public NoahVideoAdsCallback videoRewardCallBack;

        public void Connect(string consumerKey, string secretKey, string[] zoneIds,
            NoahVideoAdsCallback connectFailed, NoahVideoAdsCallback videoAvailabilityChange)
        {
            connectFailedCallback = connectFailed;
            videoAvailabilityChangeCallBack = videoAvailabilityChange;
        }

        public bool IsReady(string zoneId) { return false; }

        public void ShowRewardVideo(string zoneId, NoahVideoAdsCallback videoPlay, NoahVideoAdsCallback videoReward)
        {
            videoPlayCallBack = videoPlay;
            videoRewardCallBack = videoReward;
        }
    }
}
