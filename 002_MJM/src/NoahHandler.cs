using UnityEngine;
using System.Collections;
using NoahUnity;

public class NoahHandler : MonoBehaviour, NoahHandlerInterface {

	/* Noah SDK setting
	 * Get additional information about the Noah SDK settings
	 * https://github.com/FSANoah/Noah_Unity_SDK
	 */

	/// <summary>
	/// If you use localization, set app name
	/// Otherwise, leave it string.Empty
	/// </summary>
	public static string app_name = string.Empty;

	public static readonly string consumer_key = "YOUR_CONSUMER_KEY";
    public static readonly string secret_key = "YOUR_SECRET_KEY";
    public static readonly string action_id = "YOUR_ACTION_ID";
	

	//-------------------------------------------------------------
	// Noah log messages
	[SerializeField]
	private static bool noahDebug = false;
	public static bool NoahDebug {
		get { return noahDebug; }
		set {
			noahDebug = value;
			Noah.Instance.SetDebugMode(noahDebug);
		}
	}

	private static int connectRetryCnt;

	//-------------------------------------------------------------
	// Noah

	public void Awake ()
	{
		// GameObject to survive through level transition
		DontDestroyOnLoad(this.transform.gameObject);
	}

	public void Start ()
	{
		Noah.Instance.SetDebugMode(noahDebug);

#if !UNITY_WSAPLAYER
		Noah.Instance.SetSSLConnectFlag(true);
#endif
		connectRetryCnt = 0;
		Noah.Instance.Connect(consumer_key, secret_key, action_id);
	}
	
	public void OnApplicationPause (bool flag)
	{
		if (flag) {
			Noah.Instance.CloseBanner ();
			Noah.Instance.Suspend ();
			Login.NoahBanner.OnSuspended();
			
		} else {
			Noah.Instance.Resume ();
			connectRetryCnt = 0;
            Noah.Instance.Connect(consumer_key, secret_key, action_id);
		}
	}
	
	public void OnDestroy ()
	{
		Noah.Instance.Suspend();
		Noah.Instance.Close();
		Login.NoahBanner.OnDestroy();
	}



	public void On15minutes ()
	{

	}

    // Noah native project is required to run

    // Noah Callback Class
    public void OnCommit(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();
        string actionId = hashTable["action_id"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.FAIL:
			
			break;
		case Noah.ResultState.CANCEL:
			
			break;
		}
    }

    // Noah Callback Class
    public void OnConnect(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();
        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
	    case Noah.ResultState.FAIL:
		case Noah.ResultState.CANCEL: {
			if (++connectRetryCnt <= 3) {
				Noah.Instance.Connect(consumer_key, secret_key, action_id);
			}
	        break;
	    }
		case Noah.ResultState.SUCCESS: {
			connectRetryCnt = 0;
			break;
		}
        }

    }

    // Noah Callback Class
    public void OnDelete(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.CANCEL:
			
			break;
		case Noah.ResultState.FAIL:
			
			break;
		}
    }

    // Noah Callback Class
    public void OnGetPoint(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();
        string point = hashTable["point"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.CANCEL:
			
			break;
		case Noah.ResultState.FAIL:
			
			break;
		}
    }

    // Noah Callback Class
    public void OnGUID(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.CANCEL:
			
			break;
		case Noah.ResultState.FAIL:
			
			break;
		}
    }

    // iOS in-app
    public void OnPurchased(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();
        string goodsCount = hashTable["goods_count"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.CANCEL:
			
			break;
		case Noah.ResultState.FAIL:
			
			break;
		}
    }

    // Noah Callback Class
    public void OnUsedPoint(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();
        string point = hashTable["point"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.CANCEL:
			
			break;
		case Noah.ResultState.FAIL:
			
			break;
		case Noah.ResultState.BALANCE_IS_LACKING:
			
			break;
		case Noah.ResultState.TOO_MUCH_TO_USE:
			
			break;
		}
    }

    // Noah Callback Class
    public void OnWidgetStatus(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;

        if (Noah.Instance.widgetStatusCallback != null) {
            Noah.Instance.widgetStatusCallback(hashTable);
        } else {
            Debug.LogWarning("Undefined widgetStatusCallback");
        }

    }

    // Noah Callback Class
    public void OnWidget(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;

        if (Noah.Instance.widgetCallback != null) {
            Noah.Instance.widgetCallback(hashTable);
        } else {
            Debug.LogWarning("Undefined widgetCallback");
        }
    }

    // iOS Widget only
    public void OnWidgetAppOrientation(string arg)
    {
	    Noah.Instance.ResetWidgetOrientation();
    }

    //-----------------------------------------------------------
    private void closeBannerOutsideLogin(Noah.ResultState state)
    {
        // Temporary countermeasures
        // If Banner is active on State main
        // Close current banner
        bool doClose = false;
        if (Application.loadedLevelName != "Login") doClose = true;
        if (MJM.WebView.IsExist) doClose = true;

        if (doClose) {
            Debug.LogWarning("NoahBanner is active outside Login Sequence. state:" + state.ToString());
            Noah.Instance.CloseBanner();
        }
    }

    // Noah Callback Class
    public void OnBannerView(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state){
		case Noah.ResultState.FAIL:
		case Noah.ResultState.CANCEL:
		case Noah.ResultState.ERROR_MISSING_PARAMETER:
			
			break;
		case Noah.ResultState.SUCCESS:
		case Noah.ResultState.DUPLICATED:
		case Noah.ResultState.NOT_SHOWN:
		    closeBannerOutsideLogin (state);
			break;
		}
    }

    // Noah Callback Class
    public void OnReview(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.CANCEL:
			
			break;
		case Noah.ResultState.FAIL:
			
			break;
		case Noah.ResultState.ERROR_MISSING_PARAMETER:
			
			break;
		case Noah.ResultState.DUPLICATED:
			
			break;
		}
    }

    // Noah Callback Class
    public void OnRewardView(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.CANCEL:
			
			break;
		case Noah.ResultState.FAIL:
			
			break;
		}
    }

    // Noah Callback Class
    public void OnOffer(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.ERROR_MISSING_PARAMETER:
			
			break;
		}
    }

    // Noah Callback Class
    public void OnBannerClickOfferUnity(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        string result = hashTable["result"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        if (state == Noah.ResultState.SUCCESS)
        {
            Noah.Instance.OfferFromBanner();
        }
    }

    // Noah Callback Class
    public void OnShop(string arg)
    {
        Hashtable hashTable = NewJSON.JsonDecode(arg) as Hashtable;
        if (hashTable == null)
            return;

        string result = hashTable["result"].ToString();

        Noah.ResultState state = Noah.ConvertResultState(int.Parse(result));
        switch (state) {
		case Noah.ResultState.SUCCESS:
			
			break;
		case Noah.ResultState.ERROR_MISSING_PARAMETER:
			
			break;
		}
    }

    // Noah Callback Class iOS Only
    public void NoahBannerWallViewControllerDidFnish(string arg)
    {

    }

    // Noah Callback Class iOS Only
    public void NoahOfferViewControllerDidDisappear(string arg)
    {

    }

}
