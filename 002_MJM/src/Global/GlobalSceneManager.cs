using System;
using System.Collections;
using UnityEngine;
using BribeVex;
using MJM.Casino;
using MJM.Delivery;
using Global;

/// <summary>
/// The Global scene's own component. The Global scene is loaded additively once, by the first
/// SequenceManager, and stays across scene loads. It runs the coroutines that must outlive a
/// scene, owns the casino game manager and the delivery download list, and drives the network's
/// main-thread queue, the status bar, the bottom bar and the quit state machine.
/// </summary>
public class GlobalSceneManager : MonoBehaviour
{
    private static GlobalSceneManager instance = null;

    private static CasinoGameManager casinoGameManager = null;
    private static DeliveryFileManager deliveryFileManager = null;
    private static int betRate = 0;

    private QuitStateMachine quitStateMachine = null;

    /// <summary>
    /// True once the Global scene has started; sequences wait for it.
    /// </summary>
    public static bool IsLoaded { get; private set; }

    /// <summary>
    /// When the application woke up (set by the Boot scene).
    /// </summary>
    public static DateTime AwakeTime { get; private set; }

    public static void SetAwakeTime(DateTime awakeTime)
    {
        AwakeTime = awakeTime;
    }

    #region MonoBehaviour

    void Awake()
    {
        // The scene is loaded once; a second copy removes itself.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        // The Shift-JIS table that nicknames and the casino link encode with.
        MJM.SJISEncoder.Start();
        // The application-start hooks of the download file lists and the time measurement.
        DLFileList.Manager.OnApplicationStart();
        TimeMeasurement.OnApplicationStart();
        // The local item data and image caches, which every item request reads.
        MJM.Item.LocalItemDB.Start();
        // The saved settings, read before anything plays (a replay link skips the login that reads them too).
        Config.ConfigWatcher.Start();
        // A replay link that the platform hands to this object's CustomURLSchemeSetter is kept for the login.
        MJM.SystemUI.Android.CustomURLSchemeParamater.start();
    }

    void Start()
    {
        if (instance != this) return;

        ResidentSetLoader.Load();
        StatusBar.Start();
        BottomBar.Start();

        IsLoaded = true;
    }

    void Update()
    {
        if (instance != this) return;

        // The network's main-thread queue: request answers run their callbacks here, once a frame.
        MJM.Network.ApplicationServerAPI.Update();
        // The item caches' main-thread queue (cache reads answer here).
        MJM.Item.LocalItemDB.Update();

        if (casinoGameManager != null)
        {
            casinoGameManager.Control();
        }

        // The watch of the settings (read at Awake) that applies their volume changes.
        Config.ConfigWatcher.Update();
        StatusBar.Update();
        BottomBar.Update();

        // The back key goes to the front-most receiver; with none, it asks to quit through the
        // quit state machine (dialog, logout, exit).
        if (Input.GetKeyDown(KeyCode.Escape) && !MJM.SystemUI.Android.BackButtonEventManager.getInstance().onBackButtonPush())
        {
            RequestQuit();
        }
    }

    void OnApplicationQuit()
    {
        // A quit not allowed by the quit state machine is cancelled.
        if (quitStateMachine != null && !quitStateMachine.AllowQuit)
        {
            Application.CancelQuit();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            IsLoaded = false;
        }
    }

    #endregion

    private void RequestQuit()
    {
        // A new machine is made once the previous one has finished (cancelled).
        if (quitStateMachine == null || quitStateMachine.CurrentState is QuitStateMachine.FinishState)
        {
            quitStateMachine = new QuitStateMachine();
            quitStateMachine.Start();
        }
        quitStateMachine.ProcessEvent(new QuitStateMachine.RequestQuitEvent());
    }

    #region Global coroutines

    /// <summary>
    /// Starts a coroutine that keeps running across scene loads.
    /// </summary>
    public static Coroutine StartGlobalCoroutine(IEnumerator routine)
    {
        if (instance == null || routine == null) return null;
        return instance.StartCoroutine(routine);
    }

    public static void StopGlobalCoroutine(IEnumerator routine)
    {
        if (instance == null || routine == null) return;
        instance.StopCoroutine(routine);
    }

    public static void StopGlobalCoroutine(string methodName)
    {
        if (instance == null) return;
        instance.StopCoroutine(methodName);
    }

    #endregion

    #region Casino

    public static void CreateCasinoGameManager(uint userId, CasinoGame gameId)
    {
        CreateCasinoGameManager(userId, gameId, false, 0, 0, 0, 0);
    }

    public static void CreateCasinoGameManager(uint userId, CasinoGame gameId, bool recovery, uint distKey, uint roomKey, uint weekKey, uint bootId)
    {
        DeleteCasinoGameManager();
        casinoGameManager = new CasinoGameManager(userId, recovery, distKey, roomKey, weekKey, bootId, gameId);
        casinoGameManager.SetBetRate(betRate);
    }

    public static void DeleteCasinoGameManager()
    {
        if (casinoGameManager != null)
        {
            casinoGameManager.DeleteCasinoAPI();
            casinoGameManager = null;
        }
    }

    public static CasinoAPI GetCasinoAPI()
    {
        return casinoGameManager != null ? casinoGameManager.CasinoAPI : null;
    }

    public static PokerAPI GetPokerAPI()
    {
        return GetCasinoAPI() as PokerAPI;
    }

    public static JanQAPI GetJanQAPI()
    {
        return GetCasinoAPI() as JanQAPI;
    }

    /// <summary>
    /// The casino host answered the start: the game manager sends the game parameters.
    /// </summary>
    public static void RecvStartProc()
    {
        if (casinoGameManager != null)
        {
            casinoGameManager.RecvStartProc();
        }
    }

    public static void SetBetRate(int bet)
    {
        betRate = bet;
        if (casinoGameManager != null)
        {
            casinoGameManager.SetBetRate(bet);
        }
    }

    public static int GetBateRate()
    {
        return casinoGameManager != null ? casinoGameManager.GetBetRate() : betRate;
    }

    #endregion

    #region Delivery

    /// <summary>
    /// Starts fetching the delivery download list from the server (once).
    /// </summary>
    public static void BootDeliveryDownloadList()
    {
        if (deliveryFileManager == null)
        {
            deliveryFileManager = new DeliveryFileManager();
            deliveryFileManager.Start();
        }
    }

    /// <summary>
    /// Asks the server for the delivery download list again.
    /// </summary>
    public static void ReacquireDeliveryFiles()
    {
        if (deliveryFileManager == null)
        {
            BootDeliveryDownloadList();
            return;
        }
        deliveryFileManager.Reacquire();
    }

    internal static DownloadList DeliveryDownloadList
    {
        get { return deliveryFileManager != null ? deliveryFileManager.DownloadList : null; }
    }

    public static bool HasValidDeliveryDownloadList
    {
        get { return deliveryFileManager != null && deliveryFileManager.HasValidSettings && deliveryFileManager.DownloadList != null; }
    }

    #endregion
}
