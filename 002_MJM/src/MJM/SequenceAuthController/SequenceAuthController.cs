using MJM.SequenceAuthController;
using System;
using AEU = DraveBex;
using AE;
using DraveBex;
using UnityEngine;

namespace MJM.SequenceAuthController
{
    /// <summary>
    /// 基本的に１つのエフェクトを処理する
    /// </summary>
    public class SequenceAuthController : IDisposable
    {
        //名前
        protected string logName = string.Empty;

        //【重要】ログユーザ
        protected string logUser = "devuser";

        //スキップ
        protected bool skipEnable = false;

        //デバッグ情報
        protected string debugMessage = string.Empty;

        //AhhController
        protected AuthController authController = new AuthController();

        //SequenceManager
        protected SequenceManager manager = new SequenceManager();

        //デバッグパラメータSAVE/LOAD
        protected DebugParamSaveLoad debugParam = new DebugParamSaveLoad();

        //デバッグタイムレコード
        protected DebugTimeRecord debugRecord = new DebugTimeRecord();

        //--メインオーセンティックエフェクト（AE）プレイヤー
        public AEPlayer MainAuth
        {
            get
            {
                return this.authController.authPlayer;
            }
        }

        //--シーケンス番号
        protected int sequence = 0;

        //--次のスキップ時間。
        protected float nextSkipTime = 0f;

        //--終了フラグ
        public virtual bool IsFinish { get; protected set; }

        public SequenceAuthController(bool skipEnable)
        {
            this.sequence = 0;
            this.skipEnable = skipEnable;
            this.logName = string.Empty;
            this.logName = GetType().Name + "_" + logUser + ".log";
            writeLog("start", false);
            this.IsFinish = false;
        }

        public virtual void Dispose()
        {
            this.authController.Dispose();
            writeLog("dispose", false);
        }

        public virtual void OnEntry()
        {
            authController.Start();
            if (skipEnable == true) {
                SkipManager.SetSkip(onSkip);
                // autoNextSeq ends up true on both branches, so the sequence finishes as soon as
                // the main player stops playing.
                autoNextSeq = true;
            } else {
                SkipManager.SetVisible(false);
                autoNextSeq = true;
            }
        }

        public virtual void OnExit()
        {
            this.Dispose();
        }

        #region UPDATE GUI
        public virtual void OnUpdate()
        {
            if (IsFinish == true) return;

            if (this.autoNextSeq == true) {
                if (MainAuth != null) {
                    // Any state other than Playing, including a pause, stops the main player and
                    // finishes the sequence.
                    if (MainAuth.playState != PlayState.Playing) {
                        MainAuth.Stop();
                        this.IsFinish = true;
                    }
                }
                else {
                    // With no main player at all, the sequence finishes on the first update.
                    this.IsFinish = true;
                }
            }

            //--シーケンス番号を更新
            sequenceUpdate();
        }


        protected bool autoNextSeq = false;

        public virtual void OnGUI()
        {
            if (IsFinish == true) return;
        }

        /*
         * 左上に情報を表示
         */
        protected virtual void debugDisp()
        {
            //--背景付の変数テキストを表示
            GUIStyle guiS = new GUIStyle(GUI.skin.box);
            guiS.alignment = TextAnchor.UpperLeft;
            guiS.fontStyle = FontStyle.Bold;
            Vector2 guiSize = guiS.CalcSize(new GUIContent(debugMessage));
            Rect guiR = new Rect(1f / 48f * Screen.width, 1f / 32f * Screen.height, guiSize.x, guiSize.y);
            GUI.Box(guiR, debugMessage, guiS);
        }
        #endregion

        #region event -- skip
        protected virtual void onSkip(System.Object sender)
        {
            if (MainAuth != null) {
                // No effect once playback has passed the next skip point; nextSkipTime comes from
                // sequenceUpdate.
                if (nextSkipTime < MainAuth.currentTime) {
                    return;
                }
                MainAuth.Seek(nextSkipTime);
                if (MainAuth.playState != PlayState.Playing) {
                    IsFinish = true;
                    writeLog("skip end", false);
                }
                else {
                    writeLog("skip seq [" + sequence + "]", false);
                }
            }
        }
        #endregion

        #region sequencemanager
        /// <summary>
        /// Per frame: wait out the first-update delay, run Entry once, then Update; when Update
        /// returns true, Exit decides whether the whole sequence is done.
        /// </summary>
        protected void onUpdateSequenceManager()
        {
            if (IsFinish == true) return;
            //--フレームの初回アップデートでは何もしない。
            if (manager.Wait1stUpdate()) {
                return;
            }
            //--エントリー呼び出し
            if (manager.Entry()) {
                writeLog("Sequence" + sequence + ": Entry", false);
            }
            //--アップデート呼び出し
            if (manager.Update()) {
                writeLog("Sequence" + sequence + ": Exit", false);
                //--次のシーケンスに行く前に終了呼び出し
                if (manager.Exit()) {
                    writeLog("SequenceFinish", false);
                    this.IsFinish = true;
                }
                return;
            }
        }
        #endregion

        public void writeLog(string message, bool trace = false)
        {
            // Empty names or messages are ignored.
            if (logName == string.Empty || message == string.Empty) return;
        }
        private void makeDebugMessage()
        {
            debugMessage = "SEQ:" + sequence + "\n";
            if (MainAuth) {
                debugMessage += string.Format("TIME:{0:F2}\n", MainAuth.currentTime);
                // manager.endTime is -1 until StartRestTime is called, so the rest line appears
                // only while a timer is running.
                float restTime = manager.endTime - Time.time;
                if (restTime > 0f) {
                    debugMessage += string.Format("REST_TIME:{0:F2}\n", restTime);
                }
                for (int i = 0; i < this.authController.skipMarkers.Count; i++) {
                    debugMessage += string.Format("{0:F2} {1}\n", this.authController.skipMarkers[i].time, this.authController.skipMarkers[i].name);
                }
                debugMessage += string.Format("{0:F2} END\n", MainAuth.endTime);
            }
        }

        private void onAuthPlayEnd(System.Object sender)
        {
            var player = sender as AEPlayer;
            if (player == null) return;
            player.PlayEnd -= new AEU.EventHandler(onAuthPlayEnd);
            AEItemCreator.DestroyAEPlayer(player);
        }

        protected void sequenceUpdate()
        {
            if (this.MainAuth == null) return;

            if (this.MainAuth.playState != AEU.PlayState.Playing) return;

            float skipTime = -1f;
            int count;
            // count becomes the index of the first skip marker still ahead of the current time,
            // and that index is the sequence number. This assumes the markers are in ascending
            // time order.
            for (count = 0; count < this.authController.skipMarkers.Count; count++) {
                MarkerData data = this.authController.skipMarkers[count];
                if (data.time > this.MainAuth.currentTime) {
                    skipTime = data.time;
                    break;
                }
            }
            // With no marker ahead, the next skip goes to the end and the sequence number equals
            // the marker count.
            if (count == this.authController.skipMarkers.Count) {
                skipTime = MainAuth.endTime;
            }

            sequence = count;
            nextSkipTime = skipTime;
        }

        /// <summary>
        /// GC.Collectを呼び出して所用時間を返す
        /// </summary>
        protected float callGCCollect(string name)
        {
            // Returns seconds spent in a full collection; memory is sampled before and after the
            // collection.
            float startTime = Time.realtimeSinceStartup;
            long m1 = System.GC.GetTotalMemory(false);
            System.GC.Collect();
            long m2 = System.GC.GetTotalMemory(false);
            float endTime = Time.realtimeSinceStartup;

            long a = m1 - m2;
            return endTime - startTime;
        }
    }
}
