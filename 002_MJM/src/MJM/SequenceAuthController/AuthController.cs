using System.Collections.Generic;
using AE;
using AEU = DraveBex;
using DraveBex;

namespace MJM.SequenceAuthController
{
    /// <summary>
    /// Settings for one effect player, either the main one or a part; priority -1 means unset, and
    /// parts with it get a value derived from their slot in initAuthParts.
    /// </summary>
    public class AuthParam
    {
        public string authCompName = string.Empty;
        public string authName = string.Empty;
        public int priority = -1;
        public WrapMode wrapMode = WrapMode.ClampForever;
        public AEScreens screen = AEScreens.User;
        public bool pause;
        public bool snap;
        public bool dummy;

        public AuthParam(string authCompName, string authName, int priority, WrapMode wrapMode,
            AEScreens screen, bool pause, bool snap, bool dummy)
        {
            this.authCompName = authCompName;
            this.authName = authName;
            this.priority = priority;
            this.wrapMode = wrapMode;
            this.screen = screen;
            this.pause = pause;
            this.snap = snap;
            this.dummy = dummy;
        }

        public AuthParam(string authCompName, string authName, int priority)
            : this(authCompName, authName, priority, WrapMode.ClampForever, AEScreens.User, false, false, false)
        {
        }

        public AuthParam(string authCompName, int priority, WrapMode wrapMode, bool pause = false, bool snap = false)
            : this(authCompName, string.Empty, priority, wrapMode, AEScreens.User, pause, snap, false)
        {
        }

        public AuthParam(string authCompName, uint priority, WrapMode wrapMode = WrapMode.ClampForever, bool pause = false, bool snap = false)
            : this(authCompName, string.Empty, (int)priority, wrapMode, AEScreens.User, pause, snap, false)
        {
        }

        public AuthParam(string authCompName, WrapMode wrapMode, bool pause = false, bool snap = false)
            : this(authCompName, string.Empty, -1, wrapMode, AEScreens.User, pause, snap, false)
        {
        }

        /// <summary>
        /// A dummy part only reserves a slot; initAuthParts never creates a player for it, so its
        /// entry in the player array stays null.
        /// </summary>
        public AuthParam(string dummyCompName)
            : this(dummyCompName, string.Empty, -1, WrapMode.Loop, AEScreens.User, false, false, true)
        {
        }
    }

    /**
     *  AEオーセンティックエフェクトを１つ処理する
     *
     *  ※オーセンティックエフェクトの最低１個は見えている時間という考慮
     *    ０個から可変の場合シーケンスによりオーセンティックエフェクトが
     *    複数切り替わる時に0.033秒見えなくてしまう現象が起きる
     *    仮想のオーセンティックエフェクトとして
     * 
     */
    public class AuthController : System.IDisposable
    {
        public const float fps = 30f;
        public const float oneFrame = 1f / fps;

        public readonly string tagMarkerSkip = "__SKIPSTOP";
        public readonly string tagMarkerLoop = "__LOOP";
        public readonly string tagLayerSnap = "__POS";

        //--メインオーセンティックエフェクト用
        string fileAssetsName = string.Empty;
        AEAuthFileSet fileAssets;
        bool fileAssetsPreLoad = false;
        AuthParam authPlayerParam;
        public AEPlayer authPlayer;
        public List<MarkerData> markers = new List<MarkerData>();
        public List<MarkerData> skipMarkers = new List<MarkerData>();

        //--オーセンティックエフェクトパーツ群
        AuthParam[] authPartsParams;
        AEPlayer[] authPartsPlayers;
        string[] authPartsTags;
        bool[] authPartsDispFlags;
        int authPartsBasePriority;
        AEAuthScreenManager screenManager;
        bool connectAuthPartsToMain;
        string[] notConnectAuthParts;
        bool requestAuthPartsOnlyExistLayer;

        /// <summary>
        /// The parent player goes first, and the parts, which may be parented under its transform,
        /// are released after it.
        /// </summary>
        public void Dispose()
        {
            //--先に親である authPlayer を解放
            if (authPlayer != null) {
                authPlayer.Stop();
                AEItemCreator.DestroyAEPlayer(authPlayer);
                authPlayer = null;
            }
            //--子であるAuthPartsを解放
            disposeAuthParts();

            // Only file sets this class loaded itself are disposed; a set passed in through
            // setAuthParams stays owned by the caller.
            if (fileAssets != null && fileAssetsPreLoad == false) fileAssets.Dispose();
            fileAssets = null;
        }

        public void Start()
        {
            // Loads by name only when no file set is held, so a preloaded set is never replaced.
            if (fileAssetsName != string.Empty && fileAssets == null)
                fileAssets = DraveBex.FileManager.LoadFileAssets(fileAssetsName);
            if (authPlayerParam != null) {
                authPlayer = authRequest(authPlayerParam);
                // searchMarker returns early on null, so a main player that failed to create
                // simply leaves the marker lists as they were.
                searchMarker(authPlayer);
            }
            // Runs after the main player exists, so parts can be parented under it when
            // connectAuthPartsToMain is set.
            initAuthParts();
        }

        public void Disp(bool dispFlag)
        {
            if (authPlayer != null) {
                authPlayer.videoActive = dispFlag;
                authPlayer.audioActive = dispFlag;
            }
            if (authPartsPlayers != null) {
                for (int i = 0; i < authPartsPlayers.Length; i++) {
                    bool check = false;
                    // Hiding turns every part off, but showing restores only the parts currently
                    // marked visible, which keeps idle parts hidden.
                    if (dispFlag == true) check = authPartsDispFlags[i];
                    if (authPartsPlayers[i] != null) {
                        authPartsPlayers[i].videoActive = check;
                        authPartsPlayers[i].audioActive = check;
                    }
                }
            }
        }

        /// <summary>
        /// リソースファイル名でパラメータセット
        /// </summary>
        public void setAuthParams(string fileAssetsName, AuthParam authPlayerParam, AuthParam[] authPartsParams, int authPartsBasePriority, AEAuthScreenManager screenManager = null, bool connectAuthPartsToMain = false, string[] notConnectAuthParts = null)
        {
            this.fileAssetsName = fileAssetsName;
            this.fileAssets = null;
            this.fileAssetsPreLoad = false;
            this.authPlayerParam = authPlayerParam;
            this.authPartsParams = authPartsParams;
            this.authPartsBasePriority = authPartsBasePriority;
            this.screenManager = screenManager;
            this.connectAuthPartsToMain = connectAuthPartsToMain;
            this.notConnectAuthParts = notConnectAuthParts;
            this.requestAuthPartsOnlyExistLayer = false;
        }

        /// <summary>
        /// AEファイル指定でパラメータセット
        /// isDestroyMaterial: the players' compositions, with their materials, are released on
        /// Dispose in any case. RequestAuthPartsOnlyExistLayer: a part requested with a tag whose
        /// layer is missing from the main composition is not played.
        /// </summary>
        public void setAuthParams(AEAuthFileSet fileAssets, AuthParam authPlayerParam, AuthParam[] authPartsParams, int basePriority, AEAuthScreenManager screenManager = null, bool connectAuthPartsToMain = false, string[] NotConnectAuthParts = null, bool isDestroyMaterial = false, bool RequestAuthPartsOnlyExistLayer = false)
        {
            // The string overload clears fileAssets and the preload flag, so both must be set
            // again after the call, not before it.
            this.setAuthParams(string.Empty, authPlayerParam, authPartsParams, basePriority, screenManager, connectAuthPartsToMain, NotConnectAuthParts);
            this.fileAssets = fileAssets;
            this.fileAssetsPreLoad = true;
            this.requestAuthPartsOnlyExistLayer = RequestAuthPartsOnlyExistLayer;
        }

        void onAuthPlayEnd(object sender)
        {
            var player = sender as AEPlayer;
            if (player == null) return;
            player.PlayEnd -= new AEU.EventHandler(onAuthPlayEnd);
            AEItemCreator.DestroyAEPlayer(player);
        }

        public void searchMarker(DraveBex.AEPlayer player)
        {
            if (player == null) return;
            AE.IComposition comp = player.composition;
            if (comp.markers == null) return;
            // Only markers is cleared, so skipMarkers accumulates duplicates if this runs twice on
            // the same controller.
            markers.Clear();
            foreach (AE.Marker marker in comp.markers) {
                MarkerData data = new MarkerData();
                data.name = marker.comment;
                data.time = marker.time;
                markers.Add(data);
                // A marker counts as a skip point when its comment ends in __SKIPSTOP, for example
                // "intro__SKIPSTOP".
                if (marker.comment.EndsWith(tagMarkerSkip) == true) skipMarkers.Add(data);
            }
        }

        #region auth & parts request

        /// <summary>
        ///  authオーソライズ
        /// </summary>
        public AEPlayer authRequest(AuthParam authParam)
        {
            if (authParam == null) return null;
            AEPlayer player;
            AEAuthScreenManager am = screenManager;
            // An explicit screen manager wins, and otherwise the one for the param's screen is
            // used.
            if (am == null) am = Impl.GetAEManager(authParam.screen);
            // A named effect is created by name; with no name the loaded file set is used, and
            // with neither the result is null.
            if (authParam.authName != string.Empty)
                player = AEItemCreator.CreateAEPlayar(authParam.authCompName, authParam.authName, am);
            else if (fileAssets != null)
                player = AEItemCreator.CreateAEPlayar(authParam.authCompName, fileAssets, am);
            else
                return null;
            player.priority = authParam.priority;
            player.wrapMode = authParam.wrapMode;
            player.Play();
            // The player is started and then paused, so a paused request still sits at its start
            // in the playing state machinery.
            if (authParam.pause == true) player.Pause();
            return player;
        }

        /// <summary>
        ///  AuthPartの指定Compのスナップポイントにスナップする
        /// </summary>
        public void snapToAELayer(AEPlayer player, string snapLayerName)
        {
            snapToAELayer(player, this.authPlayer, snapLayerName);
        }

        /// <summary>
        ///  Player指定でスナップポイントにスナップする
        /// </summary>
        public void snapToAELayer(AEPlayer player, AEPlayer snapPlayer, string snapLayerName)
        {
            if (snapPlayer == null) return;
            if (player == null) return;
            AEFunctions.SnapToAELayer(snapPlayer, snapLayerName, player.gameObject.transform);
        }

        /// <summary>
        ///  指定コンポジションのスナップポイントにスナップする
        /// </summary>
        public void snapToAELayer2(AEPlayer player, string snapLayerName, bool permanent = false, AEPlayer snapPlayer = null, LayoutPivot? pivot = null)
        {
            // A null snapPlayer falls back to the main player, which must exist unless one is
            // given.
            if (snapPlayer == null) snapPlayer = authPlayer;
            if (pivot != null) AEFunctions.SetAnchorPoint(player, pivot.Value);
            if (permanent == false) {
                //--フレーム毎のスナップ
                AEFunctions.SnapToAELayer(snapPlayer, snapLayerName, player);
            }
            else {
                //--1度のみでパーマネントなスナップ（pause用）
                AE.ILayer layer = AEFunctions.FindLayerByPath(snapPlayer.composition, snapLayerName);
                // The permanent snap places the player once, which suits a paused player whose
                // target layer does not move.
                AEFunctions.SnapToAELayerPermanent(snapPlayer, layer, player, true, true);
            }
        }
        #endregion

        #region setNumber & findVisible

        /// <summary>
        ///  数値を指定したプリレイヤーの背面に表示する ( 0 -- 9)
        /// </summary>
        /// "NUM0001", "NUM0010"
        public void setNumber(AE.ILayer layerStart, string nameCnt, int num, int maxKeta)
        {
            setNumber(layerStart, nameCnt, num, maxKeta, 0);
        }

        /// <summary>
        ///  数値を指定したプリレイヤーの背面に表示する (-9 -- 9)
        ///  plusMinus 0:通常 -1:マイナス記号 1:プラス記号
        /// </summary>
        public void setNumber(AE.ILayer layerStart, string nameCnt, int num, int maxKeta, int plusMinus)
        {
            AE.IComposition comp = layerStart.sourceItem as AE.IComposition;
            if (comp == null) return;
            setNumber(comp, nameCnt, num, maxKeta, plusMinus);
        }

        /// <summary>
        /// 数値を指定したプリレイヤーの背面に表示する
        /// </summary>
        public void setNumber(AE.IComposition startComp, string nameCnt, int num, int maxKeta, int plusMinus)
        {
            if (startComp == null)
                return;

            string PRE_NAME = "NUM";

            string strNum = num.ToString();
            // Only non-negative values get the sign prefixed; a negative num already carries "-"
            // from ToString.
            if (plusMinus == -1) {
                if (num >= 0) {
                    strNum = "-" + strNum;
                }
            }
            else if (plusMinus == 1) {
                if (num >= 0) {
                    strNum = "+" + strNum;
                }
            }

            if (nameCnt != string.Empty) PRE_NAME = nameCnt + "/" + PRE_NAME;
            // Digits are taken from the right, so i=0 is the ones place. For example, +42 with
            // maxKeta 4 gives "2", "4", "PLUS" and then an empty name for the fourth slot.
            for (int i = 0; i < maxKeta; i++) {
                string keta = string.Empty;
                int index = strNum.Length - i - 1;
                if (index >= 0) {
                    keta = strNum[index].ToString();
                    if (keta == "+") {
                        keta = "PLUS";
                    }
                    else if (keta == "-") {
                        keta = "MINUS";
                    }
                }
                // Padding the prefix with i+1 zeros gives "NUM0" for i=0 and "NUM00" for i=1, with
                // any nameCnt path kept in front.
                string path = PRE_NAME.PadRight(PRE_NAME.Length + i + 1, '0');
                AE.ILayer layer = AEFunctions.FindLayerByPath(startComp, path);
                if (layer == null) {
                    continue;
                }
                // The digit slot is always made visible, even when keta is empty because the
                // number is shorter than maxKeta.
                this.setVisibleLayer(layer, true);
                AE.IComposition comp = layer.sourceItem as AE.IComposition;
                if (comp == null) {
                    continue;
                }
                AEFunctions.SetVisibleLayer(comp, keta, true);
            }
        }

        /// <summary>
        ///  指定のプレイヤーのコンポジションの指定のレイヤーに鍵括弧を付けて探し指定名を表示にする
        /// </summary>
        public void findLayerAndSet(AEPlayer player, string layerPath, string visibleLayer)
        {
            AE.ILayer layer = AEFunctions.FindLayerByPath(player.composition, layerPath);
            if (layer == null) {
                return;
            }

            AE.IComposition comp = layer.sourceItem as AE.IComposition;
            if (comp == null) {
                return;
            }
            AEFunctions.SetVisibleLayer(comp, visibleLayer, true);
        }
        #endregion

        public void setVisibleLayer(AE.ILayer layer, bool visible)
        {
            if (layer == null) return;
            layer.videoActive = visible;
            layer.audioActive = visible;
        }

        public void castAndSetVisibleLayer(AE.ILayer layer, string name)
        {
            AE.IComposition comp = layer.sourceItem as AE.IComposition;
            if (comp == null) return;
            AEFunctions.SetVisibleLayer(comp, name, true);
        }

        public float getMarkerTime(string markerName)
        {
            float markerTime = -1f;
            foreach (MarkerData data in markers) {
                // When names repeat, the last match wins, because the loop does not break.
                if (data.name == markerName) {
                    markerTime = data.time;
                }
            }
            // The reserved names override any real marker of the same name, and __END__ needs
            // authPlayer to be non-null.
            if (markerName == "__START__") markerTime = 0f;
            if (markerName == "__END__") markerTime = authPlayer.endTime;
            // -1 means no marker was found.
            return markerTime;
        }

        #region AE_Auth_Parts

        /// <summary>
        /// パーツ制御群を初期化する
        /// </summary>
        void initAuthParts()
        {
            if (this.authPartsParams == null) return;

            //--多重初期化されないように確認
            if (this.authPartsPlayers != null) return;

            //--全パーツ分のオーセンティックエフェクトを
            this.authPartsPlayers = new AEPlayer[this.authPartsParams.Length];
            this.authPartsTags = new string[this.authPartsParams.Length];
            this.authPartsDispFlags = new bool[this.authPartsParams.Length];
            for (int i = 0; i < this.authPartsParams.Length; i++) {
                this.authPartsPlayers[i] = null;
                this.authPartsTags[i] = string.Empty;
                this.authPartsDispFlags[i] = false;

                //--プライオリティは設定されていなければ指定のbaseから順送りで設定
                if (this.authPartsParams[i].priority < 0) {
                    // Unset priorities count down by index: with base 10 and 3 parts, index 0 gets
                    // 12, index 1 gets 11 and index 2 gets 10.
                    int thisPriority = this.authPartsBasePriority + this.authPartsParams.Length - i - 1;
                    this.authPartsParams[i].priority = thisPriority;
                }

                if (this.authPartsParams[i].dummy == false) {
                    this.authPartsPlayers[i] = this.authRequest(this.authPartsParams[i]);
                    // Each part is created up front, paused and hidden, and requestAuthParts later
                    // shows and plays it. authRequest returning null would throw here.
                    this.authPartsPlayers[i].Pause();
                    this.authPartsPlayers[i].videoActive = false;
                    this.authPartsPlayers[i].audioActive = false;
                    if (this.connectAuthPartsToMain == true && this.authPlayer != null && isNotConnectAuthParts(this.authPartsParams[i].authCompName) == false) {
                        this.authPartsPlayers[i].transform.parent = this.authPlayer.transform;
                    }
                }
            }
        }

        bool isNotConnectAuthParts(string compName)
        {
            if (this.notConnectAuthParts == null) return false;
            foreach (string name in this.notConnectAuthParts) {
                if (name == compName) return true;
            }
            return false;
        }

        void disposeAuthParts()
        {
            if (this.authPartsPlayers == null) return;
            for (int i = 0; i < this.authPartsParams.Length; i++) {
                if (this.authPartsPlayers[i] == null) continue;
                this.authPartsPlayers[i].Stop();
                AEItemCreator.DestroyAEPlayer(this.authPartsPlayers[i]);
                this.authPartsPlayers[i] = null;
                this.authPartsTags[i] = string.Empty;
                this.authPartsDispFlags[i] = false;
            }
            // authPartsDispFlags is not nulled, but initAuthParts reallocates it anyway.
            this.authPartsPlayers = null;
            this.authPartsTags = null;
        }

        /// <summary>
        /// authPartsを取得し再生する
        /// </summary>
        public AEPlayer requestAuthParts(string authCompName, string tag = "", SnapMode snapMode = SnapMode.None)
        {
            if (this.authPartsPlayers == null) return null;
            if (this.requestAuthPartsOnlyExistLayer && tag != string.Empty && this.authPlayer != null
                && AEFunctions.FindLayerByPath(this.authPlayer.composition, tag) == null) return null;
            for (int i = 0; i < this.authPartsParams.Length; i++) {
                if (this.authPartsParams[i].authCompName != authCompName || this.authPartsPlayers[i] == null) continue;
                // With an empty tag the first slot with a matching comp is taken, even if it is in
                // use; with a tag, only a free slot (one with an empty tag) is taken.
                if (tag == string.Empty || (tag != string.Empty && this.authPartsTags[i] == string.Empty)) {
                    AuthParam param = this.authPartsParams[i];
                    this.authPartsPlayers[i].videoActive = true;
                    this.authPartsPlayers[i].audioActive = true;
                    this.authPartsPlayers[i].Play();
                    this.authPartsDispFlags[i] = true;
                    this.authPartsPlayers[i].priority = param.priority;
                    this.authPartsPlayers[i].wrapMode = param.wrapMode;
                    this.authPartsTags[i] = tag;
                    if (param.snap == true || snapMode != SnapMode.None) {
                        // Snapping needs a tag, because the tag doubles as the layer name to snap
                        // to.
                        if (tag != string.Empty) {
                            if (snapMode == SnapMode.SnapPermanent)
                                snapToAELayer2(this.authPartsPlayers[i], tag, true);
                            else
                                snapToAELayer(this.authPartsPlayers[i], tag);
                        }
                    }
                    if (this.connectAuthPartsToMain == true && this.authPlayer != null && isNotConnectAuthParts(this.authPartsParams[i].authCompName) == false) {
                        this.authPartsPlayers[i].transform.parent = this.authPlayer.transform;
                    }
                    if (param.pause == true) this.authPartsPlayers[i].Pause();
                    return this.authPartsPlayers[i];
                }
            }
            return null;
        }

        /// <summary>
        /// authPartsを停止させる
        /// </summary>
        public void destroyAuthParts(string authCompName, string tag = "")
        {
            if (this.authPartsPlayers == null) return;
            for (int i = 0; i < this.authPartsParams.Length; i++) {
                // Only the first slot whose comp and tag both match is reset; the player is kept
                // and rewound for reuse rather than destroyed.
                if (this.authPartsParams[i].authCompName == authCompName && this.authPartsTags[i] == tag && this.authPartsPlayers[i] != null) {
                    this.authPartsPlayers[i].Pause();
                    this.authPartsPlayers[i].videoActive = false;
                    this.authPartsPlayers[i].audioActive = false;
                    this.authPartsPlayers[i].Seek(0);
                    this.authPartsTags[i] = string.Empty;
                    this.authPartsDispFlags[i] = false;
                    break;
                }
            }
        }

        public AEPlayer getAuthPartsPlayer(string authCompName, string tag = "")
        {
            if (this.authPartsPlayers == null) return null;
            for (int i = 0; i < this.authPartsParams.Length; i++) {
                if (this.authPartsParams[i].authCompName == authCompName && this.authPartsTags[i] == tag) {
                    // A matching slot that is not visible returns null, which makes
                    // requestOrGetAuthParts request a fresh play.
                    if (this.authPartsDispFlags[i] == false) {
                        return null;
                    }
                    return this.authPartsPlayers[i];
                }
            }
            return null;
        }

        public AEPlayer requestOrGetAuthParts(string authCompName, string tag = "", SnapMode snapMode = SnapMode.None)
        {
            AEPlayer player = getAuthPartsPlayer(authCompName, tag);
            if (player == null) {
                player = requestAuthParts(authCompName, tag, snapMode);
            }
            return player;
        }

        public int getAuthPartsPriority(string authCompName, string tag = "")
        {
            if (this.authPartsPlayers == null) return 0;
            for (int i = 0; i < this.authPartsParams.Length; i++) {
                if (this.authPartsParams[i].authCompName == authCompName && this.authPartsTags[i] == tag) {
                    // This is the index-derived default priority, not the one stored in the param,
                    // so it differs when the priority was set explicitly.
                    return this.authPartsBasePriority + this.authPartsParams.Length - i - 1;
                }
            }
            return 0;
        }

        #endregion
    }

    public class MarkerData
    {
        public string name = string.Empty;
        public float time = -1f;
    }
}
