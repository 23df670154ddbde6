using MJM;
using MJM.SequenceAuthController;
using BribeVex;
using System;
using System.Collections.Generic;
using UnityEngine;
using AEU = DraveBex;

/*------------------------------------------------------------------------------
 * 席番号設置
 *----------------------------------------------------------------------------*/

namespace Result.ResultDani {

    internal class SekibanDisplay : IDisposable {

        private enum Priority {
            Base,
            PartsStart,
            Outer,
            Inner,
            Hole,
            Ball,
            Dani,
            InOutFlash,
            Max,
        }

        private int basePriority;
        private float ofsX;

        // 席の枠の数
        private const int maxHoleNum = 18;

        private const float addSeDelay = 0.5f;
        private const float subSeDelay = 1.0f;

        // シーケンス動作
        private enum Sequence {
            START,

            IDLE,       // 動作用

            ADD_BALL,   // 玉の出現

            LV_UP,      // 昇段、降段

            MAX,
        }

        private int sequence;

        // ログファイル名
        private const string logName = "SekibanDisplay_dev.log";

        SekibanStatus sekibanStatus;  // 席番オブジェクトの現在のステータス
        SekibanStatus renewStatus;
        int nowGenNum;

        GetBallDisplay getBallDisplay;

        SekibanParts sekibanParts;
        SekibanParts afterSekibanParts;

        private SequenceManager manager = new SequenceManager();
        private AuthController authController = new AuthController();
        private List<AuthParam> partsAuthParams = new List<AuthParam>();
        private AuthParam mainAuthParam = new AuthParam(DraveBex.FileSets.RESULT.SEKIBAN.CompList.LEVEL_UP_AE,
            0,                       // Priority
            AEU.WrapMode.Once,  // プレイモード
            true, false);               // メインオブジェクトか？

        private AuthParam[] commonParts = {
            new AuthParam(DraveBex.FileSets.RESULT.SEKIBAN.CompList.CLASS_CHANGE_AE,
                (int)Priority.InOutFlash, AEU.WrapMode.Once, false, false),
            new AuthParam(DraveBex.FileSets.RESULT.SEKIBAN.CompList.SEKIBAN_IN,
                (int)Priority.InOutFlash, AEU.WrapMode.Once, false, false),
            new AuthParam(DraveBex.FileSets.RESULT.SEKIBAN.CompList.GAUGE_IN,
                (int)Priority.InOutFlash, AEU.WrapMode.Once, false, false),
        };

        private DaniActSeTbl[] levelUpSe = {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_SEKIBAN_OUT, 0.0f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_SEKIBAN_IN, 1.5f),
            new DaniActSeTbl(Sound.SoundDefines.RESUTL_SE_SEKIBAN_DANI_UP, 1.3f),
        };

        private DaniActSeTbl[] classChangeSe = {
            new DaniActSeTbl(Sound.SoundDefines.RESUTL_SE_SEKIBAN_BALL_OUT_OUTER, 0.0f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_SEKIBAN_OUT, 0.2f),
            new DaniActSeTbl(Sound.SoundDefines.RESUTL_SE_SEKIBAN_BALL_ROLL, 1.1f),
            // 3.3f, 3.4f, 3.5f の3つ細かくずらしているのは、3つのseableが
            // FIFOで上から順に出る。必ず同じタイミングで発生するので少しずらし、
            // 正常な音が出るようにしている。
            new DaniActSeTbl(Sound.SoundDefines.RESUTL_SE_SEKIBNA_BALL_IN, 3.3f),
            new DaniActSeTbl(Sound.SoundDefines.RESUTL_SE_SEKIBNA_BALL_IN, 3.4f),
            new DaniActSeTbl(Sound.SoundDefines.RESUTL_SE_SEKIBNA_BALL_IN, 3.5f),
        };

        private DaniActSeTbl[] levelDownSe = {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_SEKIBAN_OUT, 0.0f),
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_SEKIBAN_IN, 1.5f),
        };

        private DaniActSeTbl[] disappearSe = {
            new DaniActSeTbl(Sound.SoundDefines.RESULT_SE_SEKIBAN_OUT, 0.0f),
        };


        public int AddGenNum { get; private set; }

        public int NowGenNum { get { return nowGenNum; } }
        public int TotalGen { get { return sekibanStatus.TotalGen; } }

        public int GetBasePriority { get { return basePriority; } }
        public int GetMaxPriority { get { return basePriority + (int)Priority.Max - 1; } }


        public bool IsFinish { get; private set; }

        public bool IsAddFinish {
            get {
                if (IsFinish) {
                    return true;
                } else if (sequence == (int)Sequence.IDLE
                        && AddGenNum == 0) {
                    return true;
                }
                return false;
            }
        }

        public bool IsMiniToBigFinish { get; private set; }

        public bool IsUp {
            get {
                if (nowGenNum == sekibanStatus.TotalGen) {
                    return true;
                }
                return false;
            }
        }

        public bool IsDown {
            get {
                if (nowGenNum == 0) {
                    return true;
                }
                return false;
            }
        }

        public bool IsDown10Dan {
            get {
                if (IsDown) {
                    DaniData downDani = new DaniData(sekibanStatus.Dani.daniLevel);
                    downDani.DaniDown();
                    if (DaniData.GetDaniType(downDani.daniLevel) == DaniType.NORMAL) {
                        return true;
                    }
                }
                return false;
            }
        }


        public SekibanDisplay(SekibanStatus status, int priority, DaniData afterDani = null) {
            //-----------------------------
            // 初期化処理
            //----------------------------

            // メンバへの代入
            sekibanStatus = status;
            nowGenNum = status.GenNum;
            basePriority = priority;

            sekibanParts = new SekibanParts(authController, false);
            afterSekibanParts = new SekibanParts(authController, true);

            makeAuthParam(sekibanParts, sekibanStatus.Dani, afterDani);
        }



        /// <summary>
		/// IDisposable の実装。
		/// </summary>
		public void Dispose() {
            authController.Dispose();

            return;
        }

        /// <summary>
		/// 表示/非表示を設定します。この初回設定を行わない限り動画は再生されることはありません。
		/// </summary>
		public void Disp(bool dispFlag) {
            authController.Disp(dispFlag);

            return;
        }

        public int RequestAdd(int addGen, GetBallDisplay getBallDisplay) {
            IsFinish = false;
            this.getBallDisplay = getBallDisplay;

            // 加算幻球数chk
            int restGen = 0;
            if (nowGenNum + addGen > sekibanStatus.TotalGen) {
                restGen = (nowGenNum + addGen) - sekibanStatus.TotalGen;
            } else if (nowGenNum + addGen < 0) {
                restGen = nowGenNum + addGen;
            }
            addGen = addGen - restGen;

            AddGenNum = addGen;

            manager.SetNext(entryAddBall, updateAddBall, exitAddBall);

            // Log
            writeLog(string.Format("AddGen {0}, restGen {1}", AddGenNum, restGen));

            return restGen;
        }

        public void SkipAdd() {
            int setNum = getBallDisplay.Num - AddGenNum;
            getBallDisplay.SetGetBall(setNum);

            while (AddGenNum != 0) {
                if (AddGenNum > 0) {
                    AddGenNum--;
                    nowGenNum++;
                    sekibanParts.SetBallStatus(nowGenNum, BallStatus.In);
                    writeLog(string.Format("Add Genkyu No.{0}", nowGenNum));
                } else if (AddGenNum < 0) {
                    sekibanParts.SetBallStatus(nowGenNum, BallStatus.Out);
                    writeLog(string.Format("Sub Genkyu No.{0}", nowGenNum));
                    AddGenNum++;
                    nowGenNum--;
                }
            }
            exitAddBall();
            writeLog("Skip Add");
        }

        public bool IsClassChagne {
            get {
                DaniClassColor beforeDaniClass = DaniData.GetDaniClassColor(sekibanStatus.Dani.daniLevel);
                DaniData afterDani = new DaniData(sekibanStatus.Dani.daniLevel);
                if (IsUp) {
                    afterDani.DaniUp();
                } else if (IsDown) {
                    afterDani.DaniDown();
                }
                DaniClassColor afterDaniClass = DaniData.GetDaniClassColor(afterDani.daniLevel);

                if (beforeDaniClass != afterDaniClass) {
                    return true;
                }
                return false;
            }
        }

        public void RequestLevelUpDown(SekibanStatus upStatus) {
            renewStatus = upStatus;

            if (IsUp) {
                if (IsClassChagne) {
                    setClassChange(sekibanStatus, renewStatus);
                } else {
                    setLevelUp(renewStatus);
                }
            } else if (IsDown) {
                setLevelDown(sekibanStatus, renewStatus);
            } else {
                writeLog("Error!:Not LvUP nor LnDown in RequestLevelUpDown.", true);
            }

            manager.SetNext(entryLevelUp, updateLevelUp, exitLevelUp);

            // Log
            IsFinish = false;
            if (renewStatus != null) {
                writeLog("[RequestLevelUp]" + renewStatus.ToString());
            }
        }

        public void EndLevelUpDown() {
            if (renewStatus == null) {
                writeLog("renewStatus is null in EndLevelUpDown.");
                return;
            }

            if (sekibanParts != null) {
                sekibanParts.Reset();
            }
            if (afterSekibanParts != null) {
                afterSekibanParts.Reset();
            }

            sekibanParts = afterSekibanParts;
            sekibanStatus = renewStatus;
            nowGenNum = sekibanStatus.GenNum;

            AddGenNum = 0;

            authController.authPlayer.Seek(0.0f);
            authController.authPlayer.Pause();

            setSekiban(sekibanStatus);

            DraveBex.AEPlayer player = authController.getAuthPartsPlayer(
                    DraveBex.FileSets.RESULT.SEKIBAN.CompList.CLASS_CHANGE_AE, string.Empty);
            if (player != null) {
                authController.destroyAuthParts(
                    DraveBex.FileSets.RESULT.SEKIBAN.CompList.CLASS_CHANGE_AE, string.Empty);
            }
            manager.SetNext(entryStart, null, exitStart);
        }

        public void RequestAppear() {
            authController.authPlayer.Play();
            DaniActSeUtility.RequestSeTable(levelUpSe);
        }

        public void RequestDisappear() {
            RequestLevelUpDown(null);

            writeLog("[RequestDisappear]");
        }

        public void RequestChange() {
            DraveBex.AEPlayer chagePlayer = authController.requestOrGetAuthParts(
                    DraveBex.FileSets.RESULT.SEKIBAN.CompList.SEKIBAN_IN, string.Empty, SnapMode.None);
            // 立ち上がりのちらつき防止
            chagePlayer.videoActive = true;
            chagePlayer.transform.localPosition = new Vector3(
                    chagePlayer.transform.localPosition.x - ofsX,
                    chagePlayer.transform.localPosition.y,
                    chagePlayer.transform.localPosition.z);

            chagePlayer.CompositionMarker += (sender, comp, marker) => {
                if (marker.comment == "CHANGE") {
                    authController.Disp(true);
                    IsMiniToBigFinish = true;
                }
            };
            IsMiniToBigFinish = false;
        }

        public bool IsFinishtLevelUpDown() {
            if (IsFinish && sequence == (int)Sequence.LV_UP) {
                return true;
            }
            return false;
        }

        public void Prepare() {
            // 幻球オブジェクトのロード
            if (!DraveBex.FileSets.RESULT.SEKIBAN.IsLoaded) {
                writeLog("Error!: Data is not loaded in SekibanDisplay.", true);
                return;
            }

            // 設定
            authController.setAuthParams(
                DraveBex.FileSets.RESULT.SEKIBAN.FileSet,      // ファイル名
                mainAuthParam,              // メインパラメータ
                partsAuthParams.ToArray(),  // パーツパラメータ
                basePriority + 1,           // ベースプライオリティ
                null);                      // AEAuthScreenManager.スクリーンマネージャー
        }

        public void Start(bool appear = false) {
            // 開始
            authController.Start();
            setSekiban(sekibanStatus, appear);

            // シーケンス登録
            manager.SetNext(entryStart, null, exitStart);
        }

        public void Update() {
            //------------------------
            // シーケンス切者
            //------------------------
            // syncWait機能は使わず自前でwaitする

            //------------------------
            // 終了チェック
            //------------------------
            if (IsFinish) {
                return;
            }
            if (manager.Wait1stUpdate()) {
                return;
            }

            //------------------------
            // シーケンス制御
            //------------------------
            if (manager.Entry()) {
                writeLog("Sequence" + sequence + ": Entry");
            }
            if (manager.Update()) {
                writeLog("Sequence" + sequence + ": Exit");
                if (manager.Exit()) {
                    writeLog("SequenceFinish");
                    IsFinish = true;
                }
            }
        }

        public void SetOffset(float x, float y) {
            if (authController.authPlayer == null) {
                return;
            }

            Vector3 localPosition = authController.authPlayer.transform.localPosition;
            ofsX = x;
            localPosition.x += x;
            localPosition.y += y;

            authController.authPlayer.transform.localPosition = localPosition;
            return;
        }

        public void SetScale(float scale) {
            if (authController.authPlayer == null) {
                return;
            }

            Vector3 v = authController.authPlayer.transform.localScale;
            v *= scale;
            authController.authPlayer.transform.localScale = v;
            return;
        }

        // 状態
        private void entryStart() {
            sequence = (int)Sequence.START;

            return;
        }

        private bool exitStart() {
            manager.SetNext(entryIdle, updateIdle, exitIdle);
            return false;
        }


        // 状態
        private void entryIdle() {
            sequence = (int)Sequence.IDLE;

            return;
        }

        private bool updateIdle() {
            return false;
        }

        private bool exitIdle() {
            return false;
        }

        // 状態
        private void entryAddBall() {
            sequence = (int)Sequence.ADD_BALL;

            return;
        }

        // 状態
        private bool updateAddBall() {
            if (!isBallAction()) {
                if (AddGenNum > 0) {
                    AddGenNum--;
                    nowGenNum++;
                    sekibanParts.SetBallStatus(nowGenNum, BallStatus.In);
                    if (getBallDisplay != null) {
                        getBallDisplay.SetSekibanAdd(0.0f);
                    }
                    SoundManager.requestSceneSE(Sound.SoundDefines.RESUTL_SE_SEKIBNA_BALL_IN,
                            SoundManager.SourceCategory.SE_2D, false, addSeDelay);
                    writeLog(string.Format("Add Genkyu No.{0}", nowGenNum));
                } else if (AddGenNum < 0) {
                    sekibanParts.SetBallStatus(nowGenNum, BallStatus.Out);
                    writeLog(string.Format("Sub Genkyu No.{0}", nowGenNum));
                    AddGenNum++;
                    nowGenNum--;
                    if (getBallDisplay != null) {
                        getBallDisplay.SetSekibanSub(0.0f);
                    }
                    SoundManager.requestSceneSE(Sound.SoundDefines.RESUTL_SE_SEKIBNA_BALL_OUT,
                            SoundManager.SourceCategory.SE_2D, false, subSeDelay);
                } else {
                    writeLog("finish updateAddBall");
                    return true;
                }
            }
            return false;
        }

        private bool exitAddBall() {
            manager.SetNext(entryIdle, updateIdle, exitIdle);
            return false;
        }





        // 状態
        private void entryLevelUp() {
            sequence = (int)Sequence.LV_UP;

            return;
        }

        // 状態
        private bool updateLevelUp() {
            AEU.PlayState playState;
            if (IsClassChagne && IsUp) {
                DraveBex.AEPlayer classPlayer = authController.requestOrGetAuthParts(
                        DraveBex.FileSets.RESULT.SEKIBAN.CompList.CLASS_CHANGE_AE, string.Empty, SnapMode.None);
                if (classPlayer == null) {
                    return true;
                }
                playState = classPlayer.playState;
            } else {
                playState = authController.authPlayer.playState;
            }

            if (playState != AEU.PlayState.Playing) {
                return true;
            }
            return false;
        }

        private bool exitLevelUp() {
            return true;
        }




        protected void writeLog(string message, bool trap = false) {
            if (message == string.Empty) {
                return;
            } else if (trap) {
#if UNITY_EDITOR
                Debug.LogAssertion(message + " MSID:" + SpAPI.GetMSID() + " MatchNo:" + SpAPI.GetMatchNo());
#endif
                return;
            }
#if UNITY_EDITOR
            Debug.Log(message);
#endif
        }
        


        private void makeAuthParam(
            SekibanParts oneSekiban,
            DaniData beforeDani,
            DaniData afterDani = null) {
            mainAuthParam.priority += basePriority;

            for (int i = 0; i < commonParts.Length; i++) {
                partsAuthParams.Add(commonParts[i]);
            }

            // 枠-前
            string beforeInnerName = oneSekiban.GetInnerCompName(beforeDani);
            string beforeOuterName = oneSekiban.GetOuterCompName(beforeDani);
            if (beforeInnerName != string.Empty && beforeOuterName != string.Empty) {
                partsAuthParams.Add(
                    new AuthParam(beforeInnerName,
                        (int)Priority.Inner,
                        AEU.WrapMode.Once,
                        false,
                        false));

                partsAuthParams.Add(
                    new AuthParam(beforeOuterName,
                        (int)Priority.Outer,
                        AEU.WrapMode.Once,
                        false,
                        false));
            }
            // 枠-後
            string afterInnerName = oneSekiban.GetInnerCompName(afterDani);
            string afterOuterName = oneSekiban.GetOuterCompName(afterDani);
            if (afterInnerName != string.Empty && afterOuterName != string.Empty) {
                partsAuthParams.Add(
                    new AuthParam(afterInnerName,
                        (int)Priority.Inner,
                        AEU.WrapMode.Once,
                        false,
                        false));

                partsAuthParams.Add(
                    new AuthParam(afterOuterName,
                        (int)Priority.Outer,
                        AEU.WrapMode.Once,
                        false,
                        false));
            }

            // 玉と穴
            for (int i = 0; i < maxHoleNum; i++) {
                // 玉-前
                string holeName = oneSekiban.HoleCompName;
                string beforeBallName = oneSekiban.GetBallCompName(beforeDani);
                if (beforeBallName != string.Empty) {
                    partsAuthParams.Add(
                        new AuthParam(beforeBallName,
                            (int)Priority.Ball,
                            AEU.WrapMode.Once,
                            true,
                            false));
                }

                partsAuthParams.Add(
                    new AuthParam(holeName,
                        (int)Priority.Hole,
                        AEU.WrapMode.Once,
                        true,
                        false));
                // 玉-後
                string afterBallName = oneSekiban.GetBallCompName(afterDani);
                if (afterBallName != string.Empty) {
                    partsAuthParams.Add(
                        new AuthParam(afterBallName,
                            (int)Priority.Ball,
                            AEU.WrapMode.Once,
                            true,
                            false));
                }
                partsAuthParams.Add(
                    new AuthParam(holeName,
                        (int)Priority.Hole,
                        AEU.WrapMode.Once,
                        true,
                        false));

            }

            // 段位-前
            string beforeDaniName = oneSekiban.GetClassCompName(beforeDani);
            string afterDaniName = oneSekiban.GetClassCompName(afterDani);
            if (beforeDaniName != string.Empty) {
                partsAuthParams.Add(
                    new AuthParam(beforeDaniName,
                        (int)Priority.Dani,
                        AEU.WrapMode.Once,
                        true,
                        false));
            }
            // 段位-後
            if (afterDaniName != string.Empty) {
                partsAuthParams.Add(
                    new AuthParam(afterDaniName,
                        (int)Priority.Dani,
                        AEU.WrapMode.Once,
                        true,
                        false));
            }
        }

        private void setSekiban(SekibanStatus setParam, bool appear = false) {
            string innerPos = "OUT_SEKIBAN__POS";
            string outerPos = "SMALL_SEKIBAN__POS";
            string setPos = "CLASS_NOW__POS";
            if (appear) {
                innerPos = "IN_SEKIBAN__POS";
                outerPos = "IN_SEKIBAN__POS";
                setPos = "CLASS_NEXT__POS";
            }
            sekibanParts.SetInner(setParam.Dani, outerPos);
            sekibanParts.SetOuter(setParam.Dani, innerPos);
            sekibanParts.SetClass(setParam.Dani, setPos);

            sekibanParts.SetBallInner(setParam,
                outerPos, outerPos);
            sekibanParts.SetBallOuter(setParam,
                innerPos, innerPos);
            writeLog("setSekiban " + setParam.ToString());
        }

        private bool isBallAction() {
            DraveBex.AEPlayer ballPlayer = null;
            for (int i = 0; i < sekibanStatus.TotalGen; i++) {
                ballPlayer = sekibanParts.GetBallPlayer(i + 1);
                if (ballPlayer == null) {
                    continue;
                }

                if (ballPlayer.playState == AEU.PlayState.Playing) {
                    return true;
                }
            }
            return false;
        }

        private void setLevelUp(SekibanStatus upStatus) {
            afterSekibanParts.SetOuter(upStatus.Dani, "IN_SEKIBAN__POS");
            afterSekibanParts.SetBallOuter(upStatus,
                "IN_SEKIBAN__POS", "IN_SEKIBAN__POS");

            afterSekibanParts.SetClass(upStatus.Dani, "CLASS_NEXT__POS");

            authController.authPlayer.Play();
            DaniActSeUtility.RequestSeTable(levelUpSe);
        }

        private void setClassChange(SekibanStatus before, SekibanStatus after) {
            DraveBex.AEPlayer classPlayer = authController.requestOrGetAuthParts(
                DraveBex.FileSets.RESULT.SEKIBAN.CompList.CLASS_CHANGE_AE, string.Empty, SnapMode.None);
            if (classPlayer == null) {
                writeLog("Error!:class change auth is null", true);
                return;
            }

            SekibanParts.SnapInfo snapInner = new SekibanParts.SnapInfo("OUT_SEKIBAN__POS", classPlayer);
            SekibanParts.SnapInfo snapOuter = new SekibanParts.SnapInfo("IN_SEKIBAN__POS", classPlayer);
            SekibanParts.SnapInfo snapClass = new SekibanParts.SnapInfo("OUTBALL__POS", classPlayer);

            sekibanParts.ReSnap(snapInner, snapInner, snapInner, snapInner, snapInner,
                snapClass, snapInner);
            afterSekibanParts.SetInner(after.Dani, snapOuter);
            afterSekibanParts.SetOuter(after.Dani, snapOuter);
            afterSekibanParts.SetClass(after.Dani, snapOuter);

            SekibanStatus interiorOutStatus = new SekibanStatus(after.Dani, 0,
                after.InnerGen, after.OuterGen);
            afterSekibanParts.SetBallInner(interiorOutStatus, snapOuter, snapOuter);
            afterSekibanParts.SetBallOuter(interiorOutStatus, snapOuter, snapOuter);

            classPlayer.CompositionMarker += (sender, comp, marker) => {
                if (marker.comment == "BALL_FIFO") {
                    for (int ballID = 1; ballID <= before.TotalGen; ballID++) {
                        DraveBex.AEPlayer ballPlayer = sekibanParts.GetBallPlayer(ballID);
                        SekibanUtility.SetBallStatus(BallStatus.Non, ballPlayer);
                    }

                    for (int ballID = 1; ballID <= after.InnerGen; ballID++) {
                        DraveBex.AEPlayer ballPlayer = afterSekibanParts.GetBallPlayer(ballID);
                        SekibanUtility.SetBallStatus(BallStatus.In, ballPlayer);
                    }
                }
            };

            classPlayer.Play();

            DaniActSeUtility.RequestSeTable(classChangeSe);
        }

        private void setLevelDown(SekibanStatus before, SekibanStatus after) {
            // 全段位移動なので、全削除
            sekibanParts.ReSnap(new SekibanParts.SnapInfo("OUT_SEKIBAN__POS", null));

            if (after != null) {
                afterSekibanParts.SetInner(after.Dani, "IN_SEKIBAN__POS");
                afterSekibanParts.SetOuter(after.Dani, "IN_SEKIBAN__POS");
                afterSekibanParts.SetClass(after.Dani, "IN_SEKIBAN__POS");

                afterSekibanParts.SetBallInner(after, "IN_SEKIBAN__POS", "IN_SEKIBAN__POS");
                afterSekibanParts.SetBallOuter(after, "IN_SEKIBAN__POS", "IN_SEKIBAN__POS");
            }

            AE.ILayer flash = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "light_flash");
            AE.ILayer cutline = DraveBex.AEFunctions.FindLayer(authController.authPlayer, "cut_line_wipe");
            flash.videoActive = false;
            cutline.videoActive = false;

            // ダウン時は全て吸収して入れ替え
            authController.authPlayer.Play();

            if (after != null) {
                DaniActSeUtility.RequestSeTable(levelDownSe);
            } else {
                DaniActSeUtility.RequestSeTable(disappearSe);
            }
        }
    }

    public class SekibanStatus {
        public DaniData Dani;
        public int GenNum;
        public int InnerGen;
        public int OuterGen;

        public SekibanStatus(DaniData dani, int gen, int innerGen, int outerGen) {
            Dani = dani;
            GenNum = gen;
            InnerGen = innerGen;
            OuterGen = outerGen;
        }

        public int TotalGen { get { return InnerGen + OuterGen; } }

        public override string ToString() {
            return string.Format("Dani:{0}, GenNum:{1}, InnerGen:{2}, OuterGen:{3}",
                Dani.ToString(), GenNum, InnerGen, OuterGen);
        }
    }

    public static class SekibanStatusUtill {

        public static SekibanStatus MakeStatus(DaniData nowDani, int sumGenNum,
                                               HighDaniEvent.HighDaniList[] borderList,
                                               string logFilename = "") {
            HighDaniEvent.HighDaniList border = GetBorder(nowDani, borderList, logFilename);

            return MakeStatus(nowDani, sumGenNum, border, logFilename);
        }

        public static SekibanStatus MakeStatus(DaniData nowDani, int sumGenNum,
                                                HighDaniEvent.HighDaniList border,
                                                 string logFilename = "") {
            // 境界の一覧を割り出して、新規に作成して返す
            if (border == null) {
                return null;
            }

            // 段位に依存した幻球数
            int genNum = sumGenNum - border.demotion;
            if (genNum < 0 || genNum > border.innerGen + border.outerGen) {
                trapWriteLog(string.Format("Error!:sumGenNum:{0} is illigal, border is {1}",
                        sumGenNum, border.ToString()), logFilename);
                string error = "SekibanStatus 段位と幻球数が合わない(段位:" + nowDani.ToString() +
                    " 幻球数:" + sumGenNum + " 適正数:" + border.demotion + "-" +
                    (border.demotion + border.innerGen + border.outerGen) +
                    ") MSID:" + SpAPI.GetMSID() + " MatchNo:" + SpAPI.GetMatchNo();
                throw new ArgumentException(error);
            }

            return new SekibanStatus(nowDani, genNum, border.innerGen, border.outerGen);
        }

        public static HighDaniEvent.HighDaniList GetBorder(DaniData dani,
                                                           HighDaniEvent.HighDaniList[] borderList,
                                                           string logFilename = "") {
            // 全体の境界の一覧
            int index = (int)dani.daniLevel - 20;
            if (index < 0 || index >= borderList.Length) {
                trapWriteLog("Error!:nowDani is out of range " + dani.ToString(), logFilename);
                return null;
            }

            return borderList[index];
        }

        public static int GetDownSumGenNum(DaniData afterDani,
                                           HighDaniEvent.HighDaniList[] borderList,
                                           string logFilename = "") {
            // 降段用。戻る段位の上昇境界幻球数ー今の段位の下降境界幻球数をを返す

            HighDaniEvent.HighDaniList before = GetBorder(afterDani, borderList, logFilename);

            DaniData nextDani = new DaniData(afterDani.daniLevel);
            nextDani.DaniUp();
            HighDaniEvent.HighDaniList after = GetBorder(nextDani, borderList, logFilename);

            if (before == null || after == null) {
                //  段位のボーダーが取れなかった時
                return 0;
            }

            int sumGenNum = before.promotion - (after.innerGen * 2);
            if (sumGenNum < 0) {
                trapWriteLog("Error!:sumGenNum is minus in GetDownSumGenNum", logFilename);
                return 0;
            }

            return sumGenNum;
        }

        private static void trapWriteLog(string message, string logFilename) {
            if (logFilename == string.Empty) {
                return;
            }
#if UNITY_EDITOR
            UnityEngine.Debug.Log(message);
#endif
        }
    }

    public static class SekibanUtility {

        const float ballPlayTime = 3.0f;

        public static void SetBallStatus(BallStatus status, DraveBex.AEPlayer ballPlayer) {
            if (ballPlayer == null) {
                return;
            }
            ballPlayer.videoActive = true;
            switch (status) {
            case BallStatus.Stop:
                ballPlayer.endTime = ballPlayTime;
                ballPlayer.Seek(1.5f);
                ballPlayer.Pause();
                break;

            case BallStatus.In:
                // 入るまでは指定フレーム分まで
                // inで止まっているところがouに見えるので調整
                ballPlayer.endTime = 1.56f;
                ballPlayer.Seek(0.0f);
                ballPlayer.Play();
                break;

            case BallStatus.Out:
                ballPlayer.endTime = ballPlayTime;
                ballPlayer.Seek(0.6f);
                ballPlayer.Play();
                break;

            case BallStatus.Non:
            default:
                ballPlayer.videoActive = false;
                break;
            }
        }
    }
}
