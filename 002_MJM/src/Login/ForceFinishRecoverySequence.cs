/*
 * Recovers from a match that was force-quit by reporting it to the server as a last-place,
 * force-ended result and then choosing the next login step from the server's reply. OnEntry
 * collects the interrupted match's identifiers and saved mid-game data, starts the upload with
 * onReceive as its callback, and clears the local match state. onReceive checks the response,
 * applies any returned chip, gold, dan, rating, medal and card values to the player profile, and
 * stores the follow-up sequence in next. IsFinish stays false until next is set, and
 * CreateNextSequence then returns that stored sequence.
 */
using MJM;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Sequence;
using BribeVex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

namespace Login
{
    /// <summary>
    /// 強制終了リカバリ用シーケンス
    /// </summary>
    class ForceFinishRecoverySequence : RecoverySequenceBase
    {
        /// <summary>
        /// 次シーケンス
        /// </summary>
        SequenceBase<LoginSequenceManager> next;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="data">リカバリ用ゲームデータ</param>
		/// <param name="parent">親階層</param>
		public ForceFinishRecoverySequence(RecoveryData data, LoginSequenceManager parent)
			: base(data, parent)
		{
        }
		#region implemented abstract members of SequenceBase
		/// <summary>
        /// 次に遷移する処理を作成する
		/// </summary>
		/// <returns>次に実行する予定のシーケンス</returns>
		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
            // This is null until onReceive assigns it, and IsFinish reports true only after that,
            // so the manager reads it only after the upload callback has chosen a path.
            return this.next;
		}
        #endregion
        /// <summary>
        /// GameResultの送信に対するコールバック
        /// </summary>
        /// <param name="success">リクエストに成功したか</param>
        /// <param name="statusCode">ステータスコード</param>
        /// <param name="isApply">レスポンス結果かどうか</param>
        /// <param name="data">レスポンス結果</param>
        public void onReceive(Boolean success, HttpStatusCode statusCode, Boolean isApply, GameResultReceiveData data)
        {
            // A transport failure, a non-200 status, or a response that was not applied shows an
            // error dialog that leads to EntryLoginSequence, and no field of data is read.
            if (success == false || statusCode != HttpStatusCode.OK || isApply == false)
            {
                this.next = new MessageDialogSequence<LoginSequenceManager>("通信に失敗しました。", new EntryLoginSequence(this.parent), this.parent);
                return;
            }

            // API通信成功
            if (data.StatusCode == UploadGameResultStatusCode.NO_COUNT)
            {
                // APIの結果は0カウント
                // 対戦前にリカバリされているので、真面目には通らない
                this.next = new PlayCancelRecoverySequence(this.recoveryData, this.parent);
                // NO_COUNT means the server counted no game, so recovery goes on as a cancelled
                // play instead of applying a last-place result.
                return;
            }

            // 結果反映処理

            int aftChip = -1;
            // -1 marks a value the response did not carry, and it is passed unchanged to
            // updatePlayerProfileData, the same as for missing rating or medal sections.
            int aftGold = -1;

            // ゲームチップ・ゴールド
            if (data.MJChip != null)
            {
                // Chip and gold both come from the MJChip section, so both are set or both stay
                // -1.
                aftChip = data.MJChip.AfterChipNum;
                aftGold = data.MJChip.AfterGoldNum;
            }

            // 段位
            DaniLevel aftPlayerDani;
            int aftPlayerDaniExp = -1;
            if (data.Dani != null)
            {
                aftPlayerDani = data.Dani.AfterDani;
                aftPlayerDaniExp = data.Dani.AfterExp;
            }
            else
            {
                // 段位情報がないことは到着しないの基本的にでは無いため、ありえないはずのパス
                // ありえないときのエラーでもないため、ログも出力しない
                aftPlayerDani = DaniLevel.NULL;
            }

            // レート
            int aftRate = -1;
            if (data.Rating != null)
            {
                // The rating stays -1 when the response has no Rating section.
                aftRate = data.Rating.AfterRating;
            }

            // ゲームモード
            GameMode gametype = (GameMode)SpAPI.GetGameMode();
            // The game mode from SpAPI decides whether the profile update targets three-player or
            // four-player values.
            Boolean isSanma = (GameModeUtil.IsSanma(gametype));

            // CS未反映リストに乗っていない物は全部大丈夫なはずという良くわからないロジック
            string logStr = MJM.PlayCertify.Util.updatePlayerProfileData(
                aftChip,
                aftGold,
                aftPlayerDani,
                aftPlayerDaniExp,
                aftRate,
                isSanma,
                data.Degree,
                data.MileageResult,
                data.MedalEventResult != null ? data.MedalEventResult.bronzeMedal : -1,
                data.MedalEventResult != null ? data.MedalEventResult.silverMedal : -1,
                data.MedalEventResult != null ? data.MedalEventResult.goldMedal : -1);
            
            // カードアイテム情報更新（更新前のゲーム結果をカードアイテムが参照するため、カードアイテム更新は必ず前に行う必要がある）
            if (data.Card != null)
            {
                MJM.CardItem.CardItemManager.SetCardItem(data.Card.CardItem);

                // 受け取ったカードアイテム情報はこの時点で利用的にが無い可能性が高いので、捨てる
                // というか、このタイミングが存在すること時点で事故っている。
                if (MJM.CardItem.CardItemManager.IsExpired || MJM.CardItem.CardItemManager.IsAccomplished)
                {
                    // The note is appended to the log string that updatePlayerProfileData
                    // returned.
                    logStr += "receive expired card.";

                    // 即座に捨てる
                    // 普通は、この時点で切っているはずなので、正常系ではない。戦犯パターンは「オチる寸前のオンライン対戦」ととなる。
                    MJM.CardItem.CardItemManager.SetCardItem(null);
                }
            }
            // メッセージをかぶせる
            this.next = new MessageDialogSequence<LoginSequenceManager>("前回の試合が正常に終了していません。\n前回の試合結果は最下位として処理されます。", new LoadLevelWithResourceSequence(SceneName.Menu, this.parent), this.parent);
        }
        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void OnEntry()
        {
            // GameDataのIDを読み込んで一致する場合はゲーム結果のサーバーIDを読み込む
            string replayID = string.Empty;
            // The match number and start time from SpAPI identify the interrupted match in the
            // upload.
            int matchNo = (int)SpAPI.GetMatchNo();
            string uniqueID = string.Empty;
            string startTime = SpAPI.GetStartTimeString();
            try
            {
                string gameDataPath = MJM.PlayCertify.Util.getFileName();
                // If the file is missing, replayID becomes "notfound". If it exists and its
                // uniqueid matches the session's, replayID is the stored serial. If it exists but
                // there is no session or the ids differ, replayID stays empty. Any exception while
                // reading also leaves it empty.
                if (LocalStorage.Exist(gameDataPath))
                {
                    Hashtable ht = LocalStorage.Read(gameDataPath);
                    uniqueID = JSONUtil.NoExeption.GetStringFromJSON(ht, "uniqueid");
                    if (uniqueID != null && NetworkSessionManager.sessionData != null && uniqueID == NetworkSessionManager.sessionData.UniqueID)
                    {
                        replayID = JSONUtil.GetStringFromJSON(ht, "serial");
                    }
                }
                else
                {
                    // 無い場合はあり得るらしい
                    replayID = "notfound";
                }
            }
            catch
            {
                replayID = string.Empty;
            }

			GameMode gametype = (GameMode)SpAPI.GetGameMode();

            // カウント計算
            List<string> count = new List<string>();
            // The count list carries a single "0" entry.
            count.Add("0");

            // 成績：強制終了
            PlayResultData result = new PlayResultData
            {
                record = new PlayResultData.PlayRecord(),
                result = new PlayResultData.PlayResult(),
                style = new PlayResultData.PlayStyle(),
                misc = new PlayResultData.MiscRecord(),
            };

            // The rank is last place, 3 in three-player modes and 4 otherwise, and force_end is
            // set below, which matches the dialog shown on success.
            if (GameModeUtil.IsSanma(gametype))
            {
                result.result.rank = 3;
            }
            else
            {
                result.result.rank = 4;
            }
            result.result.force_end = true;

            // The send data and the PaiData list are sent empty, because no hand is being
            // reported.
            GameResultSendData sendData = new GameResultSendData();

            // Both saved recovery files are found through the session's LoginID and sent with the
            // upload as the mid-game and dying-game data.
            MidGameDataForRecovery dataRecovery = MidGameDataForRecovery.ReadFromFile(MJM.PlayCertify.Util.getMiddleGameFileName(NetworkSessionManager.sessionData.LoginID));
            MidGameDataForRecovery dataRecovery2 = MidGameDataForRecovery.ReadFromFile(MJM.PlayCertify.Util.getErrorGameFileName(NetworkSessionManager.sessionData.LoginID));

            // The reply comes through onReceive, which sets next. isForceResult true and
            // isGamePlayed false mark this as a forced result rather than a played game.
            ApplicationServerAPI.RequestUploadGameResult(
                replayID,
                matchNo,
                startTime,
                gametype,
                count,
                result,
                sendData,
                new List<PaiData>(),
                onReceive,
            eventID: null,
            midGameData: dataRecovery,
            dyingGameData: dataRecovery2,
            isForceResult: true,
            isGamePlayed: false);

            // These three calls come straight after the request call and do not depend on how
            // onReceive turns out. They end the match, delete its matching info and switch off
            // network play.
            SpAPI.Finish();
			SpAPI.DeleteMatchingInfo(); // マッチング情報を削除
			SpAPI.SetVsNetwork(false);
        }

        /// <summary>
        /// 終了するかどうかを判断する
        /// </summary>
        /// <returns>終了するときはtrue、終了しないときはfalse</returns>
        public override bool IsFinish()
        {
            // This becomes true once onReceive has stored a next sequence, whichever branch it
            // took.
            return !(next == null);
        }
    }
}
