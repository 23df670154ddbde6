/*
 * Builds and drives the top status bar: a full bar made of a base strip plus left and right parts,
 * a compact mini bar, optional mask strips at the safe-area edges, and a scrolling news line.
 * Start must run first; it starts StatusBarAEManager, creates every player and launches a global
 * coroutine that refreshes the network icon, battery gauge and clock on a three-second cycle.
 * IsFull switches between the full and mini bars by pausing one set and stopping the other, and
 * both the news scroller and the clock advance only while the full bar is shown. Each Update call
 * either creates the news fetcher once online or pushes its latest message into the scroller.
 */
using DraveBex;
using AEWidget;
using AEWidget.Footage;
using Global.Impl;
using UnityEngine;

namespace Global
{
    public static class StatusBar
    {
        /// <summary>
        /// Bar height in screen pixels, set once by the static constructor.
        /// </summary>
        public static readonly int BarHeight;

        #region Fields

        /// <summary>
        /// Composition names passed to StatusBarPlayer for the full bar's base, left and right
        /// parts and for the mini bar.
        /// </summary>
        private static readonly string FullBarAuthCompName_BASE;
        private static readonly string FullBarAuthCompName_L;
        private static readonly string FullBarAuthCompName_R;
        private static readonly string MiniBarAuthCompName;

        static StatusBar()
        {
            FullBarAuthCompName_BASE = "FULL_BASE";
            FullBarAuthCompName_L = "FULL_LEFT";
            FullBarAuthCompName_R = "FULL_RIGHT";
            MiniBarAuthCompName = "MINI";
            // The base height of 40 is scaled and rounded up; a resolution scale of 1.33 gives
            // 53.2, so 54.
            BarHeight = Mathf.CeilToInt(40f * MJM.ScreenUtil.getResolutionScale());
        }

        /// <summary>
        /// Creates one AE player for a status bar composition and caches the sub-layers and
        /// sub-compositions that the update methods write to. Each group is looked up only if its
        /// parent layer exists, so a part without CONNECTION, BATTERY or TIME leaves the matching
        /// properties null. SetNetworkStatus, SetBatteryLevel and SetClock therefore only use parts
        /// whose compositions contain those layers.
        /// </summary>
        private class StatusBarPlayer
        {
            public StatusBarPlayer(string compName, LayoutPivot pivot, PlayState playState)
            {
                Player = AEItemCreator.CreateAEPlayar(compName, StatusBarAEManager.Instance.StatusBarAEFileSet, StatusBarAEManager.Instance.BarScreenManager);
                // Every part starts at the Base priority; Start lowers the full base by one more.
                Player.priority = (int)StatusBarAEManager.Priority.Base;
                // The initial state decides visibility: the full parts start Paused and the mini
                // bar Stopped, which makes IsFull true after Start.
                Player.playState = playState;

                // 各コンポジション用のレイヤのセット
                AE.ILayer connection = Player.composition.FindLayerByName("CONNECTION");
                if (connection != null)
                {
                    AE.IComposition com = connection.sourceItem as AE.IComposition;
                    if (com != null)
                    {
                        // Order matters: SetNetworkStatus indexes this array with the numeric
                        // NetStat value.
                        ConnectionLayers = new[]
                        {
                            com.FindLayerByName("OFF"),
                            com.FindLayerByName("WIFI"),
                            com.FindLayerByName("CARRIER"),
                        };
                    }
                    else
                    {
                        //error
                    }
                }
                AE.ILayer battery = Player.composition.FindLayerByName("BATTERY");
                if (battery != null)
                {
                    // The source composition of GAUGE holds the step layers that SetBatteryLevel
                    // selects by name.
                    GaugeComp = (battery.FindLayerByName("GAUGE").sourceItem as AE.IComposition);
                    ChargingLayer = battery.FindLayerByName("CHARGING");
                }
                AE.ILayer time = Player.composition.FindLayerByName("TIME");
                if (time != null)
                {
                    // Two compositions per value are handed to AEFunctions.SetNumberLayer by
                    // SetClock.
                    HourCompositions = new[]
                    {
                        time.FindLayerByName("NUM000").sourceItem as AE.IComposition,
                        time.FindLayerByName("NUM0000").sourceItem as AE.IComposition,
                    };
                    MinuteCompositions = new[]
                    {
                        time.FindLayerByName("NUM0").sourceItem as AE.IComposition,
                        time.FindLayerByName("NUM00").sourceItem as AE.IComposition,
                    };
                }
            }

            public AEPlayer Player { get; private set; }
            public AE.ILayer[] ConnectionLayers { get; private set; }
            public AE.IComposition GaugeComp { get; private set; }
            public AE.ILayer ChargingLayer { get; private set; }
            public AE.IComposition[] HourCompositions { get; private set; }
            public AE.IComposition[] MinuteCompositions { get; private set; }
        }

        /// <summary>
        /// Created by Start and read without null checks by IsFull, the Snap methods and the update
        /// methods, so those must not run before Start.
        /// </summary>
        private static StatusBarPlayer fullAuthPlayer_BASE;
        private static StatusBarPlayer fullAuthPlayer_L;
        private static StatusBarPlayer fullAuthPlayer_R;
        private static StatusBarPlayer miniAuthPlayer;
        /// <summary>
        /// Set only when Start found a safe-area offset on that side; otherwise they stay null,
        /// which IsFull checks.
        /// </summary>
        private static AEPlayer maskPlayer_L;
        private static AEPlayer maskPlayer_R;


        /// <summary>
        /// The current news scroller, replaced by SetNews whenever the text changes, and the
        /// fetcher that Update creates once the device is online.
        /// </summary>
        private static NewsDisp newsDisp;
        private static NewsFetcher newsFetcher;
        #endregion


        /// <summary>
        /// True while the full base is Paused or Playing. Setting true pauses the three full parts
        /// and stops the mini bar; false does the reverse. Each mask copies the state of the part
        /// it sits beside so it appears and hides with that part.
        /// </summary>
        public static bool IsFull
        {
            get
            {
                return fullAuthPlayer_BASE.Player.playState != PlayState.Stopped;
            }
            set
            {
                if (value)
                {
                    fullAuthPlayer_BASE.Player.Pause();
                    fullAuthPlayer_L.Player.Pause();
                    fullAuthPlayer_R.Player.Pause();
                    miniAuthPlayer.Player.Stop();
                }
                else
                {
                    fullAuthPlayer_BASE.Player.Stop();
                    fullAuthPlayer_L.Player.Stop();
                    fullAuthPlayer_R.Player.Stop();
                    miniAuthPlayer.Player.Pause();
                }

                if (maskPlayer_L != null)
                {
                    maskPlayer_L.playState = fullAuthPlayer_L.Player.playState;
                }
                if (maskPlayer_R != null)
                {
                    maskPlayer_R.playState = fullAuthPlayer_R.Player.playState;
                }
            }
        }

        /// <summary>
        /// Keeps the current scroller when the text is unchanged so its scroll position is not
        /// reset; a different text disposes it, which ends its animation loop, and builds a new one
        /// from the start position. An empty text still creates a NewsDisp, which then hides the
        /// news layer.
        /// </summary>
        private static void SetNews(string text, float speed = 2.0f)
        {
            if (newsDisp != null && newsDisp.Message != text)
            {
                newsDisp.Dispose();
                newsDisp = null;
            }
            if (newsDisp == null)
            {
                newsDisp = new NewsDisp(text, speed);
            }
        }

        /// <summary>
        /// ニュースを取得する
        /// </summary>
        public static void FetchNews()
        {
            // Does nothing until Update has created the fetcher.
            if (newsFetcher != null)
            {
                newsFetcher.Fetch();
            }
        }

        // ButtonがSafeAreaの中に収まるJUST座標からのオフセット計算
        private static float calcUnitOffset(AEPlayer parent_unit_auth, TouchableBase dummy_button, LayoutBase pivot)
        {
            // 親に依存する
            dummy_button.transform.parent = parent_unit_auth.transform.parent;

            // Reparenting puts the button and the bar in the same local space. For TOP_LEFT the
            // target is the safe area's left edge and the measured point is the button's left
            // edge; for TOP_RIGHT the target is the safe area's right edge measured from the main
            // view's right side and the measured point is the button's right edge. Both targets
            // are divided by the resolution scale to reach local units.
            float button_loc_posx = dummy_button.transform.localPosition.x;
            float just_button_loc_posx = 0.0f;
            if (pivot == LayoutBase.TOP_RIGHT)
            {
                just_button_loc_posx = (MJM.ScreenUtil.SAFE_AREA.xMax - MJM.ScreenUtil.MAINVIEW_WIDTH) / MJM.ScreenUtil.getResolutionScale();
                button_loc_posx += dummy_button.aeItem.contentSize.x * 0.5f;
            }
            else if(pivot == LayoutBase.TOP_LEFT)
            {
                just_button_loc_posx = MJM.ScreenUtil.SAFE_AREA.xMin / MJM.ScreenUtil.getResolutionScale();
                button_loc_posx -= dummy_button.aeItem.contentSize.x * 0.5f;
            }
            else // それ以外はありえない
            {
                // Only the two top corners are handled; any other pivot yields no shift, so Start
                // adds no mask.
                return 0;
            }
            // A positive result means a shift to the right. Example for TOP_LEFT: SAFE_AREA.xMin
            // 88 at scale 2 gives 44; a button at x 20 that is 40 wide has its left edge at 0, so
            // the result is 44.
            return just_button_loc_posx - button_loc_posx;
        }

        private static AEPlayer createMaskBar(AEPlayer parent_unit_auth, LayoutPivot anchor, float mask_width)
        {
            // Builds a strip from another copy of the base composition to cover the gap left when
            // a side part is moved inward. It shares the part's parent and anchor corner, takes a
            // priority one above it, and copies its play state so IsFull can keep the two in step.
            AEPlayer AEPlayer = DraveBex.AEItemCreator.CreateAEPlayar("FULL_BASE", StatusBarAEManager.Instance.StatusBarAEFileSet, StatusBarAEManager.Instance.BarScreenManager);
            AEPlayer.name = string.Format("MaskBar_{0}", anchor.ToString());
            AEPlayer.priority = parent_unit_auth.priority + 1;
            AEPlayer.playState = parent_unit_auth.playState;
            AEFunctions.SetAnchorPoint(AEPlayer, anchor);

            // 日付とSafeArea外の背景画像をMASKする用            
            AEPlayer.OverrideTextLayer("NEWS__TEXT", string.Empty);
            AEPlayer.transform.parent = parent_unit_auth.transform.parent;
            AEPlayer.transform.localPosition = Vector3.zero;
            // Only the width is fitted to the gap: a 750-wide composition and a 44-unit gap give
            // an x scale of about 0.059, while y and z follow the part.
            AEPlayer.transform.localScale = new Vector3(mask_width / AEPlayer.contentSize.x,
                parent_unit_auth.transform.localScale.y,
                parent_unit_auth.transform.localScale.z);
            return AEPlayer;
        }



        /// <summary>
        /// Must run before IsFull, Update and the Snap methods, which read the players created
        /// here. Each call starts another refresh coroutine.
        /// </summary>
        public static void Start()
        {
            // 初期化
            StatusBarAEManager.Start();
            
            // ----- FULL -----
            //  BASE
            fullAuthPlayer_BASE = new StatusBarPlayer(FullBarAuthCompName_BASE, LayoutPivot.TopCenter, PlayState.Paused);
            AEPlayer fullAuthPlayerBase = fullAuthPlayer_BASE.Player;
            fullAuthPlayerBase.priority -= 1;    // 親は1要素前
            AEFunctions.ConnectToLayoutPivot(fullAuthPlayerBase.gameObject, StatusBarAEManager.Instance.BarScreenManager, LayoutBase.TOP_CENTER, LayoutMode.MAIN_VIEW);
            AEFunctions.SetAnchorPoint(fullAuthPlayerBase  , LayoutPivot.TopCenter);
            float resolution_scale = MJM.ScreenUtil.getResolutionScale();
            // バーの幅がMAINVIEW_WIDTHと同じになるようスケール
            float width_scale = MJM.ScreenUtil.MAINVIEW_WIDTH / fullAuthPlayerBase.contentSize.x / resolution_scale;
            // Only x is scaled; for example, MAINVIEW_WIDTH 1500, a 750-wide composition and scale
            // 2 give 1500 / 750 / 2 = 1.0.
            fullAuthPlayerBase.transform.localScale = new Vector3(width_scale, 1.0f, 1.0f);

            //  LEFT
            fullAuthPlayer_L = new StatusBarPlayer(FullBarAuthCompName_L, LayoutPivot.TopLeft, PlayState.Paused);
            AEPlayer fullAuthPlayerL = fullAuthPlayer_L.Player;
            AEFunctions.ConnectToLayoutPivot(fullAuthPlayerL.gameObject, StatusBarAEManager.Instance.BarScreenManager, LayoutBase.TOP_LEFT, LayoutMode.MAIN_VIEW);
            AEFunctions.SetAnchorPoint(fullAuthPlayerL, LayoutPivot.TopLeft);
            // 情報ボタンをSafeAreaにいい感じに配置するためのオフセット
            if (MJM.ScreenUtil.IsSafeAreaExist())
            {
                // The button is created only to measure where the info button would sit, and the
                // using block disposes it right after.
                using (var hide_info_button_left = new MJM.OfficialInfo.OfficialInfoButton(false))
                {
                    // ボタンが正規の位置に収まるようにするためのオフセット
                    float offset = calcUnitOffset(fullAuthPlayerL, hide_info_button_left, LayoutBase.TOP_LEFT);

                    // offsetが存在するときのみマスク
                    if (offset > 0)
                    {
                        // ずらされた分移動
                        Vector3 pos = fullAuthPlayerL.transform.localPosition;
                        // Left offsets that trigger a mask are positive, so the part moves right
                        // by the gap and the mask fills the gap at the left corner.
                        pos.x += offset;
                        fullAuthPlayerL.transform.localPosition = pos;

                        // 余り部分にmaskplayerをつける
                        maskPlayer_L = createMaskBar(fullAuthPlayerL, LayoutPivot.TopLeft, Mathf.Abs(offset));
                    }
                }
            }

            //  RIGHT
            fullAuthPlayer_R = new StatusBarPlayer(FullBarAuthCompName_R, LayoutPivot.TopRight, PlayState.Paused);
            AEPlayer fullAuthPlayerR = fullAuthPlayer_R.Player;
            AEFunctions.ConnectToLayoutPivot(fullAuthPlayerR.gameObject, StatusBarAEManager.Instance.BarScreenManager, LayoutBase.TOP_RIGHT, LayoutMode.MAIN_VIEW);
            AEFunctions.SetAnchorPoint(fullAuthPlayerR, LayoutPivot.TopRight);

            // リロードボタンをSafeAreaにいい感じに配置するためのオフセット
            if (MJM.ScreenUtil.IsSafeAreaExist())
            {
                // The reload button is likewise created only for measuring and disposed right
                // after.
                using(var hide_reload_button_right = new MJM.ReloadButtonImpl.ReloadButton())
                {
                    // ボタンが正規の位置に収まるようにするためのオフセット
                    float offset = calcUnitOffset(fullAuthPlayerR, hide_reload_button_right, LayoutBase.TOP_RIGHT);

                    // offsetが存在するときのみマスク
                    if (offset < 0)
                    {
                        // ずらされた分移動
                        Vector3 pos = fullAuthPlayerR.transform.localPosition;
                        // Right offsets that trigger a mask are negative, so the part moves left
                        // and the mask covers the strip at the right corner.
                        pos.x += offset;
                        fullAuthPlayerR.transform.localPosition = pos;

                        // 余り部分にmaskplayerをつける
                        maskPlayer_R = createMaskBar(fullAuthPlayerR, LayoutPivot.TopRight, Mathf.Abs(offset));
                    }
                }
            }

            // -----MINI--------------------------
            miniAuthPlayer = new StatusBarPlayer(MiniBarAuthCompName, LayoutPivot.TopRight, PlayState.Stopped);
            // Starts Stopped, so only the full bar shows after Start.
            AEPlayer miniAuthPlayer_ = miniAuthPlayer.Player;
            AEFunctions.ConnectToLayoutPivot(miniAuthPlayer_.gameObject, StatusBarAEManager.Instance.BarScreenManager, LayoutBase.TOP_RIGHT, LayoutMode.MAIN_VIEW);
            AEFunctions.SetAnchorPoint(miniAuthPlayer_, LayoutPivot.TopRight);
            // -----------------------------------

            // NEWS初期化
            SetNews(string.Empty);

            // 定期更新
            GlobalSceneManager.StartGlobalCoroutine(updateStatTask());
        }

        /// <summary>
        /// The fetcher is created on the first call made while online; from the next call on, its
        /// Message goes to SetNews, which rebuilds the scroller only when the text changed.
        /// </summary>
        public static void Update()
        {
            if (newsFetcher == null)
            {
                if (MJM.Network.Settings.IsOnline)
                {
                    newsFetcher = new NewsFetcher();
                }
            }
            else
            {
                // ニュースの更新
                SetNews(newsFetcher.Message);
            }
        }

        #region Update methods

        /// <summary>
        /// Last network state read by the refresh coroutine.
        /// </summary>
        private static MJM.DeviceInfo.NetStat netStat_;
        public static MJM.DeviceInfo.NetStat net_status
        {
            get { return netStat_; }
            // Counts a NetStatChanged error only when the state switches between two different
            // reachable states; going to or from NotReachable is not counted. The new value is
            // stored in every case.
            set
            {
                // ネットワークの状況が変化したときのみ
                if ((netStat_ != value) &&
                    (netStat_ != MJM.DeviceInfo.NetStat.NotReachable) &&
                    (value != MJM.DeviceInfo.NetStat.NotReachable))
                {
                    MJM.ErrorCounter.Countup(MJM.ErrorCounter.ErrorType.NetStatChanged);
                }
                netStat_ = value;
            }
        }
        /// <summary>
        /// Refreshes everything once, then loops forever on a three-second cycle: network, wait one
        /// second, battery, wait one second, clock only while full, wait one second. Each reading
        /// therefore updates about every three seconds, and the clock catches up on the first cycle
        /// after the bar returns to full.
        /// </summary>
        static System.Collections.IEnumerator updateStatTask()
        {
            net_status = MJM.DeviceInfo.GetNetworkStat();
            SetNetworkStatus(net_status);
            SetBatteryLevel(MJM.DeviceInfo.GetBatteryStat(), MJM.DeviceInfo.GetBatteryLevel());
            SetClock(System.DateTime.Now);

            while (true)
            {
                net_status = MJM.DeviceInfo.GetNetworkStat();
                SetNetworkStatus(net_status);
                yield return new WaitForSeconds(1.0f);

                SetBatteryLevel(MJM.DeviceInfo.GetBatteryStat(), MJM.DeviceInfo.GetBatteryLevel());
                yield return new WaitForSeconds(1.0f);

                // フル表示中のみ時計を更新
                if (IsFull)
                {
                    SetClock(System.DateTime.Now);
                }
                yield return new WaitForSeconds(1.0f);
            }
        }


        /// <summary>
        /// The first three Snap methods place an object at a named position layer of the left or
        /// right full part, so Start must have run first.
        /// </summary>
        public static void SnapOfficialButton(MJM.OfficialInfo.OfficialInfoButton button)
        {
            AEFunctions.SnapToAELayer(fullAuthPlayer_L.Player, "INFO_BUTTON__POS", button.transform);
        }

        public static void SnapReloadButton(MJM.ReloadButtonImpl.ReloadButton button)
        {
            AEFunctions.SnapToAELayer(fullAuthPlayer_R.Player, "RELOAD_BUTTON__POS", button.transform);
        }

        public static void SnapCompass(AEPlayer compassPlayer)
        {
            AEFunctions.SnapToAELayer(fullAuthPlayer_R.Player, "COMPASS__POS", compassPlayer);
        }

        public static void SnapCloseButton(MJM.WindowCloseButton button)
        {
            // Unlike the other Snap methods, this ties the button to the safe area's top-right
            // pivot instead of a bar layer, then resets its local offset and scale.
            AEFunctions.ConnectToLayoutPivot(button.gameObject, StatusBarAEManager.Instance.BarScreenManager, LayoutBase.TOP_RIGHT, LayoutMode.SAFE_AREA);
            button.transform.localPosition = Vector3.zero;
            button.transform.localScale = Vector3.one;
        }


        private static void SetNetworkStatus(MJM.DeviceInfo.NetStat currentStat)
        {
            // Shows only the connection layer matching currentStat in both the right full part and
            // the mini bar and hides the rest; each NetStat's numeric value is the index into
            // ConnectionLayers.
            var statArray = System.Enum.GetValues(typeof(MJM.DeviceInfo.NetStat)) as MJM.DeviceInfo.NetStat[];
            foreach (var stat in statArray)
            {
                if (stat == currentStat)
                {
                    fullAuthPlayer_R.ConnectionLayers[(int)stat].videoActive = true;
                    miniAuthPlayer.ConnectionLayers[(int)stat].videoActive = true;
                }
                else
                {
                    fullAuthPlayer_R.ConnectionLayers[(int)stat].videoActive = false;
                    miniAuthPlayer.ConnectionLayers[(int)stat].videoActive = false;
                }
            }
        }

        private static void SetBatteryLevel(MJM.DeviceInfo.BatteryStat stat, float level)
        {
            // The level is clamped to 0..1 and forced to 0 when the state is Unknown. It is then
            // rounded to a whole percent and mapped to six steps: 0, 1-19, 20-39, 40-59, 60-79,
            // and 80 or more. Example: 0.374 gives 37.9, truncated to 37, which is step 2; 0.004
            // gives 0, step 0.
            level = Mathf.Clamp(level, 0.0f, 1.0f);

            if (stat == MJM.DeviceInfo.BatteryStat.Unknown)
            {
                level = 0.0f;
            }

            int val = (int)(level * 100.0f + 0.5f);
            int gaugeLv = 
                val <= 0 ? 0 :
                val < 20 ? 1 :
                val < 40 ? 2 :
                val < 60 ? 3 :
                val < 80 ? 4 :
                5;

            // The step number, as text, names the layer passed to both gauges.
            AEFunctions.SetVisibleLayer(fullAuthPlayer_R.GaugeComp, gaugeLv.ToString(), true);
            AEFunctions.SetVisibleLayer(miniAuthPlayer.GaugeComp, gaugeLv.ToString(), true);

            // The charging layer is active on both bars only while the state is Charging.
            fullAuthPlayer_R.ChargingLayer.videoActive = miniAuthPlayer.ChargingLayer.videoActive = (stat == MJM.DeviceInfo.BatteryStat.Charging);
        }

        private static void SetClock(System.DateTime dateTime)
        {
            // Only the clock in the left full part is written.
            AEFunctions.SetNumberLayer(dateTime.Hour, true, fullAuthPlayer_L.HourCompositions);
            AEFunctions.SetNumberLayer(dateTime.Minute, true, fullAuthPlayer_L.MinuteCompositions);
        }

        #endregion


        /// <summary>
        /// Scrolls the news text inside the full base bar. The text layer is looked up once and
        /// kept in a static field shared by every instance, so each new NewsDisp rewrites the same
        /// layer's text and position. A non-empty text with a positive width starts a global
        /// coroutine that moves the layer each frame while the bar is full, until Dispose sets
        /// isDisposed.
        /// </summary>
        private class NewsDisp : System.IDisposable
        {
            /// <summary>
            /// The scroll starts this many units in from the main view's left width.
            /// </summary>
            private const float OFFSET = 200f;
            private static readonly int defaultFrameRate = 30;

            private static FontFootage fontFootage;
            private float speed;
            private float startPosition;
            private float endPosition;
            private float currentPosition;
            private bool isDisposed;

            public NewsDisp(string text, float speed)
			{
                // If the layer cannot be found, the constructor returns without starting an
                // animation, and the next NewsDisp tries the lookup again.
                if (fontFootage == null)
                {
                    fontFootage = fullAuthPlayer_BASE.Player.FindTextLayer("NEWS__TEXT");
                    if (fontFootage == null)
                    {
                        writeLog("ERROR   : fontFootage not found!");
                        return;
                    }
                }

                fontFootage.Text = text;
                
                writeLog("INFO    : update text : " + text);

                if (string.IsNullOrEmpty(text))
				{
                    fontFootage.Layer.videoActive = false;
                    writeLog("WARNING : text is null.");
                    return;
				}

				// エフェクトが遅すぎないように、帰れるならフレームレートにかかわらず同じ速度になるよう計算
                if (Application.targetFrameRate <= 0)
				{
                    this.speed = speed;
				}
				else
				{
                    // Speed is per frame and tuned for 30 fps: 2.0 at a target of 60 fps becomes
                    // 1.0 per frame, which keeps the same 60 units per second. With no target
                    // frame rate set, the given speed is used unchanged.
                    this.speed = speed * defaultFrameRate / Application.targetFrameRate;
                }

                // A text with no width would never reach its end position, so it is hidden
                // instead.
                if (fontFootage.Width <= 0)
                {
                    fontFootage.Layer.videoActive = false;
                    writeLog("ERROR   : fontFootage.Width too small " +fontFootage.Width);
                    return;
                }
                fontFootage.Layer.videoActive = true;

                // 開始位置を、テキストが全てMAINVIEWより右寄せになるようにセットして始めるイメージ
                //currentPosition = ~~~~~>   MAINVIEW
                startPosition = -MJM.ScreenUtil.ORIGINAL_MAINVIEW_WIDTH + OFFSET;
                // The anchor runs from start to the text's width and then wraps; for example, with
                // a main view of 750 the start is -550, and a 300-wide text at 1 unit per frame
                // takes 850 frames per pass. Raising the anchor moves the text left on screen.
                endPosition   = fontFootage.Width;
                currentPosition = startPosition;
                // Set before the first frame so the text sits at the start position even while the
                // bar is hidden.
                fontFootage.Layer.anchorPointX = currentPosition;
                GlobalSceneManager.StartGlobalCoroutine(statusBarNewsAnimation());
            }

            public string Message
            {
                get
                {
                    // Null when the layer was never found, which makes SetNews treat any text as
                    // changed.
                    if (fontFootage == null)
                    {
                        return null;
                    }
                    return fontFootage.Text;
                }
            }

            private static void writeLog(string message)
            {
            }

            public void Dispose()
            {
                // Only the first call has an effect; setting isDisposed ends the animation loop at
                // its next frame check.
                if (!isDisposed)
                {
                    GlobalSceneManager.StopGlobalCoroutine("statusBarNewsAnimation");
                    isDisposed = true;
                }
            }

            private System.Collections.IEnumerator statusBarNewsAnimation()
            {
                writeLog("INFO    : news start : " + fontFootage.Text);
                // Checked once per frame. The position advances only while IsFull is true, so the
                // scroll pauses on the mini bar and resumes where it stopped.
                while (!isDisposed)
                {
                    if (fontFootage == null)
                    {
                        yield break;
                    }

                    // 画面表示中はニュースを動かす
                    if (IsFull)
                    {
                        // ニュースを右から左へ動かす
                        if (currentPosition < endPosition)
                        {
                            currentPosition += speed;
                        }
                        else
                        {
                            // Restarts once the anchor reaches the text's width, so the message
                            // loops.
                            currentPosition = startPosition;
                        }

                        // メッセージ更新を反映させる
                        fontFootage.Layer.anchorPointX = Mathf.Ceil(currentPosition);
                    }

                    yield return new WaitForEndOfFrame();
                }
                writeLog("INFO    : news end : " + fontFootage.Text);
            }
        }
    }
}
