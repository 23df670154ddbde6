// Stand-in for the Noah ad SDK: the Noah entry point (banner, offer wall, rewarded video); it connects to nothing and offers no ad.
using System.Collections;
using UnityEngine;

namespace NoahUnity
{
    public delegate void NoahCallback(Hashtable hashTable);

    public interface NoahHandlerInterface
    {
    }

    public class Noah
    {
        public enum ResultState
        {
            SUCCESS, FAIL, CANCEL, ERROR_MISSING_PARAMETER, DUPLICATED, NOT_SHOWN,
            BALANCE_IS_LACKING, TOO_MUCH_TO_USE, UNKNOWN
        }

        public enum ResultGlossomState
        {
            ONResultGlossomVideoStarted, ONResultGlossomVideoClosed, ONResultGlossomVideoFinished,
            ONResultGlossomVideoReward, ONResultGlossomVideoFailed
        }

        public enum BannerSize { Horizontal320x50, SpecifiedValueSize }

        public enum Orientation { Vertical, LandscapeWithRotated }

        static readonly Noah instance = new Noah();
        public static Noah Instance { get { return instance; } }

        public NoahCallback widgetStatusCallback;
        public NoahCallback widgetCallback;

        public static ResultState ConvertResultState(int result)
        {
            return System.Enum.IsDefined(typeof(ResultState), result) ? (ResultState)result : ResultState.UNKNOWN;
        }

        public void SetDebugMode(bool flag) { }
        public void SetSSLConnectFlag(bool flag) { }

        // There is no ad server here: the connection is never made and no callback comes.
        public void Connect(string consumerKey, string secretKey, string actionId) { }
        public void Suspend() { }
        public void Resume() { }
        public void Close() { }

        public bool GetBannerFlag() { return false; }
        public bool GetOfferFlag() { return false; }
        public Vector2 GetBannerSize(BannerSize size)
        {
            return size == BannerSize.Horizontal320x50 ? new Vector2(320, 50) : Vector2.zero;
        }
        public void SetOfferWebViewOrientation(Orientation orientation) { }
        public void ShowBannerView(BannerSize size, int x, int y, NoahCallback callback) { }
        public void CloseBanner() { }
        public void OfferFromBanner() { }
        public void Offer(string userId, Orientation orientation) { }
        public void ResetWidgetOrientation() { }

        public bool NoahGlossomIsReady(string zoneId) { return false; }
        public void NoahGlossomShowRewardVideo(string zoneId, NoahCallback playCallback, NoahCallback rewardCallback) { }
    }
}
