/*
 * Connects to a rewarded-video ad SDK when the object starts and keeps the object alive across
 * scene loads. String callbacks from the native side are decoded from JSON into a Hashtable and
 * forwarded to the matching handler the SDK instance holds; the Hashtable overloads then read the
 * fields. StartVideoAds stores the caller's reward and play callbacks in static fields before
 * showing a video, and the static OnVideoPlay and OnVideoReward handlers call whatever those
 * fields hold, so each new start replaces the previous caller's callbacks. Connect registers the
 * whole zoneIds array, but readiness checks and playback use only its first entry.
 */
using UnityEngine;
using System;
using System.Collections;
using NoahUnity;

namespace NoahVideoAdsUnity
{
public class NoahVideoAdsHandler : MonoBehaviour, NoahVideoAdsHandlerInterface {
	/// <summary>
	/// If you use localization, set app name
	/// Otherwise, leave it string.Empty
	/// </summary>
	public static readonly string app_name  = NoahHandler.app_name;

	/// <summary>
	/// Static readonly fields copy NoahHandler's values when this class is initialized, so both
	/// handlers connect with the same keys.
	/// </summary>
	public static readonly string  consumer_key = NoahHandler.consumer_key;
    public static readonly string secret_key = NoahHandler.secret_key;
    public static readonly string[] zoneIds = new string[]{"zk1"};
    public delegate void VideoPlayCallback(NoahVideoAds.VideoPlayState state);
    public delegate void VideoRewardCallback(bool success);

    /// <summary>
    /// Shared by every instance and overwritten on each successful StartVideoAds call.
    /// </summary>
    static VideoPlayCallback playCallback;

    static VideoRewardCallback rewardCallback;

	public void Awake()
	{
		// GameObject to survive through level transition
		DontDestroyOnLoad(this.transform.gameObject);
	}
	
	public void Start()
    {
        // Both handler names have a string and a Hashtable overload; overload resolution picks
        // whichever matches the delegate types that Connect declares.
        NoahVideoAds.Instance.Connect(consumer_key,
            secret_key,
            zoneIds,
            OnConnectFailed,
            OnVideoAvailabilityChange);
	}

    //////////////////////////////////////////
    // Connect failed callback
    //

    // For UNITY_WSAPLAYER
    public void OnConnectFailed(string arg)
    {
        // The as cast yields null when the decoded JSON is not an object, and that null is
        // forwarded; the Hashtable overloads return early on null.
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;

        // When the SDK instance has no handler set, the event is dropped.
        if (NoahVideoAds.Instance.connectFailedCallback != null)
            NoahVideoAds.Instance.connectFailedCallback(hashTable);
    }

    // For UNITY_WSAPLAYER
    public void OnVideoAvailabilityChange(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;

        if (NoahVideoAds.Instance.videoAvailabilityChangeCallBack != null)
            NoahVideoAds.Instance.videoAvailabilityChangeCallBack(hashTable);
    }

    // For UNITY_WSAPLAYER
    public void OnVideoPlay(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;

        if (NoahVideoAds.Instance.videoPlayCallBack != null)
            NoahVideoAds.Instance.videoPlayCallBack(hashTable);
    }

    // For UNITY_WSAPLAYER
    public void OnVideoReward(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;

        if (NoahVideoAds.Instance.videoRewardCallBack != null)
            NoahVideoAds.Instance.videoRewardCallBack(hashTable);
    }

    // Noah Callback Class
    public void OnConnectFailed(Hashtable hashTable)
    {
        if (hashTable == null)
            return;

        // Enum.Parse accepts a member name or its numeric text and throws ArgumentException on
        // anything else.
        NoahVideoAds.FailConnectState reason = (NoahVideoAds.FailConnectState)Enum.Parse(typeof(NoahVideoAds.FailConnectState), hashTable["failConnectReason"].ToString());
        switch (reason) {
		case NoahVideoAds.FailConnectState.INVALID_INFO:
			
			break;
		case NoahVideoAds.FailConnectState.SERVER_CONNECT_FAILED:
			
			break;
		case NoahVideoAds.FailConnectState.UNKNOWN:
			
			break;
		}
    }
    /// <summary>
    /// 비디오 광고에 대한 가용성을 체크
    /// </summary>
    public void OnVideoAvailabilityChange(Hashtable hashTable)
    {
        if (hashTable == null)
            return;

        bool isAvailable = false;
        string zoneId = hashTable["zoneId"].ToString();
        // TryParse accepts true or false in any letter case; any other text leaves isAvailable
        // false.
        bool.TryParse(hashTable["available"].ToString(), out isAvailable);
        if( isAvailable )
        {
            // 비디오에 대한 가용성이 true 일 경우
        }
        else
        {
            // 비디오에 대한 가용성이 false 일 경우
        }
    }

    private static string zoneId
    {
        get { return zoneIds[0]; }
    }

    /// <summary>
    /// Returns false without touching the stored callbacks when no video is ready; otherwise the
    /// callbacks are stored before ShowRewardVideo so they are in place before any event can
    /// arrive.
    /// </summary>
    public static bool StartVideoAds(VideoRewardCallback rewardCallback, VideoPlayCallback playCallback)
    {
        if (!IsReady()) return false;

        NoahVideoAdsHandler.rewardCallback = rewardCallback;
        NoahVideoAdsHandler.playCallback = playCallback;
        NoahVideoAds.Instance.ShowRewardVideo(zoneId, OnVideoPlay, OnVideoReward);
        return true;
    }

    public static bool IsReady()
    {
        return NoahVideoAds.Instance.IsReady(zoneId);
    }

    /// <summary>
    /// 비디오가 띄워졌을 때 호출됨
    /// </summary>
    public static void OnVideoPlay(Hashtable hashTable)
    {
        if (hashTable == null)
            return;

        // With no play callback stored, the event is ignored before any field is parsed.
        if(playCallback == null)
        {
            return;
        }

        string zoneId = hashTable["zoneId"].ToString();
        NoahVideoAds.VideoPlayState type = (NoahVideoAds.VideoPlayState)Enum.Parse(typeof(NoahVideoAds.VideoPlayState), hashTable["type"].ToString());

        playCallback(type);
    }

    /// <summary>
    /// 비디오를 끝까지 보고 리워드를 지급했을 때 호출됨
    /// </summary>    
    public static void OnVideoReward(Hashtable hashTable)
    {
        if (hashTable == null)
        {
            return;
        }
        if (rewardCallback == null)
        {
            return;
        }

        bool isSuccess = false;
        // Unparsable isSuccess text makes TryParse yield false, so the reward callback then
        // reports failure.
        bool.TryParse(hashTable["isSuccess"].ToString(), out isSuccess);
        rewardCallback(isSuccess);
    }
}
}
