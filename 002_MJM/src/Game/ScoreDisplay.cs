using System;
using System.Collections.Generic;
using System.Linq;
using AE;
using AEU = DraveBex;
using DraveBex;
using AEWidget.Footage;
using MJM;
using MJM.Avatar;
using MJM.CardItem;
using MJM.SequenceAuthController;
using ObjDisp;
using BribeVex;
using UnityEngine;

namespace Game
{

    public class ScoreDisplay : SequenceAuthController
    {
        const float waitFaceInSec = 32.0f / 60.0f; //!< フェイスイン後の待ち時間
        const float waitScoreDispSec = 1f; //!< 点数表示後の待ち時間
        const float moveScoreSec = 1f / 2f; //!< 点数移動演出時間
        const float restTimeMoveScoreSec1st = 70.0f / 60.0f; //!< 点数移動間の待ち時間(初回のみ)
        const float restTimeMoveScoreSec = 1f / 2f; //!< 点数移動間の待ち時間
        const float centerRefleshSec = 1f / 10f; //!< 中央点数更新間隔

        const float waitMoveRankSec = 1f; //!< 安定後順位移動開始待ち時間
        const float moveRankSec = 1f / 2f; //!< 順位移動中の待ち時間
        const float waitMoveKazeSec = 1f; //!< 終了後風移動開始待ち時間
        const float moveKazeSec = 20.0f / 60.0f; //!< 風移動中の待ち時間

        const float waitTobiSec = 0.5f; //!< 飛んだ時の間
        const float waitLastSec = 2f; //!< 最後表示時間


        public ScoreDisplay(ScoreDisplayParam param, bool skipEnable, ICardItemDisplay cardDisplay = null, ICardItemIcon cardIcon = null)
            : base(skipEnable)
        {
            authController.setAuthParams(
                    DraveBex.FileSets.GAME.JUJU.FileSet, mainAuthParam,
                    partsAuthParam, 2
            );

            debugRecord.StartRecord("Constructor");
            string saveStr = string.Empty;
            if (debugParam.IsLoad("SCORE"))
            { //デバッグロード
                string str = debugParam.Load("SCORE");
                if (str != string.Empty)
                {
                    ScoreDisplayParam newParam = param.DeserializeString(str);
                    writeLog(string.Format("DeSerizlize Time: {0:F2} msec.", param.DeSerializeTime * 1000.0f));

                    param = newParam;
                    param.NoCheckFlag = true;
                    saveStr = str;
                }
            }
            else if (debugParam.IsAutoSave("SCORE"))
            { //デバッグ用セーブ
                debugParam.AutoSave("SCORE", saveStr);
                writeLog(string.Format("Serizlize Time: {0:F2} msec.", param.SerializeTime * 1000.0f));
            }
            dispParam = new DispParam(param, setArrowAuth);
            writeLog(saveStr);

            //アバター生成
            avatars = new AvatarPlate[4];
            for (int seat = 0; seat < 4; ++seat)
            {
                avatars[seat] = AvatarUtil.CreateAvatar_Advanced(seat);
                //誰も座っていない席をクリア
                if (!dispParam.IsVailSeat(seat))
                {
                    avatars[seat].Visible = false;
                }
            }

            this.cardDisplay = cardDisplay;
            this.cardIcon = cardIcon;


            manager.SetNext(entryFaceIn, updateFaceIn, exitFaceIn);
            this.manager.SetWait1stSec(2f / 30f);
            debugRecord.EndRecord("Constructor");
        }


        public override void Dispose()
        {
            clearAvatarDataAll();
            base.Dispose();
            dispParam.ArrowManager.CountSeStop();
            SkipManager.SkipEnd();
            GameCardItemDisplay.CancelPopBox();

            disposeWupChallengeDisp();
        }

        public override void OnEntry()
        {
            debugRecord.StartRecord("OnEntry");
            base.OnEntry();
            //認証動画時間設定
            MainAuth.endTime = authController.getMarkerTime("IN_EN") + 0.001f;
            MainAuth.Seek(0.0f);
            MainAuth.Pause();

            // 確実に消えるまで表示
            ObjDispUtil.reqFullScreenBlackPlane(new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.5f));

            // 順位をOFF 30F視点にする
            setRankAuth(false);
            //得点表示設定
            for (int seat = 0; seat < 4; ++seat)
            {
                prepareScoreAuth(seat);
            }

            //アバター設定
            setAvatarPos();
            //カード設定
            setCardItemDisplay();
            setCardItemIcon();
            callGCCollect("ScoreDisplay OnEntry");
            debugRecord.EndRecord("OnEntry");
        }

        public override void OnExit()
        {
            debugRecord.StartRecord("OnExit");

            base.OnExit();
            //カード開放
            resetCardItem();
            resetCardItemIcon();

            callGCCollect("ScoreDisplay OnExit");
            debugRecord.EndRecord("OnExit");
            writeLog(debugRecord.WriteLogRecord());
        }

        public override void OnUpdate()
        {
            onUpdateSequenceManager();
        }

        protected override void debugDisp()
        {
            base.debugDisp();
        }

        protected override void onSkip(object sender)
        {

            if (IsFinish || manager.Wait1stUpdate()) return;
            switch ((ScoreSequence)sequence)
            {
                case ScoreSequence.FACE_IN:
                    MainAuth.Seek(MainAuth.endTime);
                    this.manager.SetNext(entryScoreDisp, updateScoreDisp, exitScoreDisp);
                    break;
                case ScoreSequence.SCORE_DISP:
                    this.manager.SetNext(entryMoveScore, updateMoveScore, exitMoveScore);
                    break;
                case ScoreSequence.MOVE_SCORE:
                    exitMoveScore();
                    setRankAuth(true);
                    this.manager.SetNext(entryMoveKaze, updateMoveKaze, exitMoveKaze);
                    break;
                case ScoreSequence.MOVE_RANK:
                    setRankAuth(true);
                    this.manager.SetNext(entryMoveKaze, updateMoveKaze, exitMoveKaze);
                    break;
                case ScoreSequence.MOVE_KAZE:
                    if (dispParam.Param.isKazMove)
                    {
                        skipKazeAuth();
                    }
                    this.manager.SetNext(entryLastWait, updateLastWait, exitLastWait);
                    break;
                case ScoreSequence.LAST_WAIT:
                    float endMarker = authController.getMarkerTime("OUT_ED");
                    float startMarker = authController.getMarkerTime("OUT_ST");
                    float markTime = endMarker - startMarker;
                    if (manager.GetRestTime() > markTime)
                    {
                        manager.StartRestTime(markTime);
                    }
                    break;
                default:
                    break;
            }
        }


        //フェイスイン
        void entryFaceIn()
        {
            debugRecord.StartRecord("entryFaceIn");
            sequence = (int)ScoreSequence.FACE_IN;
            manager.StartRestTime(waitFaceInSec);
            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_CHARA_PLATE_APPEAR2, SoundManager.SourceCategory.SE_2D, false, 0.0f, null); 
            MainAuth.Play();
            debugRecord.EndRecord("entryFaceIn");
        }

        bool updateFaceIn()
        {
            if (manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        bool exitFaceIn()
        {
            this.manager.SetNext(entryScoreDisp, updateScoreDisp, exitScoreDisp);
            return false;
        }

        void entryScoreDisp()
        {
            sequence = (int)ScoreSequence.SCORE_DISP;
            manager.StartRestTime(waitScoreDispSec);

            GameCardItemDisplay.StartPopBox(global::MJM.CardItem.CardItemIcon.PopScene.Score);

            if (DispUtil.IsDoubleUpGame())
            {
                // ダブルアップならそれを元に表示
                int count = 0;
                if(UserDataManager.GetData(UserDataType.DoubleupStraightVictories, out count))
                {
                    setWupChallengeDisp(count);
                }
            }

            callGCCollect("entryScoreDisp");
        }

        bool updateScoreDisp()
        {
            if (manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        bool exitScoreDisp()
        {
            this.manager.SetNext(entryMoveScore, updateMoveScore, exitMoveScore);
            return false;
        }

        void entryMoveScore()
        {
            sequence = (int)ScoreSequence.MOVE_SCORE;
            manager.StartRestTime(restTimeMoveScoreSec);

            dispParam.ArrowManager.Start();
        }

        bool updateMoveScore()
        {
            debugRecord.StartRecord("updateMoveScore");
            dispParam.ArrowManager.Update();

            for (int seat = 0; seat < 4; ++seat)
            {
                setScoreAuth(seat);

                dispParam.ArrowManager.updateAvatarChipPlate(seat,dispParam.IsVailSeat(seat),avatars[seat], false);
            }

            bool ret = false;
            if (dispParam.ArrowManager.IsFinish())
            {
                ret = true;
            }
            debugRecord.EndRecord("updateMoveScore");
            return ret;
        }

        bool exitMoveScore()
        {
            debugRecord.StartRecord("exitMoveScore");
            clearArrowAuth();
            dispParam.ArrowManager.Finish();
            for (int seat = 0; seat < 4; ++seat)
            {
                setScoreAuth(seat, true);
                // チップの状態を終了時状態に更新
                dispParam.ArrowManager.updateAvatarChipPlate(seat, dispParam.IsVailSeat(seat),avatars[seat], true);
            }
            this.manager.SetNext(entryMoveRank, updateMoveRank, exitMoveRank);
            debugRecord.EndRecord("exitMoveScore");
            return false;
        }

        void entryMoveRank()
        {
            sequence = (int)ScoreSequence.MOVE_RANK;
            manager.StartRestTime(waitMoveRankSec);
            // ちょっと時間経って順位を動かす
            dispParam.RankMoveSec = Time.time + moveRankSec;
            callGCCollect("entryMoveRank");
        }

        bool updateMoveRank()
        {
            // 順位を動かす
            if (Time.time >= dispParam.RankMoveSec && dispParam.RankMoveSec > 0)
            {
                setRankAuth(true);
                dispParam.RankMoveSec = -1f;
            }

            if (manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        bool exitMoveRank()
        {
            this.manager.SetNext(entryMoveKaze, updateMoveKaze, exitMoveKaze);
            return false;
        }

        void entryMoveKaze()
        {
            sequence = (int)ScoreSequence.MOVE_KAZE;
            manager.StartRestTime(waitMoveKazeSec);
            dispParam.KazeMoveSec = Time.time + moveKazeSec;

            if (dispParam.Param.isKazMove)
            {
                requestKazeAuth();
            }
        }

        bool updateMoveKaze()
        {
            // 風を動かす
            if (Time.time >= dispParam.KazeMoveSec && dispParam.KazeMoveSec > 0 && dispParam.Param.isKazMove)
            {
                startKazeAuth();
                dispParam.KazeMoveSec = -1;
            }

            if (manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        bool exitMoveKaze()
        {
            this.manager.SetNext(entryLastWait, updateLastWait, exitLastWait);
            return false;
        }

        void entryLastWait()
        {
            sequence = (int)ScoreSequence.LAST_WAIT;
            manager.StartRestTime(waitLastSec);
            MainAuth.endTime = authController.getMarkerTime("OUT_ED");
            MainAuth.Seek(authController.getMarkerTime("OUT_ST"));
            MainAuth.Pause();
        }

        bool updateLastWait()
        {
            float endMarker = authController.getMarkerTime("OUT_ED");
            float startMarker = authController.getMarkerTime("OUT_ST");
            float markTime = endMarker - startMarker;

            if (MainAuth.playState == PlayState.Paused)
            {
                if (manager.GetRestTime() <= markTime) // 送り岬から出口岬の間のマーカー
                {
                    MainAuth.Play();
                    SkipManager.SetVisible(false);//この時点でスキップボタンを使わせない
                }
            }
            fadeKazeAuth();
            fadeWupChallengeDisp();

            if (manager.IsFinishRestTime())
            {
                return true;
            }
            return false;
        }

        bool exitLastWait()
        {
            return true;
        }

        /**
         * 順位表示
         */
        void setRankAuth(bool after)
        {
            int[] rank = new int[4];
            for (int seat = 0; seat < rank.Length; ++seat)
            {
                rank[seat] = -1;
                ScoreDisplayParam.PlayerParam p = dispParam.Param.GetPlayerParam(seat);
                if (p == null) continue;
                if (!after)
                {
                    rank[seat] = p.beforeRank;
                }
                else
                {
                    rank[seat] = p.afterRank;
                }
            }

            for (int seat = 0; seat < rank.Length; ++seat)
            {
                string layerPath = String.Format("P{0}/RANK", seat);
                authController.findLayerAndSet(MainAuth, layerPath, (rank[seat] + 1).ToString());
            }

            if (after)
            {
                for (int seat = 0; seat < 4; ++seat)
                {
                    ScoreDisplayParam.PlayerParam p = dispParam.Param.GetPlayerParam(seat);
                    if (p == null) continue;
                    if (p.beforeRank != p.afterRank && p.afterRank == 0)
                    {
                        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_EFFECT_PIKI, SoundManager.SourceCategory.SE_2D, false, 0.0f, null); 
                        break;
                    }
                }
            }
        }

        void prepareScoreAuth(int seat)
        {
            string layerPath = String.Format("P{0}/SCORE", seat);
            ILayer parentLayer = AEFunctions.FindLayerByPath(MainAuth.composition, layerPath);

            if (!dispParam.IsVailSeat(seat))
            { // 入っていない人は表示OFF
                authController.setVisibleLayer(parentLayer, false);
                return;
            }

            authController.castAndSetVisibleLayer(parentLayer, "SCOREBASE");
            setScoreAuth(seat, true);

            // 初回表示はチップ表示を開始時状態で更新
            dispParam.ArrowManager.updateAvatarChipPlate(seat, dispParam.IsVailSeat(seat),avatars[seat], true);
        }

        void setScoreAuth(int seat, bool initFlag = false)
        {
            if (!dispParam.IsVailSeat(seat)) return;

            // リフレッシュ不要ならスキップ
            bool scoreRefleshFlag = dispParam.ArrowManager.ScoreRefleshFlag[seat];
            bool diffRefleshFlag = dispParam.ArrowManager.DiffRefleshFlag[seat];
            bool centerRefleshFlag = dispParam.ArrowManager.CenterRefleshFlag;
            if (!scoreRefleshFlag && !diffRefleshFlag && !centerRefleshFlag && !initFlag) return;

            string layerPath = String.Format("P{0}/SCORE", seat);
            int score = dispParam.ArrowManager.NowScore[seat];

            if (scoreRefleshFlag || initFlag)
            {
                FontFootage totalScoreFootage = MainAuth.FindTextLayerByPath(layerPath + "/TOTAL__TEXT");
                if( initFlag ) totalScoreFootage.BitmapFont = MJM.Font.BitmapFont.SCORE_NORMAL;
                if (DispUtil.IsDoubleUpGame())
                {
                    var startPoint = Rule.GetStartPoint();
                    if (score > startPoint)
                    {
                        totalScoreFootage.BitmapFont = MJM.Font.BitmapFont.SCORE_PLUS;
                    }
                    else if (score < startPoint)
                    {
                        totalScoreFootage.BitmapFont = MJM.Font.BitmapFont.SCORE_MINUS;
                    }
                }
                else if(DispUtil.IsGentenKoubouGame())
                {
                    var startPoint = Rule.GetStartPoint();
                    if (score >= startPoint)
                    {
                        totalScoreFootage.BitmapFont = MJM.Font.BitmapFont.SCORE_PLUS;
                    }
                    else
                    {
                        totalScoreFootage.BitmapFont = MJM.Font.BitmapFont.SCORE_MINUS;
                    }
                }
                
                totalScoreFootage.Text = score.ToString();
                totalScoreFootage.Layer.videoActive = true;
            }

            if (centerRefleshFlag || initFlag)
            {
                // ゲームキャラクターのスコアを更新
                GameConsole.updatePlayerScore(seat, score);

            }

            if (diffRefleshFlag || initFlag)
            {
                FontFootage diffScoreFootage = MainAuth.FindTextLayerByPath(layerPath + "/DIFF__TEXT");
                if (dispParam.ArrowManager.IsDiffDisp(seat))
                {
                    int diff = dispParam.ArrowManager.NowTotalDiff[seat];
                    string diffStr = diff.ToString();
                    if (diff > 0) diffStr = "+" + diffStr;
                    if (initFlag || diff == 0)
                    {
                        if (diff == 0)
                        {
                            diffScoreFootage.BitmapFont = MJM.Font.BitmapFont.SCORE_NORMAL;
                        }
                        else if (diff > 0)
                        {
                            diffScoreFootage.BitmapFont = MJM.Font.BitmapFont.SCORE_PLUS;
                        }
                        else if (diff < 0)
                        {
                            diffScoreFootage.BitmapFont = MJM.Font.BitmapFont.SCORE_MINUS;
                        }
                    }
                    diffScoreFootage.Text = diffStr;
                    diffScoreFootage.Layer.videoActive = true;
                }
                else
                {
                    diffScoreFootage.Layer.videoActive = false;
                }
            }
        }

        void clearScoreAuth()
        {
            for (int seat = 0; seat < 4; ++seat)
            {
                string layerPath = String.Format("P{0}", seat);
                authController.findLayerAndSet(MainAuth, layerPath, "RANK");
            }
        }

        void setArrowAuth(DispArrowParam arrowParam)
        {
            clearArrowAuth();
            if (arrowParam == null || dispParam.Param.isRyukyoku) return;

            // ArrowLayer
            AEPlayer arrowAuth = authController.requestAuthParts("ARROW");
            AEFunctions.SetVisibleLayer(arrowAuth, string.Empty, true);
            for (int seat = 0; seat < arrowParam.Balance.Length; ++seat)
            {
                const string baseName = "L_{0}_{1}";
                if (arrowParam.Balance[seat] >= 0) continue;

                // 支払をするプレイヤーのみ

                // 三麻の向き命名規則に対応
                string arrowLayerPath = string.Format(baseName, seat, arrowParam.AgariSeatNo);
                AEFunctions.SetVisibleLayer(arrowAuth, arrowLayerPath, false);

                // 割合点棒
                string ratioBaseName = getSanmaRatioLayerName(arrowLayerPath);
                ILayer ratioLayer = AEFunctions.FindLayerByPath(arrowAuth.composition, ratioBaseName);
                authController.setVisibleLayer(ratioLayer, true);
                authController.castAndSetVisibleLayer(ratioLayer, string.Empty);

                if (MJM.GameModeUtil.IsMLeagueRule())
                {
                    //セキニンバラバラ
                    var paoPlayerID = SpAPI.paoInfo.GetPaoPlayer(SpAPI.GetPlayerID(arrowParam.AgariSeatNo));
                    if (paoPlayerID != 4)
                    {
                        var paoSeat = SpAPI.GetSeat(paoPlayerID);
                        if(paoSeat == seat)
                        {
                            var yakuParam = SpAPI.GetYakuDisplayParam();
                            var yakuResult = yakuParam.AgariResult.Find(x => x.PlayerID == SpAPI.GetPlayerID(arrowParam.AgariSeatNo));
                            bool isTsumo = yakuResult.IsTsumo;
                            if (isTsumo || (!isTsumo && arrowParam.PayPlayerNum > 1))
                            {
                                var layer = ratioLayer.FindLayerByName("SEKININ");
                                if (layer != null)
                                {
                                    layer.videoActive = true;
                                }
                            }
                        }
                    }
                }

                //WAREME
                if (MJM.DispUtil.IsRuleWithWareme())
                {
                    int wareme;
                    if (DispManager.getWaremeSeat(out wareme))
                    {
                        if (seat == wareme || arrowParam.AgariSeatNo == wareme)
                        {
                            ILayer layer = ratioLayer.FindLayerByName("WAREME");
                            if (layer != null)
                            {
                                layer.videoActive = true;
                            }
                        }
                    }
                }
                else if (MJM.GameModeUtil.IsSanma() && arrowParam.IsTsumo)
                {
                    //三麻のときだけ支払い割合を切り替える
                    //基本は1/2だが親ツモれば5/8、子が親ツモられると3/8
                    authController.setVisibleLayer(ratioLayer, true);
                    string layerName = "1/2";
                    if (seat == dispParam.ArrowManager.OyaSeatNo)
                    {
                        layerName = "5/8";
                    }
                    else if (arrowParam.AgariSeatNo != dispParam.ArrowManager.OyaSeatNo)
                    {
                        layerName = "3/8";
                    }
                    ILayer countLayer = ratioLayer.FindLayerByName(layerName);
                    if (countLayer != null)
                    {
                        countLayer.videoActive = true;
                    }
                }
            }
        }

        public void clearArrowAuth()
        {
            authController.destroyAuthParts("ARROW");
        }

        string getSanmaRatioLayerName(string arrowLayerName)
        {
            string[,] SANMA_RATIO_LAYER_NAME_LIST = new string[,]{
                    {"L_0_1", "RATIO_BOTTOM_RIGHT"},
                    {"L_1_0", "RATIO_BOTTOM_RIGHT"},
                    {"L_1_2", "RATIO_TOP_RIGHT"},
                    {"L_2_1", "RATIO_TOP_RIGHT"},
                    {"L_2_3", "RATIO_TOP_LEFT"},
                    {"L_3_2", "RATIO_TOP_LEFT"},
                    {"L_0_3", "RATIO_BOTTOM_LEFT"},
                    {"L_3_0", "RATIO_BOTTOM_LEFT"},
                    {"L_3_1", "RATIO_CENTER"},
                    {"L_1_3", "RATIO_CENTER"},
                    {"L_0_2", "RATIO_CENTER"},
                    {"L_2_0", "RATIO_CENTER"}
            };

            for (int i = 0; i < SANMA_RATIO_LAYER_NAME_LIST.GetLength(0); i++)
            {
                if (arrowLayerName == SANMA_RATIO_LAYER_NAME_LIST[i, 0])
                {
                    return SANMA_RATIO_LAYER_NAME_LIST[i, 1];
                }
            }

            return string.Empty;
        }

        void requestKazeAuth()
        {
            string name = "KAZE_TON";
            if (GameModeUtil.IsSanma())
            {
                name = "KAZE_SAN";
            }

            AEPlayer kazeAuth = authController.requestAuthParts(name);
            if (kazeAuth == null) return;

            string[] KAZE_LAYER_NAME_LIST = new string[] {
                "TON_R", "NAN", "SHA", "PEI"
            };
            string[] KAZE_NUMBER_LAYER_NAME_LIST = new string[] {
                "0_1", "1_2", "2_3", "3_0"
            };
            string[] KAZE_NUMBER_LAYER_NAME_LIST_SANMA = new string[] {
                "0_2", "1_3", "2_0", "3_1"
            };

            // とりあえずレイヤーが無い場合の対策もしておく

            AEFunctions.SetVisibleLayer(kazeAuth, string.Empty, true);
            for (int seat = 0; seat < 4; ++seat)
            {
                string kazeLayerName = string.Empty;
                string kazeNumberLayerName = string.Empty;
                int nextSeat = seat + 1;
                if (nextSeat >= 4) nextSeat = 0;

                ScoreDisplayParam.PlayerParam param = dispParam.Param.GetPlayerParam(seat);
                if (param == null) continue;
                kazeLayerName = KAZE_LAYER_NAME_LIST[(int)param.beforeKaze];
                kazeNumberLayerName = KAZE_NUMBER_LAYER_NAME_LIST[seat];

                if (GameModeUtil.IsSanma() && (!dispParam.IsVailSeat(nextSeat)))
                {
                    kazeNumberLayerName = KAZE_NUMBER_LAYER_NAME_LIST_SANMA[seat];
                }

                ILayer kazeNumberLayer = AEFunctions.FindLayerByPath(kazeAuth.composition, kazeNumberLayerName);
                if (kazeNumberLayer == null) continue;
                authController.setVisibleLayer(kazeNumberLayer, true);
                authController.castAndSetVisibleLayer(kazeNumberLayer, kazeLayerName);
            }
            kazeAuth.Pause();
        }

        void startKazeAuth()
        {
            AEPlayer kazeAuth = null;
            kazeAuth = authController.getAuthPartsPlayer("KAZE_TON");
            if (kazeAuth != null) kazeAuth.Play();

            kazeAuth = authController.getAuthPartsPlayer("KAZE_SAN");
            if (kazeAuth != null) kazeAuth.Play();

            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_KAZE_WIND, SoundManager.SourceCategory.SE_2D, false, 0.0f, null);
        }

        void skipKazeAuth()
        {
            AEPlayer kazeAuth = null;
            kazeAuth = authController.getAuthPartsPlayer("KAZE_TON");
            if (kazeAuth != null) kazeAuth.Seek(kazeAuth.endTime);

            kazeAuth = authController.getAuthPartsPlayer("KAZE_SAN");
            if (kazeAuth != null) kazeAuth.Seek(kazeAuth.endTime);
        }

        float calcMainAuthAlpha()
        {
            float inMarker = authController.getMarkerTime("OUT_ST");
            float outMarker = authController.getMarkerTime("OUT_ED");
            float alpha = (outMarker - MainAuth.currentTime) / (outMarker - inMarker);
            if (alpha < 0.0f) alpha = 0.0f;
            if (alpha > 1.0f) alpha = 1.0f;
            return alpha;
        }

        void fadeKazeAuth()
        {
            AEPlayer kazeAuth = null;
            kazeAuth = authController.getAuthPartsPlayer("KAZE_TON");
            if (kazeAuth == null) kazeAuth = authController.getAuthPartsPlayer("KAZE_SAN");
            if (kazeAuth == null) return;
            float alpha = calcMainAuthAlpha();

            for (int i = 0; i < kazeAuth.composition.layerCount; i++)
            {
                ILayer layer = kazeAuth.composition.GetLayer(i);
                layer.opacity = alpha;
            }
        }

        void setAvatarPos()
        {
            for (int seat = 0; seat < 4; ++seat)
            {
                if (avatars[seat] == null) continue;
                if (!dispParam.IsVailSeat(seat)) continue;
                string layerPath = String.Format("P{0}/AVATAR__POS", seat);
                ILayer parent = AEFunctions.FindLayerByPath(MainAuth.composition, layerPath);
                avatars[seat].Priority = (int)ScorePriority.Avatar;
                if (avatars[seat] is AvatarPlate_Advanced) (avatars[seat] as AvatarPlate_Advanced).LeaguePlatePriority = (avatars[seat] as AvatarPlate_Advanced).Priority + 1;
                AEFunctions.SetAnchorPoint(avatars[seat].aeItem, LayoutPivot.MiddleCenter);
                AEFunctions.SnapToAELayerPermanent(MainAuth, parent, avatars[seat].aeItem);
            }
        }

        void clearAvatarDataAll()
        {
            for (int seat = 0; seat < 4; ++seat)
            {
                if (avatars[seat] != null)
                {
                    AvatarUtil.DestroyAvatar(avatars[seat]);
                    avatars[seat] = null;
                }
            }
        }

        void setCardItemDisplay()
        {
            if (authController.authPlayer == null) return;
            if (cardDisplay == null) return;
            if (cardDisplay is CardItemDisplayBingo)
            {
                (cardDisplay as CardItemDisplayBingo).SnapLayout(CardPosition.Score);
            }
            cardDisplay.Disp(true);
        }

        public void setCardItemIcon()
        {
            if (authController.authPlayer == null) return;
            if (cardIcon == null) return;
            cardIcon.Disp(true);
        }

        void resetCardItem()
        {
            if (cardDisplay == null) return;
            if (cardDisplay is CardItemDisplayBingo)
            {
                (cardDisplay as CardItemDisplayBingo).SnapLayout(CardPosition.Game);
            }
            cardDisplay.Disp(false);
            cardDisplay = null;
        }

        void resetCardItemIcon()
        {
            if (cardIcon == null) return;
            cardIcon.Disp(false);
            cardIcon = null;
        }

        void setWupChallengeDisp(int rensho_count)
        {
            if (rensho_count < 2) return;


            rensho_count = Mathf.Min(rensho_count, 99);

            wupRenshoAuth = authController.authRequest(new AuthParam("WUP_RENSHO", AEU.WrapMode.Once, false, false));
            if (wupRenshoAuth == null) return;
            

            
            ILayer tensu = AEFunctions.FindLayerByPath(wupRenshoAuth.composition, "RENSHO/NUM0");
            ILayer last_digit = AEFunctions.FindLayerByPath(wupRenshoAuth.composition, "RENSHO/NUM00");
            // 3d対応で直接レイヤーつなげなくなったため ICompositionへのキャスト後にsourceItemを見てみる
            if (tensu != null && last_digit != null)
            {
                AE.IComposition[] components = { tensu.sourceItem as AE.IComposition,
                last_digit.sourceItem as AE.IComposition };

                if(components.All(comp => comp != null))
                {
                    AEFunctions.SetNumberLayer(rensho_count, false, components);
                }
                else
                {
#if JUJU_DEBUG
                    Debug.Log("safety tensu last_digit: " + tensu + ", " + last_digit);
#endif
                }
            }
        }

        void disposeWupChallengeDisp()
        {
            if(wupRenshoAuth != null)
            {
                wupRenshoAuth.Dispose();
                wupRenshoAuth = null;
            }
        }

        void fadeWupChallengeDisp()
        {
            if(wupRenshoAuth != null)
            {
                float alpha = calcMainAuthAlpha();
                wupRenshoAuth.color = new UnityEngine.Color(1f, 1f, 1f, alpha);
            }
        }

        // ローカルクラス

        public class DispArrowParam
        {
            public int[] Balance = new int[4]; // 加算減算テーブル

            public int[] ChipBalance = new int[4]; // 加算減算チップテーブル

            public int AgariSeatNo = -1;

            public bool IsTsumo = false; //支払者が3人いるとき

            public int PayPlayerNum = 0; //支払者の人数

            public DispArrowParam(int[] balaceSeat, int[] chipBalanceSeat)
            {
                Balance = balaceSeat;
                ChipBalance = chipBalanceSeat;
                PayPlayerNum = 0;
                for (int i = 0; i < 4; ++i)
                {
                    if (Balance[i] > 0) AgariSeatNo = i;
                    if (Balance[i] < 0) PayPlayerNum++;
                }
                if (PayPlayerNum > 1){
                    IsTsumo = true;
                }
            }
        }

        public delegate void SetArrowAuthFunc(DispArrowParam arrowParam);

        public class DispArrowManager
        {
            int nowArrowIndex; // 今何番目の矢印を表示中か？

            float scoreMoveRestTime;

            float waitRestTime;

            int countSEID = -1; // スコア加算SE再生管理ID

            public bool CenterRefleshFlag;

            public float centerRefleshTimer;

            int[] startScores = new int[4];

            int[] afterScores = new int[4];

            int[] totalDiff = new int[4];

            public bool[] IsVail = new bool[4];

            public int[] NowTotalDiff = new int[4];

            public int[] NowScore = new int[4];

            public bool[] ScoreRefleshFlag = new bool[4];

            public bool[] DiffRefleshFlag = new bool[4];

            SetArrowAuthFunc setArrowFunc;

            readonly ScoreChipDisp scoreChipDisp;

            List<DispArrowParam> arrowParams = new List<DispArrowParam>(); // 矢印リスト

            public int OyaSeatNo = -1;

            public DispArrowManager(ScoreDisplayParam param, SetArrowAuthFunc setArrowFunc)
            {
                this.setArrowFunc = setArrowFunc;
                
                if (GameModeUtil.IsChipRule() || (SpAPI.IsReplayGSE() && SpAPI.IsReplayChipRule()))
                {
                    scoreChipDisp = new ScoreChipDisp();
                }


                // 初期化
                for (int seat = 0; seat < 4; ++seat)
                {
                    startScores[seat] = 0;
                    afterScores[seat] = 0;
                    totalDiff[seat] = 0;
                    IsVail[seat] = false;
                }

                for (int i = 0; i < 4; ++i)
                {
                    ScoreDisplayParam.PlayerParam p = param.GetPlayerParam(i);
                    if (p != null)
                    {
                        startScores[i] = p.beforeScore;
                        afterScores[i] = p.afterScore;
                        if (scoreChipDisp != null) scoreChipDisp.InitChipDisp(i, p.beforeChip, p.afterChip);
                        IsVail[i] = true;

                        if (p.beforeKaze == NORLATEC.MahjongDefine.Kaze.Ton) OyaSeatNo = i;
                    }
                }

                foreach (ScoreDisplayParam.PaymentInfo payment in param.paymentInfo)
                {
                    int[] balance = param.ConvBalance(payment.balance);
                    int[] balanceChip = param.ConvBalance(payment.chipBalance);

                    DispArrowParam arrowParam = new DispArrowParam(balance, balanceChip);

                    arrowParams.Add(arrowParam);
                }
                foreach (DispArrowParam arrowParam in arrowParams)
                {
                    for (int j = 0; j < 4; ++j)
                    {
                        totalDiff[j] += arrowParam.Balance[j];
                    }
                }
                for (int i = 0; i < 4; ++i)
                {
                    setScore(i, startScores[i], totalDiff[i], true);
                }
            }

            public void Start()
            {
                nowArrowIndex = 0;
                scoreMoveRestTime = 0.0f;
                waitRestTime = 0.0f;
                countSEID = -1;
                setNextArrow();
            }

            public bool Update()
            {
                for (int seat = 0; seat < 4; ++seat)
                {
                    calcNowSocre(seat);
                }

                // チップのアニメーション
                if (scoreChipDisp != null)
                {
                    scoreChipDisp.calcNowChip(IsFinish(), arrowParams, nowArrowIndex, getBalancePercent(scoreMoveRestTime));
                }

                // 中央点数リフレッシュフラグチェック
                CenterRefleshFlag = false;
                centerRefleshTimer -= Time.deltaTime;
                if (centerRefleshTimer <= 0.0f)
                {
                    CenterRefleshFlag = true;
                    centerRefleshTimer = centerRefleshSec;
                }

                if (IsFinish()) return true;

                if (scoreMoveRestTime > 0.0f)
                {
                    scoreMoveRestTime -= Time.deltaTime;
                    return false;
                }

                CountSeStop();
                scoreMoveRestTime = 0.0f;

                if (waitRestTime > 0.0f)
                {
                    waitRestTime -= Time.deltaTime;
                    return false;
                }

                if (setNextArrow())
                {
                    return false;
                }

                return true;
            }

            public bool IsFinish()
            {
                if (nowArrowIndex >= arrowParams.Count && waitRestTime <= 0.0f) return true;
                return false;
            }

            public void Finish()
            {
                nowArrowIndex = arrowParams.Count;
                waitRestTime = 0.0f;
                CountSeStop();
                CenterRefleshFlag = true;

                for (int seat = 0; seat < 4; ++seat)
                {
                    calcNowSocre(seat);
                }

                // チップのアニメーション
                if (scoreChipDisp != null)
                {
                    scoreChipDisp.calcNowChip(IsFinish(), arrowParams, nowArrowIndex, getBalancePercent(scoreMoveRestTime));
                }
            }

            public DispArrowParam GetNowArrowParam()
            {
                if (nowArrowIndex >= arrowParams.Count) return null;
                return arrowParams[nowArrowIndex];
            }

            public bool IsDiffDisp(int seat)
            {
                if (totalDiff[seat] != 0) return true;
                return false;
            }

            public void CountSeStart()
            {
                if (!SoundManager.isPlayingSE(countSEID))
                {
                    countSEID = SoundManager.requestSystemSE(
                        Sound.SoundDefines.SYS_SE_SCORE_COUNT,
                        SoundManager.SourceCategory.SE_2D,
                        true
                        );
                }
            }

            public void CountSeStop()
            {
                if (SoundManager.isPlayingSE(countSEID)) SoundManager.stopSE(countSEID);
            }

            void calcNowSocre(int seat)
            {
                if (IsFinish())
                {
                    setScore(seat, afterScores[seat], 0, false);
                    return;
                }

                int score = startScores[seat];
                int diff = totalDiff[seat];
                for (int i = 0; i < arrowParams.Count; ++i)
                {
                    if (i >= nowArrowIndex) break;
                    DispArrowParam arrowParam = arrowParams[i];
                    int scoreDiff = 0;
                    if (i == nowArrowIndex - 1)
                    {
                        scoreDiff = (int)((float)(arrowParam.Balance[seat] * getBalancePercent(scoreMoveRestTime))) / 100;
                        scoreDiff *= 100;
                    }
                    else
                    {
                        scoreDiff = arrowParam.Balance[seat];
                    }
                    score += scoreDiff;
                    diff -= scoreDiff;
                }

                setScore(seat, score, diff, false);
            }

            float getBalancePercent(float timerSec)
            {
                if (timerSec < 0.0f) timerSec = 0.0f;
                if (timerSec >= moveScoreSec) timerSec = moveScoreSec;
                return ((moveScoreSec - timerSec) / moveScoreSec);
            }


            void setScore(int seat, int score, int diffScore, bool initFlag = false)
            {
                ScoreRefleshFlag[seat] = false;
                DiffRefleshFlag[seat] = false;
                if (NowScore[seat] != score || initFlag) ScoreRefleshFlag[seat] = true;
                if (NowTotalDiff[seat] != diffScore || initFlag) DiffRefleshFlag[seat] = true;
                NowScore[seat] = score;
                NowTotalDiff[seat] = diffScore;
            }

            bool setNextArrow()
            {
                CenterRefleshFlag = true;
                if (nowArrowIndex >= arrowParams.Count) return false;
                setArrowFunc(GetNowArrowParam());
                scoreMoveRestTime = moveScoreSec;
                waitRestTime = restTimeMoveScoreSec;

                if (nowArrowIndex == 0) waitRestTime = restTimeMoveScoreSec1st;

                if (isNeedSe(GetNowArrowParam()))
                {
                    CountSeStart();
                }
                ++nowArrowIndex;
                return true;
            }

            bool isNeedSe(DispArrowParam arrowParam)
            {
                if (arrowParam == null) return false;
                foreach (int b in arrowParam.Balance)
                {
                    if (b == 0) continue;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// アバターチッププレート表示更新
            /// 
            /// ゲームモードによって情報がなかったりして更新されないこともあるので引数で都度アバター指定をもらう
            /// </summary>
            public void updateAvatarChipPlate(int seat, bool isVailSeat, AvatarPlate avatarPlate, bool initFlag)
            {
                if (scoreChipDisp == null) return;

                if (!isVailSeat) return; //人がいない場合は処理しない

                // リフレッシュ不要ならスキップ
                bool chipReflesh = scoreChipDisp.ChipsRefleshFlag[seat];
                bool chipBalanceReflesh = scoreChipDisp.DiffRefleshChipsFlag[seat];
                if (!chipReflesh && !chipBalanceReflesh && !CenterRefleshFlag && !initFlag) return;
                
                if (chipBalanceReflesh || initFlag)
                {
                    if (avatarPlate is AvatarPlate_Advanced)
                    {
                        int totalChipDiff = scoreChipDisp.TotalChipsDiff[seat];
                        (avatarPlate as AvatarPlate_Advanced).ChipPlateVisible(true, true, totalChipDiff != 0);
                        (avatarPlate as AvatarPlate_Advanced).setChipPlate(scoreChipDisp.NowChips[seat], totalChipDiff, totalChipDiff != 0);
                    }
                }
            }
        }

        private enum ScorePriority
        {
            Bg = 2,
            Avatar,
            Layout,
            Arrow,
            Kaze
        }

        private enum ScoreSequence
        {
            FACE_IN = 0,
            SCORE_DISP,
            MOVE_SCORE,
            MOVE_RANK,
            MOVE_KAZE,
            LAST_WAIT
        }

        class DispParam
        {
            public ScoreDisplayParam Param;
            public DispArrowManager ArrowManager;

            public float RankMoveSec = -1.0f;
            public float KazeMoveSec = -1.0f;

            public DispParam(ScoreDisplayParam param, SetArrowAuthFunc setArrowAuthFunc)
            {
                Param = param;
                ArrowManager = new DispArrowManager(Param, setArrowAuthFunc);
            }

            public bool IsVailSeat(int seat)
            {
                return ArrowManager.IsVail[seat];
            }
        }

        DispParam dispParam;
        AvatarPlate[] avatars;

        ICardItemDisplay cardDisplay = null;
        ICardItemIcon cardIcon = null;
        AEPlayer wupRenshoAuth;
        private AuthParam mainAuthParam = new AuthParam("LAYOUT", (int)ScorePriority.Layout, AEU.WrapMode.Once, true, false);
        private AuthParam[] partsAuthParam = new AuthParam[] {
                    new AuthParam("KAZE_SAN", AEU.WrapMode.Once, false, false),
                    new AuthParam("KAZE_TON", AEU.WrapMode.Once, false, false),
                    new AuthParam("ARROW", AEU.WrapMode.Once, false, false),
                    new AuthParam("LAYOUT_DUMMY"),
                    new AuthParam("AVATAR_DUMMY")
                };
    }
}
