/*
 * Drives the 3D mahjong table presentation from one MonoBehaviour whose state is nearly all
 * static, so game logic calls static methods without holding an instance. Awake loads the display
 * config and creates the table control. Start builds the cameras, background capture, hand light,
 * PaiControl, voice info and deal demo, and only then sets the initialized flag; OnDestroy tears
 * these down again. Most request methods fetch the PaiControl, return false or nothing when it is
 * missing, forward the request, and add 2D console, sound, telop and commentary calls around it.
 * Per-kyoku counters and flags are reset in onInitKyoku and read later by end-of-kyoku steps such
 * as reqPaiLockEffect, while Update and LateUpdate pump the helpers and PaiControl callbacks every
 * frame.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using DraveBex;
using BribeVex;
using Game;
using Game.Console;
using Game.Player;
using Commentary;
using NORLATEC;
using MJM;
using MJM.Device;
using MJM.SystemUI;
using MJM.AgariEffectItem;
using ObjDisp;
using Sound;
using UnityEngine;

/// <summary>
/// 3D対局の表示をコントロールする為のクラス。
/// 【この機能群が扱う領域】
/// ・状態のセットと参照
/// ・3D表示用のオブジェクトのロード
/// ・Display Objectの管理と制御
/// ・サウンド、演出、エフェクト、音声、カットインを含むイベント
/// ・カメラワーク
/// </summary>
public class DispManager : MonoBehaviour {
    /// <summary>
    /// Set in the inspector and passed to DispConfig.setStartupMode in Awake; isEmptySeat later
    /// reads the mode back and treats every seat as occupied in TEST_MODE.
    /// </summary>
    public DispConfig.StartupMode in_startup_mode; // インスペクタから起動モードを指定する

    /// <summary>
    /// These work objects are static, so a second DispManager's Start would replace them for every
    /// caller and its OnDestroy would clear them for every caller as well.
    /// </summary>
    private static ObjDisp.PaiControl m_pai_control_work = null;
    private static ObjDisp.TakuControl m_taku_control_work = null;
    private static MotionSound m_motion_sound_work = null;
    private static Sound.CharaVoiceInfo m_chara_voice_info = null;
    /// <summary>
    /// Instance of the DispConfig prefab, parented under this object in Awake and removed with
    /// DestroyImmediate in OnDestroy.
    /// </summary>
    private static GameObject m_disp_config = null;
    private static GameObject m_hand_light = null;
    /// <summary>
    /// Both cameras are built in Start from the same camera prefab instance; the backup one is only
    /// read by getOriginalMainCamera.
    /// </summary>
    private static ObjDisp.GameCamera m_default_camera = null;
    private static ObjDisp.GameCamera m_backup_camera = null;
    /// <summary>
    /// Created and set up in Start, ticked from Update, and cancelled when a kyoku starts or a win
    /// or draw presentation begins.
    /// </summary>
    private static ObjDisp.BgCaptureManager m_bg_capture_manager = null;
    /// <summary>
    /// Created in Start; a null value makes reqStartHaipaiDemo do nothing and isHaipaiDemoFinished
    /// report true.
    /// </summary>
    private static ObjDisp.HaipaiDemo m_haipai_demo = null;
    /// <summary>
    /// Created by startAutoAgariEvent, updated from Update, and set back to null there as soon as
    /// it stops reporting busy.
    /// </summary>
    private static ObjDisp.AutoAgariEvent m_auto_agari_event = null;


    #region 01_各種定義

    /// <summary>
    /// Last action recorded for seat 0 only, via updateLastAction. reqTsumo reads it to turn a draw
    /// after a kan into RINSHAN_TSUMO, and reqDahai reads it to clear the tsumokiri flag after PON
    /// or CHI.
    /// </summary>
    public enum DispAction {
        NONE,
        TSUMO,
        RINSHAN_TSUMO,
        DAHAI,
        PON,
        CHI,
        MINKAN,
        ANKAN,
        KAKAN,
        TSUMOAGARI,
        RON,
        RYUKYOKU,
    };

    /// <summary>
    /// Resource paths are built by joining the shared prefix with a relative path; for example,
    /// Awake joins prefab_path and prefab_disp_config into "ObjDispPrefabs/Config/DispConfig" for
    /// Resources.Load.
    /// </summary>
    public static string find_name                  = "DispManager";
    public static string prefab_path                = "ObjDispPrefabs/";
    public static string prefab_disp_config         = "Config/DispConfig";
    public static string prefab_camera_root         = "Camera/DefaultCamera";
    public static string prefab_hand_light          = "Light/HandLight";
    public static string instance_name_layout       = "(pr)Layout";
    public static string instance_name_cutin_layout = "(pr)CutinLayout";
    public static string prefab_layout_seat_prefix  = "Layout/Seat";
    public static string prefab_layout_tehai        = "Tehai";
    public static string prefab_layout_sutehai      = "Sutehai";
    public static string prefab_layout_nakihai      = "Nakihai";

    /// <summary>
    /// Holds the tile drawn by seat 0 between reqTsumo and the motion callback, which may run after
    /// the draw motion rather than right away, so the callback reads it from here instead of from a
    /// parameter.
    /// </summary>
    private static MJM.PaiData m_jicha_tsumohai = new MJM.PaiData();

    #endregion

    #region 02_状態のセット（get/setのラッパ）

    /// <summary>
    /// Becomes true only at the end of Start, after every work object exists, and false again in
    /// OnDestroy.
    /// </summary>
    private static bool m_is_initialized = false;

    /// <summary>
    /// Set-list id chosen when a kyoku starts and reused for the reach BGM; it is forced to 0
    /// offline or in GSE replay.
    /// </summary>
    private static uint m_bgm_setlist_id = 0;

    /// <summary>
    /// Both arrays are indexed by seat. setRefPlayers fills them, and an id of -1 marks a seat with
    /// no player, which getRefPlayerBySeat and the end-of-kyoku lookups skip.
    /// </summary>
    private static Game.Player.PlayerBase[] m_ref_player = new Game.Player.PlayerBase[4];
    private static int[]                   m_ref_player_id = new int[4];

    /// <summary>
    /// SPの終局データ
    /// </summary>
    private static BribeVex.SpAPI.FinKyokuPlData[] m_fin_kyoku_pl_data = new BribeVex.SpAPI.FinKyokuPlData[4];
    /// <summary>
    /// True once updateFinKyokuPlDatas has copied end-of-kyoku data, and false again after
    /// clearFinKyokuPlDatas, which runs at kyoku start and game end.
    /// </summary>
    private static bool m_is_fin_kyoku_pl_data_received = false;

    /// <summary>
    /// Filled from each player's kuuseki flag in setRefPlayers; callers should use isEmptySeat,
    /// which overrides this value in test mode and four-player rules.
    /// </summary>
    private static bool[] m_is_empty_seat = new bool[4];                   // A席〜D席に対局者が座っているかどうかの定義
    /// <summary>
    /// Indexed by the integer value of a Kaze; -1 when no seated, non-empty player holds that wind.
    /// </summary>
    private static int[] m_kaze_seat = new int[4];                         // 東南西北に対応した席の座席値

    /// <summary>
    /// 常時光牌判定対象牌リスト
    /// </summary>
    private static List<MJM.PaiNum>   m_passive_lit_dora_list = new List<MJM.PaiNum>();

    /// <summary>
    /// Number of successful reach declarations in the current kyoku. It selects one of four reach
    /// SEs (index 0 to 3), and only the first one switches to the reach BGM.
    /// </summary>
    static int m_nb_reach_requested = 0;
    /// <summary>
    /// Incremented for each successful MINKAN, KAKAN or ANKAN request and exposed through
    /// NumOfKanInKyoku.
    /// </summary>
    static int m_nb_kan_in_kyoku = 0;
    /// <summary>
    /// Set when any win or draw presentation is requested, so the end-of-kyoku nagashi check in
    /// Update runs at most once and never after one of those.
    /// </summary>
    static bool m_is_nagashi_check_end = false;
    /// <summary>
    /// Set by setTochuRyukyoku; while true, reqPaiLockEffect returns false at once and
    /// onInitAgariResult leaves the win shadow light where it is.
    /// </summary>
    static bool m_is_tochu_ryukyoku = false;
    /// <summary>
    /// Set by finishSetTehaiArrayOnKyokuEnd; Update waits for it, unless in URL replay, before
    /// showing nagashi telops.
    /// </summary>
    static bool m_is_tehai_overwrited_on_kyoku_end = false;
    /// <summary>
    /// One-shot guard: the first reqPaiLockEffect call in a kyoku sets it, and later calls return
    /// false until onInitKyoku clears it.
    /// </summary>
    static bool m_is_pai_lock_requested = false;
    /// <summary>
    /// True while the remaining wall count reported to updateRestYamahai is 0; reqPaiLockEffect
    /// then always adds agari_list2 to the lock targets.
    /// </summary>
    static bool m_is_haitei_time = false;

    /// <summary>
    /// Passed as the distance argument to both the 2D and the 3D ron flash.
    /// </summary>
    const float RON_SILENE_DISTANCE = -1.75f;

    /// <summary>
    /// Dora stored by reserveOpenDora and shown by the next reqOpenDora, so a kan dora can be
    /// revealed later in a cutin callback.
    /// </summary>
    static MJM.PaiData m_reserve_dora;

    /// <summary>
    /// Tile whose same-tile mark is kept up while safe display mode is on. reqAssistMark_SamePai
    /// sets it, reqDahai reapplies it after every discard, and endSafeModeDisp clears it.
    /// </summary>
    static MJM.PaiNum safeMarkPaiNum = PaiNum.PN_NULL;

    /// <summary>
    /// Flag with set, clear and check accessors at the end of the class.
    /// </summary>
    static bool m_isRequestOnce = false;

    /// <summary>
    /// updateDaiuchFlag compares IsCpuDaiuchi with IsCpuDaiuchiOld once per frame to detect a
    /// change. On any change it sets ReqCpuDaiuchi to true, which nothing in this class sets back
    /// to false.
    /// </summary>
    public static bool IsCpuDaiuchi    = false;
    public static bool IsCpuDaiuchiOld = false;
    public static bool ReqCpuDaiuchi   = false;

    /// <summary>
    /// At most one start dialog and one finish dialog exist at a time; each is disposed and nulled
    /// when a button is pushed or when CancelDaiuchFinishDialog runs.
    /// </summary>
    private static MJM.SystemUI.MessageDialog daiuchiStartDialog  = null;
    private static MJM.SystemUI.MessageDialog daiuchiFinishDialog = null;
    private static Game.Console.WarnWindow    daiuchiCancelWin    = null;
    /// <summary>
    /// Duration handed to the DAISOU_CANCEL warn window; SetDaiuchCancelTimer changes it for the
    /// next window.
    /// </summary>
    private static float daiuchiCancelTimer = 1.0f;
    /// <summary>
    /// Body text for the start dialog; the full-width spaces pad its lines.
    /// </summary>
    private static string daiuchi_mes = "ＣＰＵ代走\n\nCPUに代走させる事が出来ます。\u3000\u3000\u3000\u3000\u3000\u3000 \n「代走解除ボタン」を押すとゲームに戻ります。\n\n※アプリが非アクティブ・通信不良の場合、\u3000\u3000\n\u3000ツモ切りとなります。\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\n";

    #endregion

    #region 03_状態の参照（get関数）

    public static bool isInitialized() {
        return m_is_initialized;
    }

    /// <summary>
    /// Game-level setup run before the first kyoku: picks the hand recovery type, loads the common
    /// BGM and the three SE banks, and darkens the screen until onKyokuStartDoraAuthInit erases the
    /// black plane.
    /// </summary>
    public static void onInitGame() {
        // Multiplayer overwrites recovered hands at the right end; every other mode uses
        // NO_RECOVERY.
        if(MJM.GameModeUtil.IsMultiPlay()) {     // マルチプレイ
            DispConfig.overwriteRecoveryType(DispConfig.TehaiRecoveryType.OVERWRITE_RIGHTEND);
        } else {
            DispConfig.overwriteRecoveryType(DispConfig.TehaiRecoveryType.NO_RECOVERY);
        }

        // リプレイGSEもしくはリカバリモードの起動時は、メニューBGMを止める
        if(BribeVex.SpAPI.IsReplayGSE() || BribeVex.SpAPI.IsRecoveryMode()) {
            Sound.SoundUtil.disposeMenuBGM();
        }

        // 対局共通BGMのロード
        SoundManager.loadSceneBGM(Sound.SoundDefines.GAME_COMMON_BGM_PATH);

        // Each flag makes sure its default track is added at most once. For example, if slot 2 is
        // the first slot invalid for BGM_DEFAULT, the default BGM is added at index 2 and later
        // invalid slots add nothing more. The loop stops early once both tracks are added, and
        // when all 8 slots are valid for both kinds nothing is added.
        bool isNormalSetOK = false;
        bool isReachSetOK = false;

        // セットリストに無効なBGMがあれば、デフォルトのBGMを追加しておく
        for (uint index = 0; index < 8; index++)
        {
            // フラグを見ることでSoundManager.addSceneBGMの二度呼びを防ぐ。
            if (!SoundManager.checkSetListBgmValid(index, Sound.BgmKind.BGM_DEFAULT) && !isNormalSetOK)
            {
                SoundManager.addSceneBGM(Sound.SoundDefines.DEFAULT_GAME_BGM_PATH + "/" + Sound.SoundDefines.DEFAULT_GAME_BGM);
                isNormalSetOK = true;
            }

            if (!SoundManager.checkSetListBgmValid(index, Sound.BgmKind.REACH_DEFAULT) && !isReachSetOK)
            {
                SoundManager.addSceneBGM(Sound.SoundDefines.DEFAULT_GAME_BGM_PATH + "/" + Sound.SoundDefines.DEFAULT_REACH_BGM);
                isReachSetOK = true;
            }

            if (isNormalSetOK && isReachSetOK)
            {
                break;
            }
        }

        // All three SE banks must be loaded here, because reach, ron-marker and draw sounds are
        // requested through requestSceneSE later.
        SoundManager.loadSceneSE(SoundDefines.GAME_SE_PATH);                    // 対局シーン 効果音データロード
        SoundManager.loadSceneSE(SoundDefines.GAME_VOICE_PATH);                 // 対局シーン 効果音データロード（キャラクターボイス）
        SoundManager.loadSceneSE(SoundDefines.GAME_RESULT_VOICE_PATH);          // 対局シーン 効果音データロード（結果表示シーン用ボイス）

        // 対局開始演出の為、画面を暗くしておく
        ObjDisp.ObjDispUtil.reqFullScreenBlackPlane(new Color(0.0f, 0.0f, 0.0f, 0.5f));
    }


    /// <summary>
    /// Restores the same half-transparent black plane onInitGame puts up, so a restarted replay
    /// starts darkened again.
    /// </summary>
    public static void OnRestartReplay()
    {
        ObjDisp.ObjDispUtil.reqFullScreenBlackPlane(new Color(0.0f, 0.0f, 0.0f, 0.5f));
    }


    /// <summary>
    /// 退室時に、使用テクスチャを解放しておきます。
    /// </summary>
    public static void LeaveGameSceneAfterDisp()
    {
        // Releases the table texture that loadEventRaxaData loads; OnResultEnd does the same after
        // the result screen.
        ObjDisp.TakuControl.ReleaseRaxaTexture();
    }


    /// <summary>
    /// While recovery runs, the daiuchi start dialog is disposed, the daiuchi display is disabled,
    /// and any god-hand camera sequence is ended.
    /// </summary>
    public static void OnRecoveryStart() {
        SealDaiuchDialog();
        //主観カメラのオフ
        if(isCameraForGodHand()) {
            finishCameraForGodHand();
        }
    }


    /// <summary>
    /// Re-enables the daiuchi display only when CPU daiuchi is not already active, and ends the
    /// god-hand camera again in case one started during recovery.
    /// </summary>
    public static void OnRecoveryEnd() {
        FreeDaiuchDialog();
        //主観カメラのオフ
        if(isCameraForGodHand()) {
            finishCameraForGodHand();
        }
    }


    /// <summary>
    /// Resets all per-kyoku state before dealing. If the PaiControl is missing, it returns before
    /// any counter or flag is reset.
    /// </summary>
    public static void onInitKyoku() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        // Clears every per-kyoku counter and flag read later by reach sounds, the nagashi check,
        // the pai lock effect and the haitei handling.
        m_nb_reach_requested     = 0;
        m_nb_kan_in_kyoku        = 0;
        m_is_nagashi_check_end   = false;
        m_is_tochu_ryukyoku      = false;
        m_is_pai_lock_requested  = false;
        m_is_tehai_overwrited_on_kyoku_end = false;
        m_is_haitei_time         = false;

        // A capture left over from the previous kyoku is cancelled before the table is reset.
        if(m_bg_capture_manager != null) {
            m_bg_capture_manager.cancel();
        }
        
        pct.resetBa();
        // Clears the DEFAULT_SPACE position offsets of the hand and meld roots for all four seats.
        for(int seat=0; seat<4; seat++) {
            /* 手牌オフセッターの位置をクリア */
            clearTehaiOffsetter(seat);
            clearNakihaiOffsetter(seat);
        }

        eraseTakuWaremePlate();

        // Puts the shadow light back on its configured position and leaves win shadow mode.
        resetPaikageParams();

        if(m_haipai_demo != null) {
            m_haipai_demo.initForKyokuStart();
        }

        // Clears last kyoku's agari lists so reqPaiLockEffect cannot light tiles from them.
        clearFinKyokuPlDatas();
        GameConsole.onInitKyoku();

        // With the last action at NONE, the first reqTsumo of the kyoku records TSUMO rather than
        // RINSHAN_TSUMO.
        resetLastAction();
        IsMyDahaiForReachRequest = false;

        // Emptied here and refilled by onKyokuStartDoraCutinRequested or reqKanDoraDirections.
        clearPassiveDoraLitList();

        writeLog(
            "initKyokuStart",
            0,
            true
        );

    }

    /// <summary>
    /// Called when the kyoku's dora is confirmed: lifts the black plane, chooses the BGM set list,
    /// starts the BGM and shows the wareme plate when the rule uses one. The set-list lookup
    /// receives in_kyoku minus 1, so an in_kyoku of 1 looks up 0.
    /// </summary>
    public static void onKyokuStartDoraAuthInit(NORLATEC.MahjongDefine.Kaze in_kaze, int in_kyoku) {

        // 黒塗りの解除
        ObjDisp.ObjDispUtil.eraseFullScreenBlackPlane();
        
        if(MJM.GameModeUtil.IsOfflineMode() || BribeVex.SpAPI.IsReplayGSE()) {
            m_bgm_setlist_id = 0;
        } else {
            m_bgm_setlist_id = Sound.BgmSetListManager.getKyokuToSetListID(in_kaze, in_kyoku - 1);
        }


        // BGM再生開始
        if(!Sound.BgmItemUtil.RequestItemBgm(m_bgm_setlist_id, BgmKind.BGM_DEFAULT, 0.0f))
        {
            // Fallback used when the set list has no playable item BGM: the default game BGM with
            // its intro-loop size.
            SoundManager.requestSceneBGM_IntroLoop(SoundDefines.DEFAULT_GAME_BGM, SoundManager.SourceCategory.BGM, 0.0f, null, SoundDefines.DEFAULT_GAME_BGM_LOOP_SIZE, true);
        }

        if(MJM.DispUtil.IsRuleWithWareme()) {
            DispManager.setTakuWaremePlate(BribeVex.SpAPI.GetWaremePlayerSeat());
        }
    }


    public static void onKyokuCommandEnd() {
    }


    /// <summary>
    /// Win-result setup: clears markers, widens the background capture to everything from
    /// background to tiles, and turns off the flag that reqTsumo sets. The win shadow light is
    /// reset only when the kyoku did not end in a tochu ryukyoku.
    /// </summary>
    public static void onInitAgariResult() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        // 各種マーカーを全消去
        pct.eraseMarker();

        requestWholeCapture();

        pct.EnableGC = false;
        GameConsole.onInitAgariResult();

        if(!m_is_tochu_ryukyoku) {
            // アガり牌の影の位置を戻す
            recalcLightPosOnAgariEnd();
        }

        writeLog("initForAgariResult", 0, true);
    }

    /// <summary>
    /// 点数移動の開始時に実行
    /// </summary>
    public static void onInitScoreMove() {
        // Turns off the same PaiControl flag as onInitAgariResult, but still notifies the console
        // when the PaiControl is missing.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct != null) {
            pct.EnableGC = false;
        }
        GameConsole.onInitScoreMove();
    }

    /// <summary>
    /// ゲーム終了時に実行
    /// </summary>
    public static void onGameEnd() {
        // The daiuchi dialogs are cancelled first, so they close even when the PaiControl is gone
        // and the rest of the cleanup is skipped.
        CancelDaiuchFinishDialog();

        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        clearFinKyokuPlDatas();

        // Forcibly cancels all hand motions before the table is reset, so no motion keeps working
        // on tiles that resetBa clears.
        pct.cancelHandForceAll();
        pct.resetBa();

        GameConsole.endDispTimeGauge();
        GameConsole.onGameEnd();

        writeLog("initForGameEnd", 0, true);
    }

    /// <summary>
    /// リザルト終了時に呼び出されます。
    /// </summary>
    public static void OnResultEnd() {
        // Releases the table texture once the result screen has ended.
        ObjDisp.TakuControl.ReleaseRaxaTexture();
    }

    /// <summary>
    /// アニメーション：配牌
    /// </summary>
    public static void reqStartHaipaiDemo() {
        // Starts the deal animation and narrows the background capture to the name plates only.
        if(m_haipai_demo == null) {
            return;
        }

        m_haipai_demo.reqStart();
        requestBgCapture();
    }

    /// <summary>
    /// Reports true when no demo exists, so callers waiting on the deal do not wait forever.
    /// </summary>
    public static bool isHaipaiDemoFinished() {
        if(m_haipai_demo == null) {
            return true;
        }
        return m_haipai_demo.isFinished();
    }

    /// <summary>
    /// 手牌構成を直接上書き。
    /// </summary>
    public static void setTehaiArrayDirect(int in_seat, MJM.PaiData[] in_pd_array) {
        // Replaces the displayed hand of a seat at once, with no motion: clears it, adds each tile
        // with Posture.MAX, then recalculates tile positions. Null or empty input leaves the
        // displayed hand untouched.
        if(in_pd_array == null || in_pd_array.Length == 0) {
            return;
        }

        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        // 手牌配列の初期化
        pct.clearTehai(in_seat, false);

        // 手牌情報の補充
        if(in_pd_array != null) {
            foreach(MJM.PaiData pd in in_pd_array) {
                pct.addTehaiDirect(in_seat, pd, ObjDisp.Posture.MAX, false);
            }
        }
        
        // 牌の移動
        pct.recalcTranslationDEBUG(in_seat, false);
    }

    /// <summary>
    /// Marks that the end-of-kyoku hand overwrite is done; Update then releases the pending nagashi
    /// check.
    /// </summary>
    public static void finishSetTehaiArrayOnKyokuEnd() {
        m_is_tehai_overwrited_on_kyoku_end = true;
    }


    public static void setTochuRyukyoku() {
        m_is_tochu_ryukyoku = true;
    }

    /// <summary>
    /// 手牌の配列を受け取ってそれを反映。
    /// </summary>
    public static void updateTehaiArray(int in_seat, MJM.PaiData[] in_pd_array) {
        // With the hand effect enabled, the new hand is queued behind the running motion through
        // setBehindTehaiArray; otherwise it is written directly. Null or empty arrays are ignored
        // on both paths.
        if(in_pd_array == null || in_pd_array.Length == 0) {
            return;
        }

        if(DispConfig.checkHandEnable()) {      // 手演出あり
            ObjDisp.PaiControl pct = getPaiControlWork();
            if(pct == null) {
                return;
            }
            pct.setBehindTehaiArray(in_seat, in_pd_array, false);

        } else {                                // 手演出なし
            setTehaiArrayDirect(in_seat, in_pd_array);
        }
    }

    /// <summary>
    /// ツモ前に演出の終了を待つ必要があるか
    /// </summary>
    public static bool checkWaitDispActionsBeforeTsumo(int in_seat)
    {
        // Busy when a NAKI motion is running for the seat, when the cutin hand is busy, or when a
        // console effect is playing; all three checks are evaluated.
        bool is_busy = false;

        // 副露演出が実行中でないか
        if(isHandBusy(in_seat, ObjDisp.MotKind.NAKI)) {
            is_busy = true;
        }

        if(isCutinHandBusy()) {
            is_busy = true;
        }

        // コンソールの演出中でないか
        if(GameConsole.isConsoleEffectBusy()) {
            is_busy = true;
        }

        return is_busy;
    }

    /// <summary>
    /// ツモ演出アクションの要求
    /// </summary>
    public static void reqTsumo(int in_seat, MJM.PaiData in_pd, ObjDisp.TSUMO_LEVEL in_tsumo_level, bool in_is_tsumoagari_enable, MJM.Device.VibrateUtil.Level in_vibrate_level = MJM.Device.VibrateUtil.Level.NONE) {
        // Requests a draw presentation and records the action for seat 0. The effect level is
        // reduced to NORMAL for seats other than 0, when the hand effect is off, or in recovery
        // mode; for example, a STRONG draw for seat 2 plays as NORMAL.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        pct.EnableGC = true;
        eraseReactionEffects();

        // 他家のツモは通常演出のみ
        if(in_seat != 0 && in_tsumo_level != ObjDisp.TSUMO_LEVEL.NORMAL) {
            in_tsumo_level = ObjDisp.TSUMO_LEVEL.NORMAL;
        }
        if(!DispConfig.checkHandEnable()) {
            in_tsumo_level = ObjDisp.TSUMO_LEVEL.NORMAL;
        }

        // ツモ演出の要求
        bool is_tsumo_chupon = false;
        // is_tsumo_chupon stays false throughout this method; it is only passed on to the motion
        // and the callbacks.
        if(BribeVex.SpAPI.IsRecoveryMode()) {
            in_tsumo_level = ObjDisp.TSUMO_LEVEL.NORMAL;
        }

        // Commentary receives the level after any reduction to NORMAL.
        Commentary.Manager.onTsumo((uint)in_seat, in_pd, in_tsumo_level);

        // 手牌バイブレーション
        if(in_vibrate_level != MJM.Device.VibrateUtil.Level.NONE) {
            MJM.Device.VibrateUtil.RequestVibration(in_vibrate_level, 1.0f);
        }

        // For a non-NORMAL level, seat 0's console work runs as a callback after the draw motion.
        // For NORMAL it runs right away, before the motion is requested without a callback, and
        // only for seat 0.
        if(in_tsumo_level != ObjDisp.TSUMO_LEVEL.NORMAL) {
            m_jicha_tsumohai = in_pd;

            if(in_is_tsumoagari_enable) {
                pct.reqTsumo(in_seat, in_pd, in_tsumo_level, is_tsumo_chupon, MotAction_OnJichaTsumo_AgariEnable);
            } else {
                pct.reqTsumo(in_seat, in_pd, in_tsumo_level, is_tsumo_chupon, MotAction_OnJichaTsumo);
            }
        } else {
            if(in_seat == 0) {
                m_jicha_tsumohai = in_pd;

                if(in_is_tsumoagari_enable) {
                    MotAction_OnJichaTsumo_AgariEnable(in_seat, is_tsumo_chupon);
                } else {
                    MotAction_OnJichaTsumo(in_seat, is_tsumo_chupon);
                }
            }
                
            pct.reqTsumo(in_seat, in_pd, in_tsumo_level, is_tsumo_chupon, null);
        }

        // 中央のコンソールのカーソル移動命令
        GameConsole.moveCenterConsoleCursor(in_seat, true);

        // The last action is read for seat 0 whatever the drawing seat, and updateLastAction
        // ignores seats other than 0, so only seat 0 can move to TSUMO or RINSHAN_TSUMO. For
        // example, seat 0 drawing after its own ANKAN records RINSHAN_TSUMO.
        BribeVex.SpAPI.ReplayActionOK(true);
        switch (getLastAction(0))
        {
            case DispAction.MINKAN:
            case DispAction.ANKAN:
            case DispAction.KAKAN:
                updateLastAction(in_seat, DispAction.RINSHAN_TSUMO);
                break;
            default:
                updateLastAction(in_seat, DispAction.TSUMO);
                break;
        }
        
        writeLog("reqTsumo", in_seat, in_pd, true);
    }

    /// <summary>
    /// Console-side handling of seat 0's drawn tile, skipped for the cutin hand. Enables discarding
    /// and adds the drawn tile; the spark or dora flash and the tenpai effects are skipped in
    /// recovery mode.
    /// </summary>
    static void MotAction_OnJichaTsumo_Inner(int in_seat, bool in_is_for_cutin, bool in_is_tsumoagari_enable) {

        if(in_seat == 0 && !in_is_for_cutin) {
            GameConsole.allowConsoleDahai(true);
            GameConsole.addTsumohai(m_jicha_tsumohai);

            if(!BribeVex.SpAPI.IsRecoveryMode()) {
                if(in_is_tsumoagari_enable) {
                    GameConsole.reqAgariTsumoSpark();
                } else {
                    GameConsole.reqTsumoDoraFlash();
                }

                GameConsole.reqTenpaiEffects(true);
            }
            Commentary.Manager.onJichaTsumo(in_is_tsumoagari_enable);
        }
    }
    /// <summary>
    /// The two wrappers fix the agari flag so each one matches the two-argument callback that
    /// PaiControl.reqTsumo takes.
    /// </summary>
    static void MotAction_OnJichaTsumo_AgariEnable(int in_seat, bool in_is_for_cutin) {
        MotAction_OnJichaTsumo_Inner(in_seat, in_is_for_cutin, true);
    }

    static void MotAction_OnJichaTsumo(int in_seat, bool in_is_for_cutin) {
        MotAction_OnJichaTsumo_Inner(in_seat, in_is_for_cutin, false);
    }

    /// <summary>
    /// 自分の手番終了演出
    /// </summary>
    public static void onMyTurnEnd() {
        // Closes seat 0's turn UI: leaves naki selection, blocks discards, clears the action
        // selector, toggles the auto-agari button and ends the BGM mute.
        GameConsole.endNakiSelectMode();
        GameConsole.forbidConsoleDahai();
        GameConsole.clearActionSelector();
        GameConsole.toggleTouchAutoAgariButton(true);

        SoundManager.endMuteSceneBGM();
    }


    /// <summary>
    /// 打牌演出アクションの要求
    /// in_sorted_tehai は打牌した直後の手牌を並び替えたもの
    /// </summary>
    public static void reqDahai(int in_seat, MJM.PaiData in_pd, int in_sute_id, bool in_is_reach, MJM.PaiData[] in_sorted_tehai)
    {
        // Requests a normal discard or a reach discard. Reach telop, voice, SE, BGM and commentary
        // are added only when the PaiControl accepts the request, but the displayed hand is
        // overwritten with in_sorted_tehai in either case.
        bool dahaiRequestSuccess = false;

        if(in_is_reach) {
            dahaiRequestSuccess = reqReach(in_seat, in_pd, in_sute_id);
            if (dahaiRequestSuccess) {
                // リーチ・テロップ
                EventHandler reach_telop_end_action = null;
                if(in_seat == 0) {
                    // For seat 0, the yaku telop for the tenpai wait is shown when the reach telop
                    // ends, instead of right after the discard.
                    reach_telop_end_action = (object obj) => {
                        Game.Player.PlayerBase pl = DispManager.getRefPlayerBySeat(0);
                        if(pl != null) {
                            GameConsole.reqYakuTelop(pl.norlatecCalcShantenAfterDahai.GetPlMachiYakuTypeTenpai(), Game.Console.YakuTelops.YakuViewType.NORMAL);
                        }
                    };
                }
                GameConsole.reqActionTelop(in_seat, Game.Console.ActionTelops.TelopType.REACH, reach_telop_end_action);

                // リーチ音声
                DispManager.reqCharaVoice(in_seat, CharaVoiceInfo.VoiceID.REACH);

                // リーチSE
                if(m_nb_reach_requested < 4) {
                    // Reach SE chosen by how many reaches came earlier in this kyoku: 0 plays the
                    // first sound, 3 plays the fourth, and any later reach plays none.
                    string[] se_names = {
                        SoundDefines.GAME_SE_REACH_01,
                        SoundDefines.GAME_SE_REACH_02,
                        SoundDefines.GAME_SE_REACH_03,
                        SoundDefines.GAME_SE_REACH_04
                    };
                    SoundManager.requestSceneSE(se_names[m_nb_reach_requested], SoundManager.SourceCategory.SE_2D, false, 0f, null);
                }

                // リーチBGM
                if(m_nb_reach_requested == 0) {
                    // Only the first reach of the kyoku switches to the reach BGM, at priority
                    // 1.0, falling back to the default reach track when the set list has no item.
                    float bgm_priority = 1.0f;
                    if(!Sound.BgmItemUtil.RequestItemBgm(m_bgm_setlist_id, Sound.BgmKind.REACH_DEFAULT, bgm_priority))
                    {
                        SoundManager.requestSceneBGM_IntroLoop(SoundDefines.DEFAULT_REACH_BGM, SoundManager.SourceCategory.BGM, bgm_priority, null, SoundDefines.DEFAULT_REACH_BGM_LOOP_SIZE, true);
                    }
                }

                // Counted only after a reach discard the PaiControl accepted.
                m_nb_reach_requested++;
            }
        } else {
            dahaiRequestSuccess = reqSutehai(in_seat, in_pd, in_sute_id);
        }

        // 打牌演出が要求できたか否か
        if(dahaiRequestSuccess) {

            // The previous action is read before it is overwritten with DAHAI, because the
            // tsumokiri decision below depends on it.
            DispManager.DispAction last_action = getLastAction(in_seat);
            updateLastAction(in_seat, DispAction.DAHAI);

            bool isRiichiMomokuraTsumokiri = false;
            // Treated as tsumokiri when the discard position equals the length of the sorted hand
            // after the discard; for example, 13 tiles and in_sute_id 13 gives true. A discard
            // right after PON or CHI always clears it.
            if(in_sute_id == in_sorted_tehai.Length) {
                isRiichiMomokuraTsumokiri = true;
            }

            switch(last_action) {
                case DispAction.PON:
                case DispAction.CHI:
                    isRiichiMomokuraTsumokiri = false;
                    break;
                default:
                    break;
            }

            Commentary.Manager.onDahai((uint)in_seat,in_pd,in_is_reach,isRiichiMomokuraTsumokiri);
            Commentary.Manager.onAfterDahai((uint)in_seat);
        }

        // 手牌の上書き
        updateTehaiArray(in_seat, in_sorted_tehai);

        // For seat 0, the 2D hand controller is reset and redrawn from the sorted hand; in GSE
        // replay or recovery, onMyTurnEnd is also run from here.
        if(in_seat == 0) {
            if(BribeVex.SpAPI.IsReplayGSE() || BribeVex.SpAPI.IsRecoveryMode()) {
                onMyTurnEnd();
            }

            // 手牌コントローラの表示も上書き
            GameConsole.changeTehaiBaseActiveFlag(false);

            GameConsole.clearTenpaiArrow();
            GameConsole.resetTehaiCursor();
            eraseReactionEffects();
            GameConsole.setTehaiArray(in_sorted_tehai);
        }

        // Reapplies the same-tile safe mark after every discard while safe display mode is on,
        // since the tiles on the table have just changed.
        if(GameConsole.IsSafeDispMode() && safeMarkPaiNum != PaiNum.PN_NULL)
        {
            reqAssistMark_SamePai(safeMarkPaiNum);
        }
    }


    /// <summary>
    /// 自分の打牌後、シャンテン数に応じた表示を行う
    /// </summary>
    public static void reqDispActionsOnMyDahaiShanten(NORLATEC.ShantenWork in_shanten_work)
    {
        // Updates seat 0's UI from the shanten count after its discard. Above 0 it disables auto
        // agari and clears yaku telops, warning only when the discard was a reach request; at 0 or
        // below (tenpai or better) it refreshes the waits and enables auto agari.
        if(in_shanten_work == null) {
            return;
        }
        int shanten = in_shanten_work.shanten;

        if(shanten > 0) {
            GameConsole.disableAutoAgariButton();
            GameConsole.setForbidTsumohaiMachiDispFlag(false);

            // ノーテン時の警告
            if(IsMyDahaiForReachRequest) {
                GameConsole.reqWarnWindow(Game.Console.WarnWindow.Type.NOTEN, 1.8f);
            }

            GameConsole.clearYakuTelops();
        } else {
            Game.Player.PlayerBase pl = DispManager.getRefPlayerBySeat(0);
            if(pl != null) {
                GameConsole.updateMachihaiForMachiButton(pl, in_shanten_work);
            }
            GameConsole.enableAutoAgariButton();
            GameConsole.setForbidTsumohaiMachiDispFlag(true);

            // After a reach request the yaku telop is skipped here, because reqDahai's reach telop
            // callback already requests it.
            if(!IsMyDahaiForReachRequest) {
                Game.Player.PlayerBase player1 = DispManager.getRefPlayerBySeat(0);
                if(player1 != null) {
                    GameConsole.reqYakuTelop(player1.norlatecCalcShantenAfterDahai.GetPlMachiYakuTypeTenpai(), Game.Console.YakuTelops.YakuViewType.NORMAL);
                }
            }
        }

        Commentary.Manager.onAfterDahai(0);

        // The reach-request flag applies to one discard only and is cleared after it has been used
        // here.
        IsMyDahaiForReachRequest = false;

        // 現在の牌状態に応じて、MachiDispを作りなおします
        GameConsole.updateConsole_MachiDisp();
    }

    /// <summary>
    /// テンパイ時、待ち牌のフリテン表示を更新する
    /// </summary>
    public static void reqUpdateMachihaiDisp(NORLATEC.ShantenWork in_shanten_work)
    {
        // Only tenpai or better (shanten 0 or less) refreshes the furiten marks on the waiting
        // tiles; otherwise nothing changes.
        if(in_shanten_work == null) {
            return;
        }
        int shanten = in_shanten_work.shanten;

        if(shanten <= 0) {
            Game.Player.PlayerBase pl = DispManager.getRefPlayerBySeat(0);
            if(pl != null) {
                GameConsole.updateFuritenDispOfMachihai(pl.bakyou);
            }
        }
    }

    /// <summary>
    /// 打牌後に演出の終了を待つ必要があるか
    /// </summary>
    public static bool checkWaitDispActionsAfterDahai(int in_seat)
    {
        // When follow motions are skipped, the wait lasts only while the hand is still in action,
        // with the threshold given below; otherwise it lasts as long as any motion keeps the seat
        // busy.
        if(DispConfig.checkSkipFollowMotion()) {
            ObjDisp.PaiControl pct = getPaiControlWork();
            if(pct == null) {
                return false;
            }
            return pct.isHandInAction(in_seat, false, 0.06666667f);
        }
        return isHandBusy(in_seat, ObjDisp.MotKind.NULL);
    }


    /// <summary>
    /// 副露演出アクションの要求
    /// </summary>
    public static bool reqNaki(int in_seat, NORLATEC.NakiType in_naki_type, MJM.PaiData[] in_sorted_tehai_array, MJM.PaiData[] in_tehai_pd_array, int[] in_tehai_id_array)
    {
        // PON and MINKAN requests are logged to the play log as the type, the pai numbers and the
        // tile ids, with "/null" for a missing array. For example, PON with pai numbers 12 and 12
        // and ids 3 and 4 logs "PON(tehai/12/12 id/3/4)".
        if (in_naki_type == NORLATEC.NakiType.PON || in_naki_type == NORLATEC.NakiType.MINKAN) {
            StringBuilder log_sb = new StringBuilder(string.Format("{0}(tehai", in_naki_type.ToString()));
            if(in_tehai_pd_array == null) {
                log_sb.Append("/null");
            } else {
                foreach(MJM.PaiData pd in in_tehai_pd_array) {
                    log_sb.Append("/");
                    log_sb.Append(((int)pd.paiNum).ToString());
                }
            }
            log_sb.Append(" id");
            if(in_tehai_id_array == null) {
                log_sb.Append("/null");
            } else {
                foreach(int id in in_tehai_id_array) {
                    log_sb.Append("/");
                    log_sb.Append(id.ToString());
                }
            }
            log_sb.Append(")");
            MJM.PlayLog.AppendLine("GAMEDISP", log_sb.ToString());
        }
        ObjDisp.PaiControl pct = getPaiControlWork ();
        if (pct == null) {
            return false;
        }

        // Expected number of hand tiles per call: 2 for CHI and PON, 3 for MINKAN, 4 for ANKAN,
        // and 1 for anything else, including KAKAN. The tile array must match this count exactly;
        // the id array may be null but must match when present.
        int nb_tehai = 1;
        switch(in_naki_type)
        {
            case NORLATEC.NakiType.CHI:
            case NORLATEC.NakiType.PON:
                nb_tehai = 2;
                break;
            case NORLATEC.NakiType.MINKAN:
                nb_tehai = 3;
                break;
            case NORLATEC.NakiType.ANKAN:
                nb_tehai = 4;
                break;
            default:
                break;
        }
        if(in_tehai_pd_array == null || in_tehai_pd_array.Length != nb_tehai) {
            return false;
        }
        if(in_tehai_id_array != null && in_tehai_id_array.Length != nb_tehai) {
            return false;
        }

        bool is_success = pct.reqNakiDirections(in_naki_type, in_seat, in_sorted_tehai_array, in_tehai_pd_array, in_tehai_id_array, false);

        // ロンできる加槓であることの警告表示
        if(is_success && in_seat != 0 && in_naki_type == NORLATEC.NakiType.KAKAN) {
            // After another seat's successful KAKAN, a furiten warning is shown when seat 0 could
            // take the added tile with a chankan ron but is furiten on it.
            if(checkDispFuritenMessage(in_tehai_pd_array[0].paiNum, true)) {
                GameConsole.reqWarnWindow(Game.Console.WarnWindow.Type.FURITEN, 1.8f);
            }
        }

        // Only successful kan requests count toward NumOfKanInKyoku.
        if(is_success) {
            switch(in_naki_type) {
                case NORLATEC.NakiType.MINKAN:
                case NORLATEC.NakiType.KAKAN:
                case NORLATEC.NakiType.ANKAN:
                    // 局内の槓回数を記録
                    m_nb_kan_in_kyoku++;
                    break;
                default:
                    break;
            }
        }

        // The last action is recorded even when the request failed, and only for seat 0.
        switch(in_naki_type)
        {
            case NORLATEC.NakiType.PON:
                updateLastAction(in_seat, DispAction.PON);
                break;
            case NORLATEC.NakiType.CHI:
                updateLastAction(in_seat, DispAction.CHI);
                break;
            case NORLATEC.NakiType.MINKAN:
                updateLastAction(in_seat, DispAction.MINKAN);
                break;
            case NORLATEC.NakiType.ANKAN:
                updateLastAction(in_seat, DispAction.ANKAN);
                break;
            case NORLATEC.NakiType.KAKAN:
                updateLastAction(in_seat, DispAction.KAKAN);
                break;
            default:
                break;
        }
        writeLog("req:" + in_naki_type.ToString(), in_seat, in_tehai_pd_array, is_success);

        return is_success;
    }

    /// <summary>
    /// After seat 0's PON or CHI, the tenpai effects are turned off and a console discard is
    /// allowed; other seats are ignored.
    /// </summary>
    public static void reqDispActionsAfterOnPonChi(int in_seat) {
        if(in_seat != 0) {
            return;
        }

        GameConsole.reqTenpaiEffects(false);
        GameConsole.allowConsoleDahai(false);
    }


    /// <summary>
    /// あがり要求フラグのセット
    /// </summary>
    public static void setAgariFlag(int in_seat) {
        // Sets the agari-requested flag that reqPaiLockEffect checks to leave winning seats out of
        // the hand lock.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        // 先にたてておく事で、アクションを加えた瞬間にキャンセルされる事を防ぐ。
        pct.setAgariRequested(in_seat);
    }

    /// <summary>
    /// AutoAgariEvent の実行を開始
    /// </summary>
    public static void startAutoAgariEvent(bool in_is_tsumoagari) {
        // Replaces any running auto-agari event; Update drops it once it is no longer busy.
        if(in_is_tsumoagari) {
            m_auto_agari_event = new AutoAgariEvent(AutoAgariEvent.ActionType.TSUMOAGARI);
        } else {
            m_auto_agari_event = new AutoAgariEvent(AutoAgariEvent.ActionType.RON);
        }
    }

    /// <summary>
    /// AutoAgariEvent の実行中かどうかを返す
    /// </summary>
    public static bool isAutoAgariEventIsBusy() {
        // False both when there is no event and when the event has finished.
        if(m_auto_agari_event == null) {
            return false;
        }
        if(!m_auto_agari_event.isBusy()) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// ツモあがり演出アクションの要求
    /// </summary>
    /// <param name="in_seat">あがった子の席番</param>
    /// <param name="in_eff_level">エフェクト種別</param>
    public static bool reqTsumoAgari(int in_seat, Game.Console.AGARI_EFFECT_LEVEL in_eff_level, bool in_is_kyouda, NORLATEC.UanAgariInfo in_uan_agari_info) {
        // The nagashi check flag and the TSUMO telop are set before the PaiControl check, so they
        // stay in place even when this returns false.
        m_is_nagashi_check_end = true;

        GameConsole.reqActionTelop(in_seat, Game.Console.ActionTelops.TelopType.TSUMO, null);

        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }

        // あがり要求フラグをたてる
        setAgariFlag(in_seat);

        // 音声
        DispManager.reqCharaVoice(in_seat, CharaVoiceInfo.VoiceID.TSUMO);

        // 背景キャプチャをキャンセル
        if(m_bg_capture_manager != null) {
            m_bg_capture_manager.cancel();
        }

        // ツモあがり打牌演出レベル指定
        ObjDisp.TSUMOAGARI_DAHAI_LEVEL dahai_level = ObjDisp.TSUMOAGARI_DAHAI_LEVEL.NORMAL;
        // A kyouda win uses the STRONG discard motion; any other win uses NORMAL.
        if(in_is_kyouda) {
            dahai_level = ObjDisp.TSUMOAGARI_DAHAI_LEVEL.STRONG;
        }
        GameConsole.closeConsoleOnAgari(true);


        // For seat 0 the win motion is deferred: the agari flash first calls the pai lock, then
        // its second callback starts the 3D win motion and erases the 2D hand, and the motion's
        // return value is not checked.
        if(in_seat == 0) {
            EventHandler pai_lock_request_action = (sender) => {
                DispManager.reqPaiLockEffect(false);
            };

            EventHandler agari_flash_del_action = (sender) => {
                pct.reqTsumoAgari(0, dahai_level, in_eff_level, false);
                GameConsole.eraseTehaiNakihaiConsole2D();
            };

            // The flash distance is -0.75, or 0 for a LARGE effect.
            float agari_flash_distance = -0.75f;
            if(in_eff_level == AGARI_EFFECT_LEVEL.LARGE) {
                agari_flash_distance = 0.0f;
            }

            GameConsole.reqTsumoAgariFlash(in_eff_level, 0.25f, pai_lock_request_action, agari_flash_del_action, agari_flash_distance);

            updateLastAction(in_seat, DispAction.TSUMOAGARI);
            writeLog("reqTsumoAgari", in_seat, true);
        
        }
        else {
            // In GSE replay another seat's hand is opened and its shadows recalculated before the
            // win motion.
            if(BribeVex.SpAPI.IsReplayGSE()) {
                pct.reqTehaiOpen(in_seat,false,false);
                pct.MotAction_RecalcShadow(in_seat,false);
            }
            // If another seat's win motion is refused, false is returned and no commentary is
            // sent.
            if(pct.reqTsumoAgari(in_seat, dahai_level, in_eff_level, false)) {
                //どんな場合でもあがる前に手牌ロックを解除する
                DispManager.reqPaiLockEffect(false);

                updateLastAction(in_seat, DispAction.TSUMOAGARI);
                writeLog("reqTsumoAgari", in_seat, true);
             
            } else {
                writeLog("reqTsumoAgari", in_seat, false);
                return false;
            }
        }

        Commentary.Manager.onAgari((uint)in_seat,in_uan_agari_info,false);

        return true;
    }


    /// <summary>
    /// ロンあがり演出アクションの要求
    /// </summary>
    /// <param name="in_seat">あがった子の席番</param>
    /// <param name="in_eff_level">エフェクト種別</param>
    public static bool reqRonAgari(int in_seat, Game.Console.AGARI_EFFECT_LEVEL in_eff_level, NORLATEC.UanAgariInfo in_uan_agari_info) {
        // Requests a ron presentation. The flag, telop, voice and chudan-button disable happen
        // before the PaiControl check, and commentary is sent only when the ron is accepted.
        m_is_nagashi_check_end = true;

        GameConsole.reqActionTelop(in_seat, Game.Console.ActionTelops.TelopType.RON, null);

        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }

        // あがり要求フラグをたてる
        setAgariFlag(in_seat);

        // 音声
        DispManager.reqCharaVoice(in_seat, CharaVoiceInfo.VoiceID.RON);

        GameConsole.disableChudanButton();

        // 背景キャプチャをキャンセル
        if(m_bg_capture_manager != null) {
            m_bg_capture_manager.cancel();
        }
        
        // For another seat's win, the console closes with a different argument and any open naki
        // choice is cancelled remotely.
        if(in_seat == 0) {
            GameConsole.closeConsoleOnAgari(true);
        } else {
            GameConsole.closeConsoleOnAgari(false);
            GameConsole.remoteCancelNaki();
        }

        // 自分のあがりの時だけ、ここで虹マーカーを発動させる
        if(in_seat == 0)
        {
            pct.reqRonMarker(ObjDisp.NakiRonMarker.MarkerType.RON_RAINBOW);
        }

        int target_seat;
        ObjDisp.DispPai target_pai;
        bool is_chankan;
        // With a target tile, the win plays through a flash or, for AGARI_EFFECT_LEVEL.NONE,
        // through the timed coroutine. Without one, the ron motion is requested directly, and its
        // failure returns false.
        if (DispManager.getRonEffectTarget(out target_seat, out target_pai, out is_chankan)) {

            if(in_eff_level == AGARI_EFFECT_LEVEL.NONE) {
                // 演出なし
                reqRonAgariWithoutEffect(in_seat);
            } else {
                // 演出あり
                EventHandler pai_lock_request_action = (sender) => {
                    DispManager.reqPaiLockEffect(false);
                };

                EventHandler ron_agari_action = (sender) => {
                    pct.reqRonAgari(in_seat);
                    onRonAgari(in_seat);
                };

                // When seat 0 is the target of a chankan, the 2D flash is used; otherwise the 3D
                // flash follows the target tile's GameObject.
                if(target_seat == 0 && is_chankan) {
                    GameConsole.reqRonFlash(in_eff_level, 0.5f, pai_lock_request_action, ron_agari_action, RON_SILENE_DISTANCE);
                } else {
                    GameConsole.reqRonFlash3D(in_eff_level, 0.5f, pai_lock_request_action, ron_agari_action, target_pai.gobj, RON_SILENE_DISTANCE);
                }
            }


            // 他家のロン（自分への槍槓を除く）はSE無しでマーカーを出す
            if(in_seat != 0 && !(target_seat == 0 && is_chankan)) {
                // Another seat's ron gets a normal marker without SE, except when seat 0 is the
                // chankan target.
                reqRonMarker(false);
            }

            updateLastAction(in_seat, DispAction.RON);
            writeLog("reqRonAgari", in_seat, true);

        } else {
            if(pct.reqRonAgari(in_seat)) {
                //どんな場合でもあがる前に手牌ロックを解除する
                DispManager.reqPaiLockEffect(false);

                onRonAgari(in_seat);
                writeLog("reqRonAgari", in_seat, true);
            
            } else {
                writeLog("reqRonAgari", in_seat, false);
                return false;
            }
        }

        Commentary.Manager.onAgari((uint)in_seat,in_uan_agari_info,true);

        return true;
    }

    /// <summary>
    /// Erases the 2D hand and meld console only when seat 0 is the winner.
    /// </summary>
    static void onRonAgari(int in_agari_seat) {

        if(in_agari_seat == 0) {
            GameConsole.eraseTehaiNakihaiConsole2D();
        }
    }

    /// <summary>
    /// 演出なしのロンあがり
    /// </summary>
    static void reqRonAgariWithoutEffect(int in_seat) {
        // Starting a new timed ron stops any earlier one, so only one coroutine runs at a time.
        if(isRonAgariWithoutEffectTaskBusy()) {
            stopRonAgariWithoutEffect();
        }

        m_ron_agri_without_effect_task = ronAgariWithoutEffectTask(in_seat);
        CoroutineBeh.StartCoroutine(m_ron_agri_without_effect_task);
    }

    /// <summary>
    /// Timeline: wait 1 s, lock tiles, wait 0.5 s, start the ron motion, then wait 2 s before
    /// clearing the handle, so isRonAgariWithoutEffectTaskBusy stays true for about 3.5 s.
    /// </summary>
    static System.Collections.IEnumerator ronAgariWithoutEffectTask(int in_seat) {
        yield return new WaitForSeconds(WAIT_RON_AGARI_WITHOUT_EFFECT_1);

        ObjDisp.PaiControl pct = getPaiControlWork();

        reqPaiLockEffect(false);
        yield return new WaitForSeconds(WAIT_RON_AGARI_WITHOUT_EFFECT_2);

        pct.reqRonAgari(in_seat);
        onRonAgari(in_seat);

        yield return new WaitForSeconds(WAIT_RON_AGARI_WITHOUT_EFFECT_3);

        m_ron_agri_without_effect_task = null;
    }


    static readonly float WAIT_RON_AGARI_WITHOUT_EFFECT_1 = 1f;
    static readonly float WAIT_RON_AGARI_WITHOUT_EFFECT_2 = (0.5f);
    static readonly float WAIT_RON_AGARI_WITHOUT_EFFECT_3 = (2.0f);

    /// <summary>
    /// Handle of the running timed ron coroutine; null when idle. OnDestroy stops it through
    /// stopRonAgariWithoutEffect.
    /// </summary>
    static System.Collections.IEnumerator m_ron_agri_without_effect_task = null;

    static void stopRonAgariWithoutEffect() {
        if(m_ron_agri_without_effect_task != null) {
            CoroutineBeh.StopCoroutine(m_ron_agri_without_effect_task);
            m_ron_agri_without_effect_task = null;
        }
    }

    public static bool isRonAgariWithoutEffectTaskBusy() {
        return (m_ron_agri_without_effect_task != null);
    }

    /// <summary>
    /// 流し満貫のセット
    /// </summary>
    /// <param name="in_seat">誰の流し満貫か</param>
    public static void setupNagashiManganTelop(int in_seat) {
        // Only marks the seat on the PaiControl; reqNagashiManganTelops shows the telop later.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        pct.setNagashiMangan(in_seat);
    }

    /// <summary>
    /// 流し満貫テロップの要求
    /// </summary>
    public static void reqNagashiManganTelops()
    {
        // Shows a NAGASI telop for every marked seat and then runs the pai lock. Commentary is
        // sent only when at least one seat was marked, and it is told whether seat 0 was one of
        // them.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        bool isDone = false;
        for(int seat = 0; seat < 4; seat++) {
            if(pct.isNagashiMangan(seat)) {
                GameConsole.reqActionTelop(seat, Game.Console.ActionTelops.TelopType.NAGASI, null);
                isDone = true;
            }
        }

        reqPaiLockEffect(false);

        if (isDone) {
            Commentary.Manager.onNagashiMangan(pct.isNagashiMangan(0));
        }
    }

    /// <summary>
    /// 荒牌流局演出アクション
    /// </summary>
    public static bool reqRyukyoku(bool[] in_is_tenpai_array) {
        // Exhaustive-draw presentation. The nagashi flag is set before the array length is
        // checked, and any array length other than 4 returns false.
        m_is_nagashi_check_end = true;
        if(in_is_tenpai_array.Length != 4) {
            return false;
        }
        
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }

        // 聴牌か否かを伝えておく
        for(int seat = 0; seat < 4; seat++) {
            // Tenpai and noten flags are set for all four seats, but the per-seat draw motion
            // below skips empty seats.
            if(in_is_tenpai_array[seat]) {
                pct.setRyukyokuTenpaiFlag(seat);
            } else {
                pct.setRyukyokuNotenFlag(seat);
            }
        }

        for(int seat = 0; seat < 4; seat++) {
            if(isEmptySeat(seat)) {
                continue;
            }
            reqRyukyokuSeat(seat, in_is_tenpai_array[seat]);
        }

        // Passing true lays the remaining hands down in CLOSE_FACE posture.
        reqPaiLockEffect(true);

        // 背景キャプチャをキャンセル
        if(m_bg_capture_manager != null) {
            m_bg_capture_manager.cancel();
        }

        reqRyukyokuMainTelopAndBGM();
        
        // 4者の永続マーカーを削除
        eraseReactionEffects();

        GameConsole.closeConsoleOnRyukyoku();

        updateLastAction(0, DispAction.RYUKYOKU);
        Commentary.Manager.onRyukyoku();

        return true;
    }

    /// <summary>
    /// 九種九牌流局演出アクションの要求
    /// </summary>
    public static bool req9Shu9Hai(int in_seat) {
        // The nine-terminal draw reuses the tsumo win motion with a WEAK discard and no effect.
        // Win shadow mode is switched on before the request and stays on even if the request
        // fails, until resetPaikageParams runs.
        m_is_nagashi_check_end = true;
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }

        if(BribeVex.SpAPI.IsReplayGSE() && in_seat != 0) {
            pct.reqTehaiOpen(in_seat, false, false);
            pct.MotAction_RecalcShadow(in_seat, false);
        }
        
        m_is_agari_paikage_mode = true;
        if(pct.reqTsumoAgari(in_seat, ObjDisp.TSUMOAGARI_DAHAI_LEVEL.WEAK, Game.Console.AGARI_EFFECT_LEVEL.NONE, false)) {

            if(in_seat == 0) {
                GameConsole.eraseTehaiNakihaiConsole2D();
            }

            // 背景キャプチャをキャンセル
            if(m_bg_capture_manager != null) {
                m_bg_capture_manager.cancel();
            }


            reqRyukyokuMainTelopAndBGM();
            
            // 4者の永続マーカーを削除
            eraseReactionEffects();

            GameConsole.closeConsoleOnRyukyoku();

            updateLastAction(in_seat, DispAction.RYUKYOKU);
            writeLog("req99", in_seat, true);

        } else {
            writeLog("req99", in_seat, false);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Opens each dora in list order on the 2D console; a null list throws.
    /// </summary>
    public static void reqOpenDora2D(List<MJM.PaiData> in_pd_list) {
        foreach(MJM.PaiData pd in in_pd_list) {
            GameConsole.reqOpenDora(pd);
            writeLog("reqOpenDora", 0, pd, true);
        }
    }
    /// <summary>
    /// ドラの表示を予約します。
    /// </summary>
    public static void reserveOpenDora(MJM.PaiData in_pd) {
        m_reserve_dora = in_pd;
    }

    /// <summary>
    /// 予約済みのドラを表示
    /// </summary>
    public static void reqOpenDora() {
        // Opens whatever was last reserved; reserveOpenDora must run first for the right tile to
        // show.
        GameConsole.reqOpenDora(m_reserve_dora);
        writeLog("reqOpenDora", 0, m_reserve_dora, true);
    }

    public static void closeAllDora() {
        GameConsole.closeAllWanpai();
    }

    /// <summary>
    /// 開かれた表ドラの数を返します。
    /// </summary>
    public static int getNumOfOmoteDora() {
        return GameConsole.getNumOfOmoteDora();
    }


    /// <summary>
    /// Maps display tile data to pai numbers one to one, in order.
    /// </summary>
    private static List<MJM.PaiNum> getPaiNumArray(List<MJM.PaiData> in_pd_array) {
        List<MJM.PaiNum> in_pn_array = new List<MJM.PaiNum>();
        foreach(MJM.PaiData pd in in_pd_array) {
            in_pn_array.Add(ObjDisp.ObjDispUtil.getPaiNum(pd));
        }
        return in_pn_array;
    }


    /// <summary>
    /// 局の開始時のドラ表示カットイン
    /// </summary>
    public static bool reqKyokuStartDoraCutin(List<MJM.PaiData> in_dora_list)
    {
        // Needs cutins enabled and a PaiControl; the cutin window is opened only after the
        // PaiControl accepts the request.
        if (!DispConfig.checkCutinEnable()) {
            return false;
        }
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return false;
        }

        List<MJM.PaiNum> dora_array = getPaiNumArray(in_dora_list);

        if (pct.reqKyokuStartDoraCutin(0, dora_array)) {
            OverlayCutin.activateCutinWindow(OverlayCutin.Type.KYOKU_START_DORA);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 局開始のカットイン表示開始時
    /// </summary>
    public static void onKyokuStartDoraCutinRequested() {

        // 光牌ドラリストを更新
        updatePassiveDoraLitList();
    }

    public static void reqFirstRenderMotion() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }
        pct.reqFirstRenderMotion();
    }

    public static void cancelFirstRenderMotion() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }
        pct.cancelFirstRenderMotion();
    }

    public static bool reqKanDoraDirections(List<MJM.PaiData> in_dora_list)
    {
        // Needs at least two dora, and the last one in the list is the new kan dora. In recovery
        // mode it opens at once; otherwise it opens with a flash when the cutin crossfade ends. If
        // the cutin is not accepted, false is returned and the dora stays reserved but unopened.
        if (in_dora_list.Count < 2) {
            writeLog("reqOpenKanDora", 0, false);
            return false;
        }
        writeLog("reqOpenKanDora", 0, true);

        // 末尾の新ドラを予約
        reserveOpenDora(in_dora_list[in_dora_list.Count - 1]);

        // ドラリストの更新
        updatePassiveDoraLitList();

        bool isReplay = false;
        if(BribeVex.SpAPI.IsRecoveryMode()) {
            isReplay = true;
        }

        if (isReplay) {
            reqOpenDora();
            return true;
        }

        SubActionHandler crossfade_end_action = (seat, is_cutin)=>{
            reqOpenDora();
            GameConsole.reqKanDoraFlash();
        };

        return reqKanDoraCutin(in_dora_list, crossfade_end_action);
    }

    /// <summary>
    /// 槓ドラカットイン演出
    /// </summary>
    public static bool reqKanDoraCutin(List<MJM.PaiData> in_pd_list, ObjDisp.SubActionHandler in_crossfade_end_action)
    {
        // Commentary for the kan dora is sent only when the cutin was accepted.
        if (!DispConfig.checkCutinEnable()) {
            return false;
        }
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return false;
        }

        List<MJM.PaiNum> pn_list = getPaiNumArray(in_pd_list);

        if (pct.reqKanDoraCutin(0, pn_list, in_crossfade_end_action)) {
            OverlayCutin.activateCutinWindow(OverlayCutin.Type.KANDORA);
            Commentary.Manager.onKandora();
            return true;
        }
        return false;
    }


    /// <summary>
    /// 裏ドラのカットイン演出
    /// </summary>
    public static bool reqUraDoraCutin(List<MJM.PaiData> in_omote_pd_list, List<MJM.PaiData> in_ura_pd_list, ObjDisp.SubActionHandler in_crossfade_end_action) {
        // The front and back lists must be the same length; for example, 2 front dora with 1 back
        // dora is refused.
        if(!DispConfig.checkCutinEnable()) {
            return false;
        }
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }

        if(in_omote_pd_list.Count != in_ura_pd_list.Count) {
            return false;
        }

        List<MJM.PaiNum> omote_pn_list = getPaiNumArray(in_omote_pd_list);
        List<MJM.PaiNum> ura_pn_list = getPaiNumArray(in_ura_pd_list);

        if(pct.reqUraDoraCutin(0, omote_pn_list, ura_pn_list, in_crossfade_end_action)) {
            OverlayCutin.activateCutinWindow(OverlayCutin.Type.URADORA);
            return true;
        }
        return false;
    }


    /// <summary>
    /// 裏ドラカットインの強制終了
    /// </summary>
    public static void cancelUraDoraCutin()
    {
        // The cutin window is erased even when the PaiControl is missing; only the cutin-hand
        // cancel needs it.
        OverlayCutin.eraseCutinWindow(true);

        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return;
        }
        pct.cancelHandForce(0, true);
    }


    /// <summary>
    /// 捨て牌演出アクションの要求
    /// </summary>
    /// <param name="in_seat">どの子が打牌するか</param>
    /// <param name="in_pd">打牌する牌データ</param>
    /// <param name="in_position_id">打牌位置</param>
    public static bool reqSutehai(int in_seat, MJM.PaiData in_pd, int in_position_id = -1) {
        // A position of -1 is passed on unchanged to PaiControl.reqSutehai.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }

        if(pct.reqSutehai(in_seat, in_pd, in_position_id, false)) {
            writeLog("reqSutehai", in_seat, in_pd, true);
            return true;
        } else {
            writeLog("reqSutehai", in_seat, in_pd, false);
            return false;
        }
    }


    /// <summary>
    /// リーチ宣言牌演出アクションの要求
    /// </summary>
    /// <param name="in_seat">どの子が打牌するか</param>
    /// <param name="in_pd">打牌する牌データ</param>
    /// <param name="in_position_id">打牌位置</param>
    public static bool reqReach(int in_seat, MJM.PaiData in_pd, int in_position_id = -1) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }

        if(pct.reqReach(in_seat, in_pd, in_position_id, false)) {
            writeLog("reqReach", in_seat, in_pd, true);
            return true;
        } else {
            writeLog("reqReach", in_seat, in_pd, false);
            return false;
        }
    }

    /// <summary>
    /// Adds a discard through execSutehai at once, with no motion and position 0.
    /// </summary>
    public static bool reqSutehaiDirectDEBUG(int in_seat, MJM.PaiData in_pd, bool in_is_reach) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }
        return pct.execSutehai(in_seat, false, in_pd, 0, in_is_reach, false);
    }

    /// <summary>
    /// 指定の牌に対して、自分がフリテンか否か
    /// </summary>
    public static bool checkDispFuritenMessage(MJM.PaiNum in_painum, bool in_is_chankan_check)
    {
        // Runs a fast ron check for seat 0 on the given tile against its after-discard shanten
        // work, and returns the analyzer's furiten flag. False when seat 0 or its bakyou is
        // missing.
        Game.Player.PlayerBase pl = DispManager.getRefPlayerBySeat(0);
        if(pl == null || pl.bakyou == null) {
            return false;
        }

        MahjongAnalyze norlatec = new MahjongAnalyze();
        NORLATEC.AgariResult agari_result = new NORLATEC.AgariResult();

        NORLATEC.ShantenWork shanten_work = null;

        bool is_after_dahai =true;
        shanten_work  = getShantenWork (0, is_after_dahai);
        var ron_pd = new PaiData() { paiNum = in_painum };
        norlatec.NorlatecChkAgariRon_Fast(pl.bakyou, pl.tehai, ron_pd, in_is_chankan_check, shanten_work, agari_result);
        return agari_result.furiten;
    }

    /// <summary>
    /// 鳴き牌の全消し
    /// </summary>
    public static void clearNakihai(int in_seat) {
        // Removes all meld tiles for the seat and recalculates the positions of the remaining
        // tiles.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }
        pct.clearNakihai(in_seat, false);

        pct.recalcTranslationDEBUG(in_seat,false);
    }

    /// <summary>
    /// 引数で設定した対象が持つ鳴きの数を返す。
    /// </summary>
    public static int getNumOfNakiSet(int in_seat) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return 0;
        }
        return pct.getNumOfNakiSet(in_seat, false);
    }


    /// <summary>
    /// 席ごとの流局演出アクションの要求
    /// </summary>
    private static bool reqRyukyokuSeat(int in_seat, bool in_is_tenpai) {
        // Lays down one seat's hand for the draw; for seat 0 the 2D hand and melds are erased as
        // well.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }

        if(pct.reqRyukyokuImmediate(in_seat, in_is_tenpai)) {
            if(in_seat == 0) {
                GameConsole.eraseTehaiNakihaiConsole2D();
            }
            writeLog("reqRyukyoku", in_seat, true);
            return true;
        } else {
            writeLog("reqRyukyoku", in_seat, false);
            return false;
        }
    }

    /// <summary>
    /// Stops the game BGM, plays the draw voice, then plays the draw jingle, whose end callback
    /// starts the looping part.
    /// </summary>
    public static void reqRyukyokuMainTelopAndBGM() {
        // 横テロップ「流局」を表示
        GameConsole.reqActionTelop(0, Game.Console.ActionTelops.TelopType.RYUKYOKU, null);
        
        // 対局BGMを止める。
        SoundManager.stopBGM();

        // 「流局」の音声を再生
        SoundManager.requestSceneSE(SoundDefines.GAME_VOICE_RYKYOKU, SoundManager.SourceCategory.SYSTEM_VOICE, false, 0f, null);

        // 「流局ジングル」を再生し、終了後にループ部分を再生
        SoundManager.requestSceneBGM(SoundDefines.GAME_COMMON_RYUKYOKU_JINGLE, SoundManager.SourceCategory.JINGLE, false, 0.0f, reqRyukyokuLoopBGM, false);
    }

    static void reqRyukyokuLoopBGM() {
        SoundManager.requestSceneBGM_IntroLoop(SoundDefines.GAME_COMMON_RYUKYOKU_JINGLE_LOOP, SoundManager.SourceCategory.JINGLE, 0.0f, null, SoundDefines.GAME_COMMON_RYUKYOKU_JINGLE_LOOP_LOOP_SIZE, false);
    }

    /// <summary>
    /// Finds this seat's end-of-kyoku data by player id and shows its combined agari_list1 and
    /// agari_list2 waits. Nothing is shown in GSE replay, for a seat without a player, or when no
    /// data matches.
    /// </summary>
    public static void reqRyukyokuMachiWindow(int in_seat) {
        if(BribeVex.SpAPI.IsReplayGSE()) {
            return;
        }

        int player_id = m_ref_player_id[in_seat];
        if(player_id == -1) {
            return;
        }

        foreach(BribeVex.SpAPI.FinKyokuPlData pl_data in m_fin_kyoku_pl_data) {
            if(pl_data.player_id == player_id) {
                List<MJM.PaiNum> agari_list = new List<MJM.PaiNum>();
                agari_list.AddRange(pl_data.agari_list1);
                agari_list.AddRange(pl_data.agari_list2);

                List<MJM.PaiNum> disp_machi_pn_list = Game.Console.MachiDispUtil.createMachihaiListForDisp(agari_list);
                List<Game.Console.DispMachi> disp_machi_list = new List<Game.Console.DispMachi>();
                foreach(MJM.PaiNum pn in disp_machi_pn_list) {
                    disp_machi_list.Add(new Game.Console.DispMachi(pn, Game.Console.DispMachi.Type.DEFAULT));
                }

                GameConsole.reqRyukyokuMachiWindow(in_seat, disp_machi_list, false);
            }
        }
    }

    /// <summary>
    /// あがりジングルを鳴らす関数
    /// </summary>
    public static void reqAgariJingle(bool in_is_included_myself_to_agari)
    {
        // The BGM is stopped first, so a missing PaiControl still leaves silence. A nagashi mangan
        // on any seat plays no jingle. When seat 0 is among the winners, a yakuman or normal item
        // jingle replaces the common one if one exists.
        SoundManager.stopBGM();

        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        bool is_nagashi_mangan = false;

        for(int seat = 0; seat < 4; seat++) {
            if(pct.isNagashiMangan(seat)) {
                is_nagashi_mangan = true;
                break;
            }
        }

        if(!is_nagashi_mangan) {

			string jingleName = Sound.SoundDefines.GAME_COMMON_AGARI_JINGLE;

			if (in_is_included_myself_to_agari)
			{
				if (Game.Console.ActionSelector2D.IsUseAgariJingleYakuman)
				{
					if (AgariEffectItemLoader.Contents.IsExistYakumanAgariJingle(GameConsole.getAgariInfo()))
					{
						jingleName = GameConsole.getAgariInfo().YakumanAgariJingleName;
					}
				}
				else
				{
					if (AgariEffectItemLoader.Contents.IsExistNormalAgariJingle(GameConsole.getAgariInfo()))
					{
						jingleName = GameConsole.getAgariInfo().NormalAgariJingleName;
					}
				}
			}

			SoundManager.requestSceneBGM(jingleName, SoundManager.SourceCategory.JINGLE, false, 1.0f, null, true);
        }

    }

    #endregion

    #region 05_Display Objectの管理と制御

    /// <summary>
    /// 対局卓上の牌コントロールへの参照を返す
    /// </summary>
    public static ObjDisp.PaiControl getPaiControlWork () {
        // Null before Start and after OnDestroy; in that case it logs an error and Debug.Break
        // pauses the editor. Each wrapper in this class checks the result and does nothing, or
        // returns a default, when it is null.
        if (m_pai_control_work == null) {
            Debug.LogError ("pai_control_work is empty.");
            Debug.Break ();
            return null;
        }
        return m_pai_control_work;
    }

    /// <summary>
    /// カットイン用の牌が演出中か
    /// </summary>
    public static bool isCutinHandBusy () {
        // The cutin hand is checked as seat 0 with the cutin flag set.
        ObjDisp.PaiControl pct = getPaiControlWork ();
        if (pct == null) {
            return false;
        }
        return pct.isHandBusy (0, ObjDisp.MotKind.NULL, true);
    }

    /// <summary>
    /// カットイン用牌の演出を全キャンセル
    /// </summary>
    public static void cancelCutinHandForce () {
        ObjDisp.PaiControl pct = getPaiControlWork ();
        if (pct == null) {
            return;
        }
        pct.cancelHandForce (0, true);
    }

    /// <summary>
    /// Forcibly cancels the normal (non-cutin) hand motion of one seat.
    /// </summary>
    public static void CancelHandBySeat(int in_seat) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return;
        }
        pct.cancelHandForce(in_seat, false);
    }

    /// <summary>
    /// 実行中の演出種別を返す。
    /// </summary>
    public static ObjDisp.MotKind getMotKind(int in_seat, bool in_is_for_cutin = false)
    {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return ObjDisp.MotKind.NULL;
        }
        return pct.getMotKind(in_seat, in_is_for_cutin);
    }


    public static bool isHandPlaying(int in_seat, ObjDisp.MotKind in_mot_kind = ObjDisp.MotKind.NULL) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return false;
        }
        return pct.isHandPlaying(in_seat, in_mot_kind, false);
    }

    /// <summary>
    /// 指定の席が演出動作中か否か
    /// </summary>
    public static bool isHandBusy(int in_seat, ObjDisp.MotKind in_mot_kind = ObjDisp.MotKind.NULL) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return false;
        }
        return pct.isHandBusy(in_seat, in_mot_kind, false);
    }

    /// <summary>
    /// いずれかの席が演出中か確認。
    /// </summary>
    public static bool isAnyonesHandBusy()
    {
        // True as soon as any of the four seats has a busy hand.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return false;
        }
        for(int seat = 0; seat < 4; seat++) {
            if(pct.isHandBusy(seat, ObjDisp.MotKind.NULL, false)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 演出中で、かつ、アクション中か否か
    /// </summary>
    public static bool isHandInAction(int in_seat, ObjDisp.MotKind in_mot_kind = ObjDisp.MotKind.NULL) {
        // Asks about action state only while the seat is busy with the given motion kind, using a
        // threshold of 0.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return false;
        }
        if(!pct.isHandBusy(in_seat, in_mot_kind, false)) {
            return false;
        }
        return pct.isHandInAction(in_seat, false, 0f);
    }

    /// <summary>
    /// 演出中で、かつ、牌が移動している最中か否か
    /// </summary>
    public static bool isHandPaiMoving(int in_seat, ObjDisp.MotKind in_mot_kind = ObjDisp.MotKind.NULL) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return false;
        }
        if(!pct.isHandBusy(in_seat, in_mot_kind, false)) {
            return false;
        }
        return pct.isHandPaiMoving(in_seat, false);
    }

    /// <summary>
    /// 手牌の位置調整をクリア
    /// </summary>
    public static void clearTehaiOffsetter(int in_seat) {
        // Only the DEFAULT_SPACE offsetter is reset; a missing layout object is ignored.
        GameObject go = DispConfig.getLayoutTehaiOffsetter(in_seat, DispConfig.LayoutID.DEFAULT_SPACE);
        if(go == null) {
            return;
        }
        go.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 鳴き牌の位置調整をクリア
    /// </summary>
    public static void clearNakihaiOffsetter(int in_seat) {
        GameObject go = DispConfig.getLayoutNakihaiOffsetter(in_seat, DispConfig.LayoutID.DEFAULT_SPACE);
        if(go == null) {
            return;
        }
        go.transform.localPosition = Vector3.zero;
    }
    #endregion

    #region 04_プレイヤー情報

    /// <summary>
    /// 3D表示対象のプレイヤーオブジェクトへの参照を取得
    /// </summary>
    public static void setRefPlayers (Game.Player.PlayerBase[] in_player_info) {
        // Rebuilds the seat and wind tables from scratch and then loads character voices, which
        // depend on the final seat assignment. in_player_info is read at indices 0 to 3; null
        // entries are skipped, and a second player on an occupied seat is ignored.
        for(int seat = 0; seat < 4; seat++) {
            m_ref_player[seat]    = null;
            m_ref_player_id[seat] = -1;
        }

        for(int kaze = 0; kaze < 4; kaze++) {
            m_kaze_seat[kaze] = -1;
        }

        for (int i = 0 ; i < 4 ; i++) {
            Game.Player.PlayerBase player = in_player_info[i];
            if (player == null) {
                continue;
            }

            if (m_ref_player[player.seat] != null) {
                continue;
            }
            m_ref_player[player.seat]    = player;
            m_ref_player_id[player.seat] = player.playerID;

            // Empty-seat players are stored by seat, but they never claim a wind in m_kaze_seat.
            if (player.kuuseki) {
                m_is_empty_seat[player.seat] = true;
            } else {
                m_is_empty_seat[player.seat] = false;

                m_kaze_seat[(int)player.kaze] = player.seat;
            }
        }

        // 位置情報確定後にロード
        loadCharaVoice();
    }

    /// <summary>
    /// 席を元にプレイヤーオブジェクトへの参照を取得
    /// 参照の取得に失敗すると null を返却する。
    /// </summary>
    public static Game.Player.PlayerBase getRefPlayerBySeat (int in_seat) {
        // Null for an out-of-range seat, an unset seat, or a player whose id is -1.
        if (in_seat < 0 || in_seat >= 4) {
            return null;
        }

        if (m_ref_player == null) {
            return null;
        }

        if (m_ref_player[in_seat] == null) {
            return null;
        }

        if (m_ref_player[in_seat].playerID == -1) {
            return null;
        }

        return m_ref_player[in_seat];
    }

    /// <summary>
    /// Marks every slot with player id -1, so reqPaiLockEffect and reqRyukyokuMachiWindow skip it.
    /// </summary>
    private static void clearFinKyokuPlDatas() {
        // 終局データの消去
        m_is_fin_kyoku_pl_data_received = false;

        for(int seat = 0; seat < 4; seat++) {
            m_fin_kyoku_pl_data[seat].player_id   = -1;
            m_fin_kyoku_pl_data[seat].agari_list1 = null;
            m_fin_kyoku_pl_data[seat].agari_list2 = null;
            m_fin_kyoku_pl_data[seat].menzen_tehai= null;
            m_fin_kyoku_pl_data[seat].tenpai      = 0;
        }
    }

    /// <summary>
    /// 終局データの上書きコピー
    /// </summary>
    public static void updateFinKyokuPlDatas(BribeVex.SpAPI.FinKyokuPlData[] in_src) {
        // Copies end-of-kyoku data into the slot of the seat whose player id matches. For example,
        // if seat 1 has id 7 and in_src[3] has id 7, that entry fills slot 1. Existing lists are
        // cleared and reused, and the received flag is set even when no id matched.
        clearFinKyokuPlDatas();

        for(int seat = 0; seat < 4; seat++) {
            int player_id = m_ref_player_id[seat];

            if(player_id == -1) {
                continue;
            }

            foreach(BribeVex.SpAPI.FinKyokuPlData pl_data in in_src) {
                if(pl_data.player_id != player_id) {
                    continue;
                }

                m_fin_kyoku_pl_data[seat].player_id = pl_data.player_id;
                m_fin_kyoku_pl_data[seat].tenpai    = pl_data.tenpai;

                if(m_fin_kyoku_pl_data[seat].agari_list1 == null) {
                    m_fin_kyoku_pl_data[seat].agari_list1 = new List<MJM.PaiNum>();
                }
                m_fin_kyoku_pl_data[seat].agari_list1.Clear();
                m_fin_kyoku_pl_data[seat].agari_list1.AddRange(pl_data.agari_list1);

                if(m_fin_kyoku_pl_data[seat].agari_list2 == null) {
                    m_fin_kyoku_pl_data[seat].agari_list2 = new List<MJM.PaiNum>();
                }
                m_fin_kyoku_pl_data[seat].agari_list2.Clear();
                m_fin_kyoku_pl_data[seat].agari_list2.AddRange(pl_data.agari_list2);

                if(m_fin_kyoku_pl_data[seat].menzen_tehai == null) {
                    m_fin_kyoku_pl_data[seat].menzen_tehai = new List<MJM.PaiNum>();
                }
                m_fin_kyoku_pl_data[seat].menzen_tehai.Clear();
                m_fin_kyoku_pl_data[seat].menzen_tehai.AddRange(pl_data.menzen_tehai);

                break;
            }
        }

        m_is_fin_kyoku_pl_data_received = true;
    }

    public static bool IsFinKyokuPlDataReceived()
    {
        return m_is_fin_kyoku_pl_data_received;
    }

    /// <summary>
    /// 自分の手牌データを返す
    /// </summary>
    public static MJM.Tehai getMyRefPlayerTehai() {
        Game.Player.PlayerBase pl = getRefPlayerBySeat(0);
        if(pl == null) {
            return null;
        }
        return pl.tehai;
    }

    /// <summary>
    /// リーチ宣言済か否か
    /// </summary>
    public static bool isMyRefPlayerReached() {
        // Treated as reached when the hand's IsReach value is greater than 0.
        MJM.Tehai tehai = getMyRefPlayerTehai();
        if(tehai != null && 0 < tehai.IsReach) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 引数に指定された席が無人か
    /// FALSE ... 席に対局者がいる
    /// TRUE  ... 席が空いている
    /// </summary>
    public static bool isEmptySeat(int in_seat) {
        // Test mode always reports occupied, and a four-player rule overrides a kuuseki flag, so
        // only games with fewer players skip empty seats.
        if(DispConfig.getStartupMode() == DispConfig.StartupMode.TEST_MODE) {
            return false;  // テストモードでは、常にfalse返却
        }
        bool result = m_is_empty_seat[in_seat];
        // 4人打ちの時は空席扱いにしない
        if(Game.Rule.GetPlayers() == 4 && result) {
            result = false;
        }
        return result;
    }
    
    /// <summary>
    /// 指定された風に当てはまる席番を返却
    /// </summary>
    public static int getKazeSeat(NORLATEC.MahjongDefine.Kaze in_kaze) {
        // Returns -1 for a wind that no seated player holds.
        return m_kaze_seat[(int)in_kaze];
    }

    /// <summary>
    /// 指定された席のシャンテン数の解析に使えるワークを返す。
    /// </summary>
    /// <param name="in_seat">取得対象の席</param>
    /// <param name="is_after_dahai">打牌後の解析結果を使うか</param>
    public static NORLATEC.ShantenWork getShantenWork(int in_seat, bool is_after_dahai) {
        // During daiuchi the daiuchi player's shanten work is used. When the cached work is null,
        // a fresh one is calculated from the bakyou and hand, or null is returned if either is
        // missing.
        Game.Player.PlayerBase player = getRefPlayerBySeat(in_seat);
        if(player == null) {
            return null;
        }

        if(player.daiuchi_exec && player.daiuchi_player != null) {
            // 代走中のプレイヤーは、代打プレイヤーのシャンテン数を参照する
            player = player.daiuchi_player;
        }

        NORLATEC.ShantenWork shanten_work = null;
        if(is_after_dahai) {
            shanten_work = player.norlatecCalcShantenAfterDahai.shanten_work;
        } else {
            shanten_work = player.norlatecCalcShantenBeforeDahai.shanten_work;
        }

        if(shanten_work == null) {
            if(player.bakyou == null || player.tehai == null) {
                return null;
            }
            MahjongAnalyze norlatec = new MahjongAnalyze();
            shanten_work = new NORLATEC.ShantenWork();
            norlatec.NorlatecChkShanten(player.bakyou, player.tehai, shanten_work);
        }
        return shanten_work;
    }

    /// <summary>
    /// ロン演出の対象となる席と牌を取得する。
    /// </summary>
    public static bool getRonEffectTarget(out int target_seat, out ObjDisp.DispPai target_pai, out bool is_chankan) {
        // The out values are set to empty defaults first, so callers get well-defined values even
        // when false is returned.
        target_seat = -1;
        target_pai  = new ObjDisp.DispPai(null, PaiNum.PN_NULL, ObjDisp.PaiUsage.USAGE_NONE);
        is_chankan = false;

        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }
        return pct.getRonEffectTarget(out target_seat, out target_pai, out is_chankan);
    }

    /// <summary>
    /// ツモあがり演出の対象となる牌を取得する。
    /// </summary>
    public static bool getTsumoEffectTarget(out ObjDisp.DispPai target_pai) {
        target_pai = new ObjDisp.DispPai(null, PaiNum.PN_NULL, ObjDisp.PaiUsage.USAGE_NONE);
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }
        return pct.getTsumoEffectTarget(out target_pai);
    }

    /// <summary>
    /// 鳴きマーカーアクションの要求
    /// </summary>
    public static void reqNakiMarker() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }
        pct.reqNakiMarker();
    }

    /// <summary>
    /// ロンマーカーアクションの要求
    /// </summary>
    public static void reqRonMarker(bool in_req_se) {
        // With SE, the rainbow targeting marker and its sound start only if no ron marker is
        // active yet; without SE, the normal marker is requested every time.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        if(in_req_se) {
            if(!pct.isRonMarkerActive()) {
                SoundManager.requestSceneSE(SoundDefines.GAME_SE_RON_MARKER_APPEAR, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                pct.reqRonMarker(ObjDisp.NakiRonMarker.MarkerType.RON_RAINBOW_TARGETTING);
            }

        } else {
            pct.reqRonMarker(ObjDisp.NakiRonMarker.MarkerType.RON_NORMAL);
        }
    }

    /// <summary>
    /// マーカーの消去
    /// </summary>
    public static void eraseMarker() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        pct.eraseMarker();
    }

    /// <summary>
    /// マーカーとスポットライトを全消去
    /// </summary>
    public static void eraseReactionEffects () {
        // Clears markers and both ron and tsumo spot lights; draws, discards and the end of a draw
        // all call this.
        eraseMarker();
        GameConsole.clearRonSpotLight();
        GameConsole.clearTsumoAgariSpotLight();
    }


    /// <summary>
    /// Updates the center console count and enters haitei state only when it reaches 0.
    /// </summary>
    public static void updateRestYamahai(int nb_yamahai) {
        GameConsole.setCenterConsole_RestPai(nb_yamahai, true);
        if(nb_yamahai == 0) {
            // 海底
            m_is_haitei_time = true;
        } else {
            m_is_haitei_time = false;
        }
    }


    /// <summary>
    /// 終局時に手牌を倒し、あがり牌に牌ロック演出を発生させます。
    /// </summary>
    public static bool reqPaiLockEffect(bool in_is_ryukyoku = false) {
        // Lays down the losing hands and puts a gold lock on every waiting tile they hold. It
        // returns false without work during a tochu ryukyoku or after the first call in this
        // kyoku, and otherwise returns true when at least one lock was placed.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if (pct == null) {
            return false;
        }

        if(m_is_tochu_ryukyoku) {
            return false;
        }

        if(m_is_pai_lock_requested) {
            return false;
        }
        m_is_pai_lock_requested = true;

        bool is_success = false;

        // Seats 1 to 3 are redrawn sorted, except seats that won without nagashi mangan and tenpai
        // seats in a draw, which keep their own presentation.
        for(int seat = 1; seat < 4; seat++) {
            if(pct.isAgariRequested(seat) && !pct.isNagashiMangan(seat)) {
                continue;
            }
            if(pct.isRyukyokuTenpaiFlag(seat)) {
                continue;
            }

            List<MJM.PaiData> tehai_pd_array = pct.getTehaiList(seat, false);

            // 手牌を並び替えて表示しなおす
            MJM.Tehai tmp_tehai = new MJM.Tehai(tehai_pd_array);
            tmp_tehai.Sort();
            ReadOnlyCollection<MJM.PaiData> pd_array = tmp_tehai.GetTehai();
            if(pd_array.Count != tehai_pd_array.Count) {
                tehai_pd_array = pct.getTehaiList(seat, false);
                tmp_tehai = new MJM.Tehai(tehai_pd_array);
                tmp_tehai.Sort();
            }

            // A draw lays the tiles in CLOSE_FACE posture; any other ending adds them with
            // Posture.MAX.
            pct.clearTehai(seat, false);
            foreach(MJM.PaiData pd in pd_array) {
                if(in_is_ryukyoku) { // 流局
                    pct.addTehaiDirect(seat, pd, ObjDisp.Posture.CLOSE_FACE, false);
                } else {
                    pct.addTehaiDirect(seat, pd, ObjDisp.Posture.MAX, false);
                }

            }
            pct.recalcTranslationDEBUG(seat,false);
        }

        for(int seat = 0; seat < 4; seat++) {
            BribeVex.SpAPI.FinKyokuPlData fin_data = m_fin_kyoku_pl_data[seat];

            if(fin_data.player_id < 0) {
                continue;
            }

            // agari_list1 is always a lock target. agari_list2 is added only at haitei, or when
            // this seat has no discards and no seat has a meld; for example, one discard by this
            // seat drops it.
            List<MJM.PaiNum> agari_list = new List<MJM.PaiNum>();
            if(fin_data.agari_list1 != null) {
                agari_list.AddRange(fin_data.agari_list1);
            }
            if(fin_data.agari_list2 != null) {
                bool is_any_notakihai = true;
                if(m_is_haitei_time) {  // 海底
                    is_any_notakihai = true;
                } else if(pct.getNumOfSutehai(seat, false) > 0) {   // 捨て牌あり
                    is_any_notakihai = false;
                } else {
                    for(int seat1 = 0; seat1 < 4; seat1++) {
                        if(pct.getNumOfNakiSet(seat1, false) > 0) {   // 鳴き
                            is_any_notakihai = false;
                            break;
                        }
                    }
                }
                if(is_any_notakihai) {
                    agari_list.AddRange(fin_data.agari_list2);
                }
            }

            // Locks are placed on every other seat that is neither a non-nagashi winner nor
            // tenpai. Seat 0 also gets the 2D lock effect on its console hand.
            for(int seat1 = 0; seat1 < 4; seat1++) {
                if(seat == seat1) {
                    continue;
                }
                if(pct.isAgariRequested(seat1) && !pct.isNagashiMangan(seat1)) {
                    continue;
                }
                if(pct.isRyukyokuTenpaiFlag(seat1)) {
                    continue;
                }

                foreach(MJM.PaiNum agari in agari_list) {
                    if(pct.reqPaiLockEffect(seat1, ObjDisp.PaiLockEffect3D.LockType.GOLD, agari)) {
                        is_success = true;

                        // 2D
                        if(seat1 == 0) {
                            GameConsole.reqTehaiLockEffect2D(ObjDisp.PaiLockEffect3D.LockType.GOLD, agari);
                        }
                    }
                }
            }
        }

        // The lock SE is requested once after all seats, even when no lock was placed.
        pct.reqPaiLockSE();

        return is_success;
    }

    /// <summary>
    /// 表示中の手牌と手牌データが一致しているか
    /// </summary>
    public static bool checkTehaiMatching(int in_seat, MJM.Tehai in_tehai) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }
        return pct.checkTehaiMatching(in_seat, in_tehai);
    }
    #endregion

    #region カットイン用の卓

    /// <summary>
    /// カットイン用の卓を表示。
    /// </summary>
    public static void activateCutinTaku() {
        // Shows the cutin-space table and INF models; Start hides them through
        // deactivateCutinTaku.
        if(m_taku_control_work == null) {
            return;
        }
        m_taku_control_work.activateTakuModel(DispConfig.LayoutID.CUTIN_SPACE);
        m_taku_control_work.activateInfModel (DispConfig.LayoutID.CUTIN_SPACE);
    }
    public static void deactivateCutinTaku () {
        if (m_taku_control_work == null)  {
            return;
        }
        m_taku_control_work.deactivateTakuModel(DispConfig.LayoutID.CUTIN_SPACE);
        m_taku_control_work.deactivateInfModel (DispConfig.LayoutID.CUTIN_SPACE);
    }

    /// <summary>
    /// INF表示オブジェクトを返す。
    /// </summary>
    public static GameObject getInfObject(DispConfig.LayoutID in_layout_id) {
        if(m_taku_control_work == null) {
            return null;
        }
        return m_taku_control_work.getInfObject(in_layout_id);
    }
    #endregion

    #region 標準の卓

    /// <summary>
    /// 標準の卓オブジェクトを表示する。
    /// </summary>
    public static void activateDefaultRaxa () {
        if(m_taku_control_work == null)	{
            return;
        }
        m_taku_control_work.activateTakuModel(DispConfig.LayoutID.DEFAULT_SPACE);
    }

    /// <summary>
    /// 標準の卓オブジェクトを非表示にする。
    /// </summary>
    public static void deactivateDefaultRaxa () {
        if(m_taku_control_work == null) {
            return;
        }
        m_taku_control_work.deactivateTakuModel(DispConfig.LayoutID.DEFAULT_SPACE);
    }

    /// <summary>
    /// 卓のテクスチャをロードする
    /// </summary>
    public static void loadEventRaxaData(MJM.SceneName loadSceneName)
    {
        // Runs the texture load as a coroutine on CoroutineBeh; ReleaseRaxaTexture frees it on
        // leaving or after the result.
        CoroutineBeh.StartCoroutine(ObjDisp.TakuControl.LoadRaxaTexture(loadSceneName));
    }

    /// <summary>
    /// 標準の卓とINFを非表示にする
    /// </summary>
    public static void deactivateDefaultTaku () {
        // Unlike deactivateDefaultRaxa, this hides the default INF model together with the table.
        if(m_taku_control_work == null)	{
            return;
        }
        m_taku_control_work.deactivateTakuModel(DispConfig.LayoutID.DEFAULT_SPACE);
        m_taku_control_work.deactivateInfModel (DispConfig.LayoutID.DEFAULT_SPACE);
    }

    /// <summary>
    /// 割れ目のプレートを表示する
    /// </summary>
    /// <param name="in_seat">割れ目の席</param>
    public static void setTakuWaremePlate(int in_seat)
    {
        if(m_taku_control_work == null) {
            return;
        }
        m_taku_control_work.SetWaremePlate(in_seat);
    }

    /// <summary>
    /// 割れ目のプレートを消す
    /// </summary>
    public static void eraseTakuWaremePlate()
    {
        if(m_taku_control_work == null) {
            return;
        }
        m_taku_control_work.EraseWaremePlate();
    }

    /// <summary>
    /// 割れ目の席を取得する
    /// </summary>
    public static bool getWaremeSeat(out int out_seat) {
        // out_seat is 0 when there is no table control, so callers must check the return value.
        out_seat = 0;
        if(m_taku_control_work == null) {
            return false;
        }

        return m_taku_control_work.GetWaremePlateSeat(out out_seat);
    }
    #endregion

    #region 背景

    /// <summary>
    /// 背景カメラの背景色を設定する
    /// </summary>
    public static void setMainCameraBgColor(Color in_color) {
        // Colors only the BG layer camera of the main GameCamera.
        ObjDisp.GameCamera default_camera = getMainGameCamera();
        if(default_camera == null) {
            return;
        }
        Camera camera = default_camera.getChildCamera(ObjDisp.GameCamera.CameraLayerID.BG);
        if(camera == null) {
            return;
        }

        camera.backgroundColor = in_color;
    }

    /// <summary>
    /// 名前プレートのみを撮像対象とする
    /// </summary>
    public static void requestBgCapture() {
        // The deal demo uses this narrow capture, while onInitAgariResult widens it with
        // requestWholeCapture.
        if(m_bg_capture_manager != null) {
            m_bg_capture_manager.request(ObjDisp.BgCaptureManager.CaptureRange.NAME_PLATE_ONLY);
        }
    }

    /// <summary>
    /// 背景から牌までを撮像対象とする
    /// </summary>
    public static void requestWholeCapture() {
        if(m_bg_capture_manager != null) {
            m_bg_capture_manager.request(ObjDisp.BgCaptureManager.CaptureRange.BG_TO_PAI);
        }
    }
    #endregion

    #region 光牌

    static void clearPassiveDoraLitList() {

        m_passive_lit_dora_list.Clear();
    }

    /// <summary>
    /// 光牌対象牌の収集
    /// 赤ドラ　⇒　「５のＭ・Ｓ・Ｐ」
    /// 表ドラ
    /// </summary>
    static void updatePassiveDoraLitList() {

        // Builds the list from the three red fives plus the front dora. If the feature is off or
        // seat 0 is missing, it returns before Clear, so the previous list stays.
        if(!ObjDisp.PaiControlUtil.isPassiveDoraLitActive()) {
            return;
        }

        Game.Player.PlayerBase pl = getRefPlayerBySeat(0);
        if(pl == null) {
            return;
        }

        m_passive_lit_dora_list.Clear();

        {
            // 赤
            m_passive_lit_dora_list.Add(MJM.PaiNum.PN_MAN_5R);
            m_passive_lit_dora_list.Add(MJM.PaiNum.PN_SOU_5R);
            m_passive_lit_dora_list.Add(MJM.PaiNum.PN_PIN_5R);
            // 表
            m_passive_lit_dora_list.AddRange(pl.bakyou.omo_dora);
        }
    }
    #endregion

    /// <summary>
    /// Count of successful kan requests since onInitKyoku.
    /// </summary>
    public static int NumOfKanInKyoku { get { return m_nb_kan_in_kyoku; } }

    /// <summary>
    /// Set by callers before a reach discard; reqDispActionsOnMyDahaiShanten reads it and clears
    /// it, and onInitKyoku clears it as well.
    /// </summary>
    public static bool IsMyDahaiForReachRequest { get; set; }

    #region 影

    public static float CameraStepBackRatio = 1.0f;
    public static float CameraUpriseOffset = 0f;

    /// <summary>
    /// Only seat 0's last action is stored; getLastAction returns NONE for the other seats.
    /// </summary>
    private static DispAction m_my_last_action = DispAction.NONE;

    public static void setPaikageLightPos(Vector3 in_pos) {
        m_paikage_light_pos = in_pos;
    }
    /// <summary>
    /// A zero vector means no override, and the configured shadow light position is used instead.
    /// </summary>
    public static Vector3 getPaikageLightPos() {
        if(m_paikage_light_pos != Vector3.zero) {
            return m_paikage_light_pos;
        }
        return DispConfig.getShadowLightPos();
    }
    static Vector3 m_paikage_light_pos = Vector3.zero;


    /// <summary>
    /// あがり演出用の影の状態か
    /// </summary>
    public static bool IsAgariPaikageMode { get {return m_is_agari_paikage_mode;} }
    /// <summary>
    /// Set by the win-effect light change and by req9Shu9Hai; cleared by resetPaikageParams.
    /// </summary>
    static bool m_is_agari_paikage_mode = false;

    /// <summary>
    /// Chosen in Awake from the textured shadow grade: CHEAP uses layered shaders, with a flat one
    /// for wins, and any other grade uses DEFAULT for all three.
    /// </summary>
    public static DispConfig.ShadowShaderType DefaultShadowShader {get {return m_default_shadow_shader;}}
    public static DispConfig.ShadowShaderType AgariShadowShader {get {return m_agari_shadow_shader;}}
    public static DispConfig.ShadowShaderType CutinShadowShader {get {return m_cutin_shadow_shader;}}

    static DispConfig.ShadowShaderType m_default_shadow_shader = DispConfig.ShadowShaderType.DEFAULT;
    static DispConfig.ShadowShaderType m_agari_shadow_shader   = DispConfig.ShadowShaderType.DEFAULT;
    static DispConfig.ShadowShaderType m_cutin_shadow_shader   = DispConfig.ShadowShaderType.DEFAULT;

    /// <summary>
    /// Recalculates shadows for all four seats on the non-cutin table.
    /// </summary>
    public static void recalcAllPaikage() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        for(int seat = 0; seat < 4; seat++) {
            pct.MotAction_RecalcShadow(seat, false);
        }
    }
    /// <summary>
    /// あがり演出の影を、指定されたオブジェクトの上から落とす。
    /// </summary>
    public static void recalcLightPosOnAgariEffect(GameObject in_gobj) {
        // Places the shadow light 5 units up, above the object's x and z; an object at (1, 0, -2)
        // gives a light at (1, 5, -2). Win shadow mode is then switched on and all shadows are
        // recalculated.
        Vector3 talbe_pos = in_gobj.transform.position;

        Vector3 light_pos = new Vector3(talbe_pos.x, 5.0f, talbe_pos.z);

        setPaikageLightPos(light_pos);

        // あがり演出であることを通達
        m_is_agari_paikage_mode = true;

        recalcAllPaikage();
    }
    static void resetPaikageParams() {
        setPaikageLightPos(Vector3.zero);

        m_is_agari_paikage_mode = false;
    }
    /// <summary>
    /// あがり演出終了時に影を元に戻す。
    /// </summary>
    public static void recalcLightPosOnAgariEnd() {
        // Returns to the configured light and normal shadow mode, then recalculates every seat.
        resetPaikageParams();

        recalcAllPaikage();
    }

    #endregion

    public static void enableLayoutTest(bool in_flag) {
        m_is_layout_test = in_flag;
    }
    public static bool checkEnableLayoutTest() {
        return m_is_layout_test;
    }
    static bool m_is_layout_test = false;

    #region 最終アクション

    private static void resetLastAction() {
        m_my_last_action = DispAction.NONE;
    }

    /// <summary>
    /// Calls for seats other than 0 are ignored. A call action for seat 0 also clears the forbid
    /// flag for the drawn-tile wait display.
    /// </summary>
    private static void updateLastAction(int in_seat, DispAction in_action) {
        if(in_seat != 0) {
            return;
        }
        m_my_last_action = in_action;

        switch(in_action) {
            case DispAction.PON:
            case DispAction.CHI:
            case DispAction.MINKAN:
            case DispAction.ANKAN:
            case DispAction.KAKAN:
                GameConsole.setForbidTsumohaiMachiDispFlag(false);
                break;
            default:
                break;
        }
    }

    public static DispAction getLastAction(int in_seat) {
        if(in_seat != 0) {
            return DispAction.NONE;
        }
        return m_my_last_action;
    }

    public static DispAction getMyLastAction() {
        return getLastAction(0);
    }
    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Runs before Start: instantiates the display config under this object and applies the startup
    /// mode and the shadow shader choice. The table control is created here, so table wrappers work
    /// before Start.
    /// </summary>
    private void Awake() {
        string config_path = prefab_path + prefab_disp_config;
        GameObject config_prefab = Resources.Load(config_path) as GameObject;
        m_disp_config = Instantiate<GameObject>(config_prefab);
        m_disp_config.transform.parent = transform;

        DispConfig.setStartupMode(in_startup_mode);

        if(DispConfig.TEXTURED_SHADOW_GRADE == DispConfig.TexturedShadowGrade.CHEAP) {
            m_default_shadow_shader = DispConfig.ShadowShaderType.LAYERED;
            m_agari_shadow_shader   = DispConfig.ShadowShaderType.FLAT;
            m_cutin_shadow_shader   = DispConfig.ShadowShaderType.LAYERED;
        } else {
            m_default_shadow_shader = DispConfig.ShadowShaderType.DEFAULT;
            m_agari_shadow_shader   = DispConfig.ShadowShaderType.DEFAULT;
            m_cutin_shadow_shader   = DispConfig.ShadowShaderType.DEFAULT;
        }

        m_taku_control_work = new ObjDisp.TakuControl();
    }

    /// <summary>
    /// Builds both GameCamera objects from one instantiated camera prefab, which is destroyed right
    /// after they are constructed. The PaiControl and the other helpers follow, and
    /// m_is_initialized is set last.
    /// </summary>
    private void Start() {
        string camera_path = prefab_path + prefab_camera_root;
        GameObject camera_prefab = Resources.Load(camera_path) as GameObject;
        GameObject camera_root = Instantiate<GameObject>(camera_prefab);
        m_default_camera = new ObjDisp.GameCamera("DefaultCamera", ObjDisp.GameCamera.CameraType.DEFAULT, gameObject, camera_root);
        m_backup_camera  = new ObjDisp.GameCamera("BackupCamera", ObjDisp.GameCamera.CameraType.DEFAULT_BACKUP, gameObject, camera_root);
        Destroy(camera_root);

        // Only textured shadow levels need the camera prepared for shadow rendering.
        if(DispConfig.getShadowLevel() == DispConfig.ShadowLevel.TEXTURED || DispConfig.getShadowLevel() == DispConfig.ShadowLevel.TEXTURED_SOFT) {
            m_default_camera.setupForRenderShadow();
        }

        m_bg_capture_manager = new ObjDisp.BgCaptureManager();
        if(m_bg_capture_manager != null) {
            m_bg_capture_manager.setup();
        }

        string light_path = prefab_path + prefab_hand_light;
        GameObject light_prefab = Resources.Load(light_path) as GameObject;
        m_hand_light = Instantiate<GameObject>(light_prefab);
        m_hand_light.transform.parent = transform;

        resetPaikageParams();

        m_pai_control_work = new ObjDisp.PaiControl(gameObject);
        m_chara_voice_info = new Sound.CharaVoiceInfo();

        deactivateCutinTaku();

        m_motion_sound_work = new MotionSound();
        m_haipai_demo = new ObjDisp.HaipaiDemo();
        m_auto_agari_event = null;

        m_is_initialized = true;
    }

    /// <summary>
    /// The timed ron coroutine is stopped first, so it cannot run against the PaiControl disposed
    /// below. Every static handle is then disposed or nulled and the initialized flag is cleared.
    /// </summary>
    private void OnDestroy() {
        stopRonAgariWithoutEffect();

        if(m_default_camera != null) {
            m_default_camera.OnDestroy();
            m_default_camera = null;
        }
        if(m_backup_camera != null) {
            m_backup_camera.OnDestroy();
            m_backup_camera = null;
        }
        if(m_bg_capture_manager != null) {
            m_bg_capture_manager.OnDestroy();
            m_bg_capture_manager = null;
        }
        if(m_pai_control_work != null) {
            m_pai_control_work.Dispose();
            m_pai_control_work = null;
        }
        if(m_taku_control_work != null) {
            m_taku_control_work.Dispose();
            m_taku_control_work = null;
        }

        m_hand_light = null;
        m_chara_voice_info = null;
        m_motion_sound_work = null;
        m_haipai_demo = null;
        m_auto_agari_event = null;

        if(m_disp_config != null) {
            DestroyImmediate(m_disp_config);
            m_disp_config = null;
        }

        if(daiuchiCancelWin != null) {
            daiuchiCancelWin.OnDestroy();
            daiuchiCancelWin = null;
        }

        m_is_initialized = false;
    }

    /// <summary>
    /// Per-frame order: capture and demo updates, the auto-agari event, the pending nagashi check,
    /// daiuchi state, PaiControl callbacks, the AFK pause flag and the god-hand camera.
    /// </summary>
    private void Update() {
        if(m_bg_capture_manager != null) {
            m_bg_capture_manager.update();
        }
        if(m_haipai_demo != null) {
            m_haipai_demo.update();
        }
        if(m_auto_agari_event != null) {
            m_auto_agari_event.Update();
            if(!m_auto_agari_event.isBusy()) {
                m_auto_agari_event = null;
            }
        }

        // 局終了時の流し満貫チェック
        if(!m_is_nagashi_check_end && BribeVex.SpAPI.IsKyokuFinish()) {
            // The nagashi telops wait for the end-of-kyoku hand overwrite, except in URL replay,
            // and run once.
            if(m_is_tehai_overwrited_on_kyoku_end || MJM.ReplayUtil.isUrlReplay()) {
                reqNagashiManganTelops();
                m_is_nagashi_check_end = true;
            }
        }

        updateDaiuchFlag();

        // Everything after this point needs the PaiControl, so it is skipped before Start and
        // after OnDestroy.
        if(m_pai_control_work == null) {
            return;
        }
        m_pai_control_work.callback();

        // 離席監視の一時停止判定
        bool is_afk_paused = false;
        // AFK watching pauses while seat 0 has reached or uses auto agari, during recovery, and
        // during CPU daiuchi.
        Game.Player.PlayerBase pl = getRefPlayerBySeat(0);
        if(pl != null) {
            if(isMyRefPlayerReached()) {
                is_afk_paused = true;
            }
            if(pl.actionButton != null && pl.actionButton.IsAutoAgari) {
                is_afk_paused = true;
            }
        }
        if(BribeVex.SpAPI.IsRecoveryMode()) {
            is_afk_paused = true;
        }
        if(IsCpuDaiuchi) {
            is_afk_paused = true;
        }
        Game.AwayFromKeyboardWatcher.IsPaused = is_afk_paused;

        updateCameraForGodHand();
    }

    /// <summary>
    /// Runs the PaiControl's late callbacks after every Update has finished.
    /// </summary>
    private void LateUpdate() {
        if(m_pai_control_work == null) {
            return;
        }
        m_pai_control_work.callback_late();
    }

    #endregion

    #region CPU代走

    /// <summary>
    /// On a change from on to off, a DAISOU_CANCEL warn window opens unless one already exists. The
    /// window is updated every frame until DestroyDaiuchiCancelWin or OnDestroy removes it.
    /// </summary>
    public static void updateDaiuchFlag() {
        if(IsCpuDaiuchi != IsCpuDaiuchiOld) {
            ReqCpuDaiuchi = true;
            if(!IsCpuDaiuchi && daiuchiCancelWin == null) {
                daiuchiCancelWin = new Game.Console.WarnWindow();
                if(daiuchiCancelWin != null) {
                    daiuchiCancelWin.reqWindow(Game.Console.WarnWindow.Type.DAISOU_CANCEL, daiuchiCancelTimer);
                }
            }
        }
        IsCpuDaiuchiOld = IsCpuDaiuchi;

        if(daiuchiCancelWin != null) {
            daiuchiCancelWin.update();
        }
    }

    public static void DestroyDaiuchiCancelWin() {
        if(daiuchiCancelWin != null) {
            daiuchiCancelWin.OnDestroy();
            daiuchiCancelWin = null;
        }
    }

    public static void SetDaiuchCancelTimer(float time) {
        daiuchiCancelTimer = time;
    }

    /// <summary>
    /// OK turns CPU daiuchi on, opens the finish dialog, disables the daiuchi display and logs
    /// DAISOU_ON; any other button leaves it off. The listener runs once.
    /// </summary>
    public static void RequestDaiuchStartDialog() {
        daiuchiStartDialog = new MJM.SystemUI.MessageDialog(daiuchi_mes, new MJM.SystemUI.MessageDialog.ButtonType[] { MJM.SystemUI.MessageDialog.ButtonType.OK, MJM.SystemUI.MessageDialog.ButtonType.Cancel });
        daiuchiStartDialog.OnPush.AddOnceEventListener((MJM.SystemUI.MessageDialog.ButtonType btn) => {
            if(daiuchiStartDialog != null) {
                daiuchiStartDialog.Dispose();
                daiuchiStartDialog = null;
            }
            if(btn == MJM.SystemUI.MessageDialog.ButtonType.OK) {
                IsCpuDaiuchi = true;
                RequestDaiuchFinishDialog();
                GameConsole.changeEnableDaisouDisp(false);
                GameConsole.writePlayLog(GameConsole.LogCommand.DAISOU_ON, null);
            } else {
                IsCpuDaiuchi = false;
            }
        });
    }

    /// <summary>
    /// Pushing its single button cancels daiuchi and logs DAISOU_OFF.
    /// </summary>
    private static void RequestDaiuchFinishDialog() {
        daiuchiFinishDialog = new MJM.SystemUI.MessageDialog("\u3000\u3000ＣＰＵ代走中\u3000\u3000", new MJM.SystemUI.MessageDialog.ButtonType[] { MJM.SystemUI.MessageDialog.ButtonType.FinDaiuchi });
        daiuchiFinishDialog.OnPush.AddOnceEventListener((MJM.SystemUI.MessageDialog.ButtonType btn) => {
            CancelDaiuchFinishDialog();
            GameConsole.writePlayLog(GameConsole.LogCommand.DAISOU_OFF, null);
        });
    }

    /// <summary>
    /// Turns daiuchi off and disposes both dialogs; the next Update sees the change and opens the
    /// cancel window.
    /// </summary>
    public static void CancelDaiuchFinishDialog() {
        IsCpuDaiuchi = false;
        if(daiuchiStartDialog != null) {
            daiuchiStartDialog.Dispose();
            daiuchiStartDialog = null;
        }
        if(daiuchiFinishDialog != null) {
            daiuchiFinishDialog.Dispose();
            daiuchiFinishDialog = null;
        }
    }

    /// <summary>
    /// Disposes only the start dialog, so a running daiuchi and its finish dialog stay in place.
    /// </summary>
    public static void SealDaiuchDialog() {
        if(daiuchiStartDialog != null) {
            daiuchiStartDialog.Dispose();
            daiuchiStartDialog = null;
        }
        GameConsole.changeEnableDaisouDisp(false);
    }

    public static void FreeDaiuchDialog() {
        if(!IsCpuDaiuchi) {
            GameConsole.changeEnableDaisouDisp(true);
        }
    }

    #endregion

    #region 09_カメラワーク

    public static ObjDisp.GameCamera getMainGameCamera() {
        return m_default_camera;
    }

    /// <summary>
    /// First camera component of the default GameCamera, or null when there is none.
    /// </summary>
    public static Camera getMainCamera() {
        Camera[] cameras = m_default_camera.getCameraComponents();
        if(cameras == null) {
            return null;
        }
        if(cameras.Length < 1) {
            return null;
        }
        return cameras[0];
    }

    public static Camera[] getMainCameraArray() {
        return m_default_camera.getCameraComponents();
    }

    /// <summary>
    /// Same lookup as getMainCamera, but on the backup GameCamera.
    /// </summary>
    public static Camera getOriginalMainCamera() {
        Camera[] cameras = m_backup_camera.getCameraComponents();
        if(cameras == null) {
            return null;
        }
        if(cameras.Length < 1) {
            return null;
        }
        return cameras[0];
    }

    public static GameObject getRootCameraGameObject() {
        if(m_default_camera == null) {
            return null;
        }
        return m_default_camera.getRootGameObject();
    }

    /// <summary>
    /// Ignored before Start and after OnDestroy, when no motion sound work exists.
    /// </summary>
    public static void reqSound3D(string in_name, Vector3 in_pos) {
        if(m_motion_sound_work == null) {
            return;
        }
        m_motion_sound_work.reqSound3D(in_name, in_pos);
    }

    public static bool setupCameraForGodHand(ObjDisp.TSUMO_LEVEL in_tsumo_level) {
        if(m_default_camera == null) {
            return false;
        }
        return m_default_camera.setupCameraForGodHand(in_tsumo_level);
    }

    public static void updateCameraForGodHand() {
        if(m_default_camera == null) {
            return;
        }
        m_default_camera.updateCameraForGodHand();
    }

    public static void finishCameraForGodHand() {
        if(m_default_camera == null) {
            return;
        }
        m_default_camera.finishCameraForGodHand();
    }

    /// <summary>
    /// Reports the camera's god-hand sequence; isGodHandSequence asks the PaiControl about seat 0
    /// instead.
    /// </summary>
    public static bool isCameraForGodHand() {
        if(m_default_camera == null) {
            return false;
        }
        return m_default_camera.isGodHandSequence();
    }

    public static bool isGodHandSequence() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }
        return pct.isGodHandSequence(0);
    }

    public static void resetRenderActiveFlag_Seat0() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }
        pct.resetRenderActiveFlag_Seat0();
    }

    #endregion

    #region アシスト表示

    /// <summary>
    /// Marks matching tiles in 3D and 2D. When the safe mark effect is enabled in config, it also
    /// remembers the tile for reqDahai and shows, per seat, whether the tile is safe against it.
    /// </summary>
    public static void reqAssistMark_SamePai(MJM.PaiNum in_painum) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        pct.reqAssistMark_SamePai(in_painum);
        GameConsole.reqAssistMark_SamePai(in_painum);

        if(Config.ConfigWatcher.Config.Device.SafeMarkEffectEnable) {

            Game.Player.PlayerBase pl = getRefPlayerBySeat(0);
            if(pl == null) {
                return;
            }

            safeMarkPaiNum = in_painum;
            Dictionary<NORLATEC.MahjongDefine.SeatType, bool> seatAnpaiDic = pl.bakyou.CreateSeatAnpaiDic(safeMarkPaiNum, pl.tehai);
            GameConsole.reqSafeMarkObject(seatAnpaiDic);
        }
    }

    /// <summary>
    /// The 3D marks come first, because their tile list feeds the 2D marks, and only the tiles
    /// actually drawn in 2D are marked in seat 0's hand.
    /// </summary>
    public static void reqAssistMark_Genbutsu(int in_reached_seat) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        // 3D側の現物マーカーを付け、その牌リストを取得
        List<MJM.PaiNum> genbutsu_list = pct.reqAssistMark_Genbutsu(in_reached_seat);
        // 2D側の現物マーカーを付け、表示された牌リストを取得
        List<MJM.PaiNum> drawn_genbutsu_list = GameConsole.reqAssistMark_Genbutsu(in_reached_seat, genbutsu_list);
        // 自分の手牌に反映
        pct.reqAssistMark_GenbutsuInMyTehai(drawn_genbutsu_list);
    }

    public static void reqAssistMark_Dora(MJM.PaiNum in_painum) {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        pct.reqAssistMark_Dora(in_painum);
        GameConsole.reqAssistMark_Dora(in_painum);
    }

    public static void eraseAssistMark() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        pct.eraseAssistMark();
        GameConsole.eraseAssistMark();
    }

    /// <summary>
    /// Clearing the tile stops reqDahai from reapplying the safe mark.
    /// </summary>
    public static void endSafeModeDisp() {
        safeMarkPaiNum = PaiNum.PN_NULL;
        GameConsole.endSafeModeDisp();
    }

    /// <summary>
    /// 手牌：光牌機能
    /// </summary>
    /// <param name="in_seat">判定させたい席</param>
    public static void reqPassiveAssistMark_TehaiDora(int in_seat)
    {
        // Lights every tile in the passive list in the seat's hand; for seat 0 the 2D console is
        // lit as well.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        if(!ObjDisp.PaiControlUtil.isPassiveDoraLitActive()) {
            return;
        }

        foreach(MJM.PaiNum pn in m_passive_lit_dora_list) {
            pct.reqPassiveAssistMark_TehaiDora(in_seat, pn);

            if(in_seat == 0) {
                GameConsole.reqPassiveAssistMark_Dora(pn);
            }
        }
    }

    /// <summary>
    /// 鳴き牌：光牌機能
    /// </summary>
    /// <param name="in_seat">判定させたい席</param>
    public static void reqPassiveAssistMark_NakihaiDora(int in_seat)
    {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        if(!ObjDisp.PaiControlUtil.isPassiveDoraLitActive()) {
            return;
        }

        foreach(MJM.PaiNum pn in m_passive_lit_dora_list) {
            pct.reqPassiveAssistMark_NakihaiDora(in_seat, pn);

            if(in_seat == 0) {
                GameConsole.reqPassiveAssistMark_Dora(pn);
            }
        }
    }

    /// <summary>
    /// 他家の鳴き牌から、指定の牌のオブジェクトを返します。
    /// </summary>
    /// <param name="in_painum">どの牌を探すか</param>
    public static List<GameObject> getTachaNakihaiObjectByPaiNum(MJM.PaiNum in_painum) {

        // Gathers matching meld tile objects from seats 1 to 3; the list is empty when the
        // PaiControl is missing.
        List<GameObject> gobj_list = new List<GameObject>();
        ObjDisp.PaiControl pct = getPaiControlWork ();
        if (pct != null) {
            for (int seat = 1; seat < 4; seat++) {
                List<GameObject> buf = pct.listupNakihai (seat, in_painum);
                gobj_list.AddRange (buf);
            }
        }

        return gobj_list;
    }

    #endregion

    /// <summary>
    /// 牌の表示状態を切り替えます。
    /// </summary>
    /// <param name="in_is_disp">表示</param>
    public static void changePaiDispFlag(bool in_is_disp) {
        ObjDisp.PaiControl pct = getPaiControlWork ();
        if (pct == null) {
            return;
        }
        pct.changePaiDispFlag (in_is_disp);
    }

    public static void changeInfBaseDispFlag(bool in_is_disp) {
        if(m_taku_control_work != null) {
            m_taku_control_work.changeInfBaseDispFlag(in_is_disp);
        }
    }

    /// <summary>
    /// 各席のキャラクター音声をロードします。
    /// </summary>
    public static void loadCharaVoice() {
        // When either add-on voice option is enabled, its voice lists must load before the
        // character voices, so loading runs as a global coroutine; otherwise the voices load at
        // once.
        if(m_chara_voice_info == null) {
            return;
        }
        if(Sound.SpVoiceUtil.isEnableOnConfig()
        || Sound.PlusVoiceUtil.isEnableOnConfig()) {
            GlobalSceneManager.StartGlobalCoroutine(loadVoiceInner());
        } else {
            m_chara_voice_info.loadAllCharaVoices();
        }
    }

    /// <summary>
    /// Loads the PLUS list and then the SP list, yielding one frame at a time while each is
    /// loading, and then loads all character voices.
    /// </summary>
    static System.Collections.IEnumerator loadVoiceInner() {
        if(Sound.PlusVoiceUtil.isEnableOnConfig()) {
            Sound.AddonSoundVoiceListLoader.LoadVoiceList(Sound.AddonSoundInfo.SoundGroup.PLUS_VOICE);
            while(Sound.AddonSoundVoiceListLoader.IsVoiceListLoading(Sound.AddonSoundInfo.SoundGroup.PLUS_VOICE)) {
                yield return null;
            }
        }
        if(Sound.SpVoiceUtil.isEnableOnConfig()) {
            Sound.AddonSoundVoiceListLoader.LoadVoiceList(Sound.AddonSoundInfo.SoundGroup.SP_VOICE);
            while(Sound.AddonSoundVoiceListLoader.IsVoiceListLoading(Sound.AddonSoundInfo.SoundGroup.SP_VOICE)) {
                yield return null;
            }
        }
        m_chara_voice_info.loadAllCharaVoices();
    }
    /// <summary>
    /// キャラクター音声を再生します。
    /// </summary>
    /// <param name="in_seat">対象の席</param>
    /// <param name="in_voice_id">音声の種類</param>
    public static void reqCharaVoice(int in_seat, Sound.CharaVoiceInfo.VoiceID in_voice_id) {
        if(m_chara_voice_info == null) {
            return;
        }
        m_chara_voice_info.reqVoice(in_seat, in_voice_id);
    }

    public static void setRequestOnce(){
        m_isRequestOnce = true;
    }
    public static void clearRequestOnce(){
        m_isRequestOnce = false;
    }
    public static bool checkRequestOnce(){
        return m_isRequestOnce;
    }

    /// <summary>
    /// 全席の手牌を公開する
    /// </summary>
    public static void reqTehaiOpen(bool in_flag = true) {
        // Opens or closes the hands of all four seats on the non-cutin table.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }
        for (int seat = 0; seat < 4; seat++) {
            pct.reqTehaiOpen(seat, in_flag, false);
        }
    }

    public static void reqHandErrorMode() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }
        // Once set, nothing in this class switches the PaiControl's hand error mode off again.
        pct.IsHandErrorMode = true;
    }
    public static bool isHandErrorMode() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return false;
        }
        return pct.IsHandErrorMode;
    }

    /// <summary>
    /// 捨て牌を直接上書き。
    /// </summary>
    public static void setSutehaiArrayDirect(int in_seat, MJM.PaiData[] in_paidata_array, bool in_is_for_cutin = false) {
        // Converts the tile data to pai numbers in order and forwards them to the PaiNum overload.
        PaiNum[] in_painum_array = new PaiNum[in_paidata_array.Length];
        for(int i = 0; i < in_paidata_array.Length; i++) {
            in_painum_array[i] = in_paidata_array[i].paiNum;
        }
        setSutehaiArrayDirect(in_seat, in_painum_array, in_is_for_cutin);
    }

    /// <summary>
    /// 捨て牌を直接上書き。
    /// </summary>
    public static void setSutehaiArrayDirect(int in_seat, PaiNum[] in_painum_array, bool in_is_for_cutin = false) {
        // Clears the seat's discards, adds each tile with logging off, then recalculates positions
        // for the normal or cutin table.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return;
        }

        // 捨て牌の情報をクリアする
        pct.clearSutehai(in_seat, in_is_for_cutin);

        // 捨て牌の情報を書き出す
        bool is_log = false;    // 重たすぎる
        foreach(PaiNum item in in_painum_array) {
            pct.addSutehai(in_seat, item, is_log, in_is_for_cutin);
        }

        pct.recalcTranslationDEBUG(in_seat, in_is_for_cutin);
    }

    public static MJM.PaiNum getLastSutehaiPaiNum() {
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return PaiNum.PN_NULL;
        }
        return pct.getLastSutehaiPaiNum();
    }

    /// <summary>
    /// 加槓の対象となる牌
    /// </summary>
    public static MJM.PaiNum getPaiNumToKAKAN(int in_seat) {
        // PN_NULL when the PaiControl is missing; otherwise the PaiControl's answer for the seat.
        ObjDisp.PaiControl pct = getPaiControlWork();
        if(pct == null) {
            return MJM.PaiNum.PN_NULL;
        }
        return pct.getPaiNumToKAKAN(in_seat);
    }

    public static void addNakiSetDEBUG(int in_naki_seat, int in_nakare_seat, NORLATEC.NakiType in_naki_type, ObjDisp.DispPai[] in_dpai_array) {

        if(m_pai_control_work == null) {
            return;
        }
        m_pai_control_work.addNakiSetDEBUG(in_naki_seat, in_nakare_seat, in_naki_type, in_dpai_array);
    }

    public static void recalcTranslationDEBUG(int in_seat, bool in_is_cutin) {
        if(m_pai_control_work == null) {
            return;
        }
        m_pai_control_work.recalcTranslationDEBUG(in_seat, in_is_cutin);
    }

    private static void writeLog(string in_command, int in_seat, MJM.PaiData[] in_pd_array, bool is_success) {
    }

    private static void writeLog(string in_command, int in_seat, MJM.PaiData in_pd, bool is_success) {
    }

    private static void writeLog(string in_command, int in_seat, bool is_success) {
    }
}
