/*
 * Draws and animates one challenge card through an AuthController. The constructor checks that the
 * card really is a challenge and creates the stamp helper. It then collects one main AuthParam and
 * a list of part AuthParams, and registers them. Each priority is basePriority plus a Priority
 * offset within a band of 16. Start must follow construction, because setTreasureBox, setTitle,
 * setWarnigText and setAverage look up the part names stored in progressCompName and
 * treasureCompName while the parameters are built. Later, StartRenewAction or Resume redraw the
 * current game's stamp. RequestSuccess, RequestFail and RequestBoxUp start result animations, and
 * IsSuccessFailEnd and IsBoxUpEnd are polled until those animations stop playing.
 */
using System;
using System.Collections.Generic;
using MJM.Item;
using MJM.CardItem.ChallengeScore;
using MJM.CardItem.ChallengeContents;
using UnityEngine;
using System.Linq;

using AEPlayer = DraveBex.AEPlayer;
using AEFunctions = DraveBex.AEFunctions;
using SpAPI = BribeVex.SpAPI;
using SeID = Sound.SoundDefines;
using MJM.SequenceAuthController;
using AEU = DraveBex;

namespace MJM.CardItem
{
    /// <summary>
    /// Every public entry point except Disp, Dispose and the result requests first checks IsVaild.
    /// A card that is not a challenge therefore stays inert.
    /// </summary>
    public class CardItemDisplayChallenge : ICardItemDisplay, ICardItemDisplayChallenge, IDisposable
    {
        // ここからカード本体
        private AuthController authController;
        /// <summary>
        /// Rebuilt by makeChallangeCardAuthParam and passed to setAuthParams as an array.
        /// </summary>
        private List<AuthParam> partsAuthParams;
        private AuthParam mainAuthParam;
        private CardDisplayType dispType;
        /// <summary>
        /// Parts needed in every display type. Their priorities get basePriority added when they
        /// are collected.
        /// </summary>
        private readonly AuthParam[] commonPartsAuthParams = new AuthParam[]
        {
            // レイアウト系
            new AuthParam(DraveBex.FileSets.CARD.CHALLENGE.CompList.LAYOUT_GAME, 0, AEU.WrapMode.Loop, true),
            new AuthParam(DraveBex.FileSets.CARD.CHALLENGE.CompList.LAYOUT_RESULT, 0, AEU.WrapMode.Loop, true),
            // ゲーム順ユニット系
            new AuthParam(DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_CURRENT, (int)Priority.UnitWaku, AEU.WrapMode.Once, false),
        };
        /// <summary>
        /// Added only when dispType is GameActive.
        /// </summary>
        private readonly AuthParam[] gamePartsAuthParams = new AuthParam[]
        {
            new AuthParam(DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_REACH, (int)Priority.UintWakuMessage, AEU.WrapMode.Once, false), // Once-DI
            new AuthParam(DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_COMPLETE, (int)Priority.UintWakuMessage, AEU.WrapMode.Once, false), // Once-DI
            new AuthParam(DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_FAIL, (int)Priority.UintWakuMessage, AEU.WrapMode.Once, false), // Once-DI
        };
        /// <summary>
        /// Added only when dispType is Result.
        /// </summary>
        private readonly AuthParam[] resultPartsAuthParams = new AuthParam[]
        {
            new AuthParam(DraveBex.FileSets.CARD.CHALLENGE.CompList.RESULT_HANABI, (int)Priority.Hanabi, AEU.WrapMode.Loop, false),                 // Loop
            new AuthParam(DraveBex.FileSets.CARD.CHALLENGE.CompList.RESULT_SUCCESS, (int)Priority.SuccessFail, AEU.WrapMode.Loop, false),            // Loop
            new AuthParam(DraveBex.FileSets.CARD.CHALLENGE.CompList.RESULT_FAILURE, (int)Priority.SuccessFail, AEU.WrapMode.Loop, false),            // Loop
        };

        /// <summary>
        /// Indexed by (int)Rarity, so the rarity value must lie between 0 and 4.
        /// </summary>
        private readonly string[] baseNames = new string[]
        {
            string.Empty,                                                           // None
            DraveBex.FileSets.CARD.CHALLENGE.CompList.BASE_NORMAL,                    // Wood
            DraveBex.FileSets.CARD.CHALLENGE.CompList.BASE_NORMAL,                    // Silver
            DraveBex.FileSets.CARD.CHALLENGE.CompList.BASE_SILVER,                    // Gold
            DraveBex.FileSets.CARD.CHALLENGE.CompList.BASE_GOLD,                      // Special
        };
        /// <summary>
        /// Indexed by (int)TreasureBoxKind in every place it is used, so the reward kind must lie
        /// between 0 and 4.
        /// </summary>
        private readonly string[] boxCompNames = new string[]
        {
            string.Empty,                                                           // None
            DraveBex.FileSets.CARD.CHALLENGE.CompList.TREASUREBOX_WOOD,               // Wood
            DraveBex.FileSets.CARD.CHALLENGE.CompList.TREASUREBOX_SILVER,             // Silver
            DraveBex.FileSets.CARD.CHALLENGE.CompList.TREASUREBOX_GOLD,               // Gold
            DraveBex.FileSets.CARD.CHALLENGE.CompList.TREASUREBOX_SPECIAL,            // Special
        };
        /// <summary>
        /// Layer names that setTreasureBox makes visible inside each box composition, indexed the
        /// same way as boxCompNames.
        /// </summary>
        private readonly string[] boxNames = new string[]
        {
            string.Empty,   // None
            "WOOD",         // Wood
            "SILVER",       // Silver
            "GOLD",         // Gold
            "SPECIAL",      // Special
        };
        /// <summary>
        /// Holds the box sheet name, such as "TREASUREBOX_3", after construction. RequestBoxUp and
        /// IsBoxUpEnd overwrite it with a box content name, so setTreasureBox must run before
        /// either of them.
        /// </summary>
        private string treasureCompName = string.Empty;
        private string progressCompName = string.Empty;
        /// <summary>
        /// Upper limit on the number of registered and drawn boxes. Rewards beyond the fifth are
        /// ignored.
        /// </summary>
        private const int boxMax = 5;

        /// <summary>
        /// Offsets added to basePriority. Resolved values: Layout 0, Base 1, PartsStart 2, Progress
        /// 3, Treasure 4, Unit 5, UnitWaku 6, UintWakuMessage 7, TreasureUnit 8, SuccessFail 13,
        /// TreasureUp 14, Hanabi 15 and Max 16.
        /// </summary>
        private enum Priority
        {
            Layout = 0,                     // レイアウト
            Base = Layout + 1,              // ベースとなるキャンパスの用紙
            PartsStart = Layout + 2,        // パーツ配置の基準値
            Progress = PartsStart + 1,      // 進行状況の台紙
            Treasure = Progress + 1,        // 達成報酬の宝箱台紙
            Unit = PartsStart + 3,          // 予約ユニットの枠と文字列

            UnitWaku = Unit + 1,            // 予約ユニの枠
            UintWakuMessage = UnitWaku + 1, // 予約ユニに説明文字列

            /// <summary>
            /// Box contents take 8 plus their index, so five boxes use 8 to 12 and stay below
            /// SuccessFail at 13.
            /// </summary>
            TreasureUnit = Priority.Treasure + 4,   // 宝の大きさ違い

            SuccessFail = Priority.Max - 3,     // 成功失敗
            TreasureUp = Priority.Max - 2,      // 達成入力の宝箱
            Hanabi = Priority.Max - 1,          // 花火

            Max = 16,                           // カード優先度の1セットの最大値
        };

        // 収めるファイル名が変わるパーツ
        private ProgresStamp progressStamp = null;

        /// <summary>
        /// Passed as NotConnectAuthParts in setAuthParams.
        /// </summary>
        private readonly string[] notConnectAuthParts = new string[]
        {
            DraveBex.FileSets.CARD.CHALLENGE.CompList.LAYOUT_GAME,
            DraveBex.FileSets.CARD.CHALLENGE.CompList.LAYOUT_RESULT,
        };

        // 計測
        private DebugTimeRecord debugRecord = new DebugTimeRecord();

        /// <summary>
        /// Everything is registered here, so constructing with a non-challenge card leaves the
        /// controller without parameters.
        /// </summary>
        public CardItemDisplayChallenge(CardItemHeader cardParam, int basePriority, AEAuthScreenManager screenManager = null, CardDisplayType dispType = CardDisplayType.GameActive)
        {
            this.CardParam = cardParam;
            this.authController = new AuthController();
            this.basePriority = basePriority;
            this.dispType = dispType;

            initCardAuth(screenManager);
        }

        #region ICardItemDisplay
        public CardItemHeader CardParam { get; set; }
        public int GetBasePriority { get { return this.basePriority; } }
        public AEPlayer GetPlayer { get { return this.authController.authPlayer; } }
        private int basePriority;
        /// <summary>
        /// The top of this card's priority band. With basePriority 100 this gives 116.
        /// </summary>
        public int GetMaxPriority { get { return this.basePriority + (int)Priority.Max; } }

        /// <summary>
        /// True only when the header exists, has type Challenge and is actually a CardItemChallenge
        /// instance. A challenge-typed header of another class is rejected.
        /// </summary>
        public bool IsVaild
        {
            get
            {
                if (this.CardParam == null)
                {
                    return false;
                }
                if (this.CardParam.Type != CardType.Challenge)
                {
                    return false;
                }
                if (this.CardParam as CardItemChallenge == null)
                {
                    // 挑戦としての表示はしない
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Null whenever IsVaild is false. Callers guard with IsVaild before dereferencing it.
        /// </summary>
        private CardItemChallenge challengeParam
        {
            get
            {
                if (this.IsVaild==false)
                {
                    return null;
                }
                return this.CardParam as CardItemChallenge;
            }
        }

        public void Dispose()
        {
            this.authController.Dispose();
        }

        /// <summary>
        /// Does nothing for an invalid card. The order matters: setProgress creates the progress
        /// sheet, and setTreasureBox, setTitle, setWarnigText and setAverage all look that sheet
        /// up, returning early if it is missing.
        /// </summary>
        public void Start(CardPosition position = CardPosition.None)
        {
            if (this.IsVaild == false)
            {
                return;
            }
            debugRecord.StartRecord("CardChallenge OnEntry");

            // カードの再生
            this.authController.Start();

            // 配置の登録
            this.snapLayout(position, this.authController.authPlayer, "CHALLENGE__POS");

            // 進行状況
            bool stampBaseOff = false;
            {
                // 定積平均ならベースを消す
                if (this.challengeParam.ChallengeType == ChallengeType.Average)
                {
                    // For the Average type the stamps are drawn with their base turned off.
                    stampBaseOff = true;
                }
            }
            // Draws stamps from the stored history, then the frame for the next slot.
            this.setProgress(this.progressCompName,
                this.challengeParam.ScoreHistory, this.challengeParam.UsedGameNum, this.challengeParam.BaseGameNum, stampBaseOff);

            // 宝箱ボックス
            this.setTreasureBox(this.challengeParam.Rewards);

            // 挑戦名称
            this.setTitle(this.challengeParam.ThemeString);

            //注意文
            this.setWarnigText(this.challengeParam.ChallengeType);

            //定積平均チャレンジの場合に「平均：」のテキスト表示と平均値の取得
            this.setAverage(this.challengeParam);

            debugRecord.EndRecord("CardChallenge OnEntry");
        }

        /// <summary>
        /// Attaches the card to the info player's "INFO__POS" layer instead of the card player.
        /// </summary>
        public void SnapInfo(ICardItemInfo cardInfo, CardPosition position = CardPosition.None)
        {
            if (this.IsVaild == false)
            {
                return;
            }
            this.snapLayout(position, cardInfo.GetPlayer, "INFO__POS");
        }

        public void Disp(bool dispFlag)
        {
            this.authController.Disp(dispFlag);
        }

        /// <summary>
        /// Redraws only the current game's slot from the new parameters. Past stamps and the boxes
        /// are left in place.
        /// </summary>
        public void StartRenewAction(CardItemHeader renewParam)
        {
            if (this.IsVaild == false)
            {
                return;
            }
            // swap内で先にStartが呼ばれる組み合わせがあった場合のみ
            // 片方を先行してStartしていることで、カードの種類が違う状態で来ることがあるので、それのブロック
            if (this.CardParam.Type != renewParam.Type)
            {
                // A header of a different type is ignored, so CardParam always stays a challenge
                // card.
                return;
            }
            this.CardParam = renewParam;

            // 進行状況の更新
            this.progressStamp.SetParam(this.challengeParam);
            // Reuses progressCompName from construction. A renewed card with a different
            // BaseGameNum would still be drawn on the original sheet.
            this.setCurrentProgress(this.progressCompName, this.challengeParam.ChallengeType,
                this.challengeParam.CurrentGameScore, this.challengeParam.UsedGameNum);
        }

        public void UpdateRenewAction()
        {
        }

        public void EndRenewAction(CardItemHeader renewParam)
        {
        }

        public void Resume(CardItemHeader cardParam)
        {
            // Resume reuses the renew path, so a resumed card also gets its current slot redrawn.
            StartRenewAction(cardParam);
            Disp(false);    // OutのアニメーションがBlank状態にするため、最終的に隠れる
        }
        #endregion

        #region ICardItemDisplayChallenge
        /// <summary>
        /// Plays the success and fireworks parts together. IsSuccessFailEnd waits for both to stop.
        /// </summary>
        public void RequestSuccess()
        {
            this.authController.requestAuthParts(DraveBex.FileSets.CARD.CHALLENGE.CompList.RESULT_SUCCESS, string.Empty, SnapMode.None);
            this.authController.requestAuthParts(DraveBex.FileSets.CARD.CHALLENGE.CompList.RESULT_HANABI, string.Empty, SnapMode.None);
            this.quakeSuccessFail();

            // SE再生
            SoundManager.requestSceneSE(SeID.RESULT_SE_CHALLENGE_SUCCESS, SoundManager.SourceCategory.SE_2D);
        }

        /// <summary>
        /// Plays only the failure part. IsSuccessFailEnd falls back to it when the success pair is
        /// absent.
        /// </summary>
        public void RequestFail()
        {
            this.authController.requestAuthParts(DraveBex.FileSets.CARD.CHALLENGE.CompList.RESULT_FAILURE, string.Empty, SnapMode.None);
            this.quakeSuccessFail();

            // SE再生
            SoundManager.requestSceneSE(SeID.RESULT_SE_CHALLENGE_FAIL, SoundManager.SourceCategory.SE_2D);
        }

        /// <summary>
        /// Checks the success and fireworks pair first, then the failure part. When none of these
        /// players exists, it reports true so that a caller's wait loop ends.
        /// </summary>
        public bool IsSuccessFailEnd()
        {
            AEPlayer successPlay = this.authController.getAuthPartsPlayer(DraveBex.FileSets.CARD.CHALLENGE.CompList.RESULT_SUCCESS, string.Empty);
            AEPlayer hanabiPlay = this.authController.getAuthPartsPlayer(DraveBex.FileSets.CARD.CHALLENGE.CompList.RESULT_HANABI, string.Empty);
            if (successPlay != null && hanabiPlay != null)
            {
                if (successPlay.playState != AEU.PlayState.Playing && hanabiPlay.playState != AEU.PlayState.Playing)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            AEPlayer failurePlay = this.authController.getAuthPartsPlayer(DraveBex.FileSets.CARD.CHALLENGE.CompList.RESULT_FAILURE, string.Empty);
            if (failurePlay != null)
            {
                if (failurePlay.playState != AEU.PlayState.Playing)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// no is zero-based and is ignored if out of range. For example, no = 0 plays the box on
        /// layer "BOX_1", raised to basePriority + 14 so it shows above the other parts.
        /// </summary>
        public void RequestBoxUp(int no)
        {
            if (this.IsVaild == false)
            {
                return;
            }
            if (this.challengeParam.Rewards == null)
            {
                return;
            }
            if (no < 0 || no >= this.challengeParam.Rewards.Length)
            {
                return;
            }
            // Picks the composition by the reward's kind, because the part was registered per kind
            // on that box layer.
            this.treasureCompName = this.boxCompNames[(int)this.challengeParam.Rewards[no]];
            string layerDest = "BOX_" + (no + 1).ToString();
            AEPlayer play = this.authController.getAuthPartsPlayer(this.treasureCompName, layerDest);
            if (play == null)
            {
                return;
            }
            play.priority = this.basePriority + (int)Priority.TreasureUp;
            play.Play();
        }

        /// <summary>
        /// Reports true as soon as no box player is still playing. Boxes with no player are
        /// skipped, and an invalid card or null rewards also count as finished.
        /// </summary>
        public bool IsBoxUpEnd()
        {
            if (this.IsVaild == false)
            {
                return true;
            }
            if (this.challengeParam.Rewards == null)
            {
                return true;
            }
            for (int i = 0; i < this.challengeParam.Rewards.Length; i++)
            {
                this.treasureCompName = this.boxCompNames[(int)this.challengeParam.Rewards[i]];
                string layerDest = "BOX_" + (i + 1).ToString();
                AEPlayer play = this.authController.getAuthPartsPlayer(this.treasureCompName, layerDest);
                if (play == null)
                {
                    continue;
                }
                if (play.playState == AEU.PlayState.Playing)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region private method
        /// <summary>
        /// 登録パラメータの取得
        /// </summary>
        /// <param name="challengeCard"></param>
        private void makeChallangeCardAuthParam(CardItemChallenge challengeCard)
        {
            // base
            {
                // The base sheet is chosen by rarity and becomes the main parameter at priority
                // basePriority + 1.
                string compName = this.baseNames[(int)challengeCard.Rarity];
                this.mainAuthParam = new AuthParam(compName, this.basePriority + (int)Priority.Base, AEU.WrapMode.Loop, false);
            }

            this.partsAuthParams = new List<AuthParam>();

            // 共通パーツ
            foreach (var param in this.commonPartsAuthParams)
            {
                // Adds basePriority to the priority held in the entry before it is listed.
                param.priority += this.basePriority;
                this.partsAuthParams.Add(param);
            }

            // 宝箱ボックス
            {
                // Caps the count at boxMax. For example, 7 rewards register the sheet
                // "TREASUREBOX_5" and five box contents.
                int addNum = challengeCard.Rewards.Length;
                if (addNum >= boxMax)
                {
                    addNum = boxMax;
                }

                // 箱台紙
                this.treasureCompName = string.Format("TREASUREBOX_{0}", addNum);
                AuthParam param = new AuthParam(this.treasureCompName,
                    this.basePriority + (int)Priority.Treasure, AEU.WrapMode.Loop, false);
                this.partsAuthParams.Add(param);


                // 中身
                for (int i = 0; i < addNum; i++)
                {
                    TreasureBoxKind kind = challengeCard.Rewards[i];
                    // One content part per box, at basePriority + 8 + i, which keeps the boxes in
                    // order and above the box sheet.
                    param = new AuthParam(this.boxCompNames[(int)kind],
                        this.basePriority + (int)Priority.TreasureUnit + i, AEU.WrapMode.Loop, true);
                    this.partsAuthParams.Add(param);
                }
            }

            // 挑戦進行ベース
            this.progressCompName = string.Format("PROGRESS_BASE_{0:00}",
                    this.challengeParam.BaseGameNum);
            {
                // The sheet name comes from BaseGameNum, padded to two digits. BaseGameNum 5 gives
                // "PROGRESS_BASE_05". setProgress and the other Start steps look the sheet up by
                // this name.
                AuthParam param = new AuthParam(this.progressCompName,
                    this.basePriority + (int)Priority.Progress, AEU.WrapMode.Loop, false);
                this.partsAuthParams.Add(param);
            }

            // スタンプ
            if (this.progressStamp != null)
            {
                foreach (var compName in this.progressStamp.GetCompNames())
                {
                    // Each stamp composition gets priority basePriority + 5, the same value as
                    // Priority.Unit. The same entry is added BaseGameNum times.
                    var param = new AuthParam(compName, this.basePriority + 5, AEU.WrapMode.Loop, false);
                    for (int i=0; i<this.challengeParam.BaseGameNum; i++)
                    {
                        this.partsAuthParams.Add(param);
                    }
                }
            }

            // Game画面しか出さないパーツ
            {
                // Menu and GameGray displays get neither the game-only nor the result-only parts.
                if (this.dispType == CardDisplayType.GameActive)
                {
                    foreach (var param in this.gamePartsAuthParams)
                    {
                        param.priority += this.basePriority;
                        this.partsAuthParams.Add(param);
                    }
                }
            }

            // 結果画面しか出さないパーツ
            {
                if (this.dispType == CardDisplayType.Result)
                {
                    foreach (var param in this.resultPartsAuthParams)
                    {
                        param.priority += this.basePriority;
                        this.partsAuthParams.Add(param);
                    }
                }
            }
        }

        /// <summary>
        /// カードごとの画像登録処理
        /// </summary>
        /// <param name="screenManager"></param>
        private void initCardAuth(AEAuthScreenManager screenManager)
        {
            if (this.IsVaild == false)
            {
                return;
            }
            // The stamp helper must exist before makeChallangeCardAuthParam runs, because that
            // method asks it for its composition names.
            this.progressStamp = new ProgresStamp(this.challengeParam, this.authController);
            this.makeChallangeCardAuthParam(this.challengeParam);

            // Parts are registered with PartsStart (basePriority + 2) as their base priority.
            this.authController.setAuthParams(DraveBex.FileSets.CARD.CHALLENGE.FileSet, this.mainAuthParam, this.partsAuthParams.ToArray(),
                basePriority: this.basePriority + (int)Priority.PartsStart,
                screenManager: screenManager,
                RequestAuthPartsOnlyExistLayer: true,
                NotConnectAuthParts: this.notConnectAuthParts);
        }

        // カードごとの情報のセット
        private void setTreasureBox(MJM.Item.TreasureBoxKind[] boxes)
        {
            // 上記gameで設定済み
            AEPlayer progressPlayer = this.authController.getAuthPartsPlayer(this.progressCompName, string.Empty);
            // Places the box sheet on the progress sheet's "TREASURE__POS" layer, then fills at
            // most boxMax slots from boxes.
            if (progressPlayer == null)
            {
                return;
            }
            AEPlayer treasureBaseBlay = this.authController.requestAuthParts(this.treasureCompName, string.Empty, SnapMode.None);
            if (progressPlayer == null)
            {
                return;
            }
            this.authController.snapToAELayer(treasureBaseBlay, progressPlayer, "TREASURE__POS");
            // Box i goes on layer "BOX_{i+1}". With three rewards only BOX_1 to BOX_3 are filled.
            for (int i = 0; i < boxMax; i++)
            {
                if (i < boxes.Length)
                {
                    string layerDest = "BOX_" + (i + 1).ToString();
                    AEPlayer play = this.authController.requestAuthParts(
                        this.boxCompNames[(int)boxes[i]], layerDest, SnapMode.None);
                    if (play != null)
                    {
                        // Inside the chosen box composition, the layer named after the kind is
                        // made visible.
                        string targetLayer = this.boxNames[(int)boxes[i]];
                        AEFunctions.SetVisibleLayer(play.composition, targetLayer, true);
                    }
                    this.authController.snapToAELayer(play, treasureBaseBlay, layerDest);
                }
            }
        }

        private void setProgress(string progressCompName, IScore[] scores, int usedGameNum, int baseGameNum, bool stampBaseOff)
        {
            // 進捗台上
            AEPlayer progressPlayer = this.authController.requestAuthParts(progressCompName, string.Empty, SnapMode.None);
            // Without the sheet nothing else can be attached, so the rest of the method is
            // skipped.
            if (progressPlayer == null)
            {
                return;
            }
            // The sheet itself is snapped to the "DATA__POS" layer.
            this.authController.snapToAELayer(progressPlayer, "DATA__POS");

            if (this.progressStamp == null)
            {
                return;
            }

            // 過去の結果入力
            for (int i = 0; i < baseGameNum; i++)
            {
                // Slots are numbered from 1, so history index 0 goes to "PROGRESS_1__POS".
                string layerListPos = string.Format("PROGRESS_{0}__POS", i + 1);

                // Only recorded games get a stamp. Later slots up to baseGameNum stay empty.
                if (i < scores.Length)
                {
                    AEPlayer stampPlayer = this.progressStamp.SetStamp(scores[i], i, stampBaseOff);
                    if (stampPlayer != null)
                    {
                        this.authController.snapToAELayer(stampPlayer, progressPlayer, layerListPos);
                    }

                }
            }

            // 次に予約できるユニットの枠
            {
                // The current-unit frame is shown only outside Menu and GameGray displays.
                if (this.dispType != CardDisplayType.Menu &&
                    this.dispType != CardDisplayType.GameGray)
                {
                    // In GameActive the frame marks the next game: with usedGameNum 2 it goes to
                    // "PROGRESS_3__POS". In other displays, such as Result, it stays on
                    // "PROGRESS_2__POS".
                    int index = usedGameNum;
                    if (this.dispType == CardDisplayType.GameActive)
                    {
                        index += 1;
                    }
                    string layerListPos = string.Format("PROGRESS_{0}__POS", index);

                    // 現在の入力候補ユニット
                    AEPlayer waku = this.authController.requestAuthParts(
                        DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_CURRENT, string.Empty, SnapMode.None);
                    if (waku != null)
                    {
                        this.authController.snapToAELayer(waku, progressPlayer, layerListPos);
                    }
                }
            }
        }

        private void setCurrentProgress(string progressCompName, ChallengeType challengeType, IScore current, int usedGameNum)
        {
            // 進捗台上
            AEPlayer progressPlayer = this.authController.getAuthPartsPlayer(progressCompName, string.Empty);
            if (progressPlayer == null)
            {
                return;
            }
            if (this.progressStamp == null)
            {
                return;
            }

            // ゲーム順ユニット系を消す
            this.authController.destroyAuthParts(DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_REACH, string.Empty);
            this.authController.destroyAuthParts(DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_COMPLETE, string.Empty);
            this.authController.destroyAuthParts(DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_FAIL, string.Empty);

            // スタンプを消す
            this.progressStamp.CancelStamp(usedGameNum);

            // The current game's slot: usedGameNum 2 gives "PROGRESS_3__POS", the same slot whose
            // stamp was just cancelled.
            string layerListPos = string.Format("PROGRESS_{0}__POS", usedGameNum + 1);

            // サンプル：リーチ演出
            bool isSuccess = this.challengeParam.Contents.IsSuccess(this.challengeParam);
            bool isFailure = this.challengeParam.Contents.IsFailure(this.challengeParam);
            bool isReach = this.challengeParam.Contents.IsReach(this.challengeParam);
            AEPlayer resolvePlayer = null;
            // At most one message part is shown. Success wins over failure, and failure wins over
            // reach. When none of them holds, no message is placed.
            if (isSuccess)
            {
                resolvePlayer = this.authController.requestAuthParts(
                    DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_COMPLETE, string.Empty, SnapMode.None);
            }
            else if (isFailure)
            {
                resolvePlayer = this.authController.requestAuthParts(
                    DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_FAIL, string.Empty, SnapMode.None);
            }
            else if (isReach)
            {
                resolvePlayer = this.authController.requestAuthParts(
                    DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_REACH, string.Empty, SnapMode.None);
            }
            if (resolvePlayer != null)
            {
                this.authController.snapToAELayer(resolvePlayer, progressPlayer, layerListPos);
            }

            // 新しい進捗を上にスタンプ
            bool isStampPush = this.isStumpPush(challengeType, current, isSuccess, isFailure);
            // Whether the stamp is placed depends on isStumpPush. When it returns false, the slot
            // stays empty after the cancel above.
            if (isStampPush == false)
            {
                return;
            }

            // 新規スタンプして設置
            AEPlayer stampPlayer = this.progressStamp.SetStamp(current, usedGameNum, false);
            // The new stamp reuses the slot index usedGameNum, with the base kept on.
            if (stampPlayer != null)
            {
                this.authController.snapToAELayer(stampPlayer, progressPlayer, layerListPos);
            }
        }

        /// <summary>
        /// Decides whether the current match gets a stamp now. Chicha stamps only when the status
        /// is not Undecided and recovery mode is off. NoFurikomi stamps only on failure. Other types
        /// stamp when the card succeeded or failed, or the match score succeeded.
        /// </summary>
        private bool isStumpPush(ChallengeType challengeType, IScore current, bool isSuccess, bool isFail)
        {
            MJM.CardItem.ChallengeScore.ChichaScore chichaScore = null;

            // Chicha and NoFurikomi have their own rules, and every other type goes to the default
            // branch.
            switch (challengeType)
            {
                case ChallengeType.Chicha:
                    chichaScore = current as MJM.CardItem.ChallengeScore.ChichaScore;
                    if (chichaScore == null)
                    {
                        return false;
                    }
                    if (chichaScore.MyStatus == MJM.CardItem.ChallengeScore.ChichaScore.Status.Undecided)
                    {
                        return false;
                    }
                    if (SpAPI.IsRecoveryMode())
                    {
                        return false;
                    }
                    break;

                case ChallengeType.NoFurikomi:
                    if (isFail == false)
                    {
                        return false;
                    }
                    break;

                default:
                    if (isSuccess == false && isFail == false &&
                        current.IsSuccess(this.challengeParam) == false)
                    {
                        return false;
                    }
                    break;

            }

            return true;
        }

        private void setTitle(string title)
        {
            // Looks up three title layers on the progress sheet and hides all of them first, so
            // the previous title never remains.
            AEPlayer progressPlayer = this.authController.getAuthPartsPlayer(this.progressCompName, string.Empty);
            if (progressPlayer == null)
            {
                return;
            }

            var title1 = progressPlayer.FindTextLayerByPath("TITLE/TITLE__TEXT");
            var title2 = progressPlayer.FindTextLayerByPath("TITLE/TITLE_1__TEXT");
            var title3 = progressPlayer.FindTextLayerByPath("TITLE/TITLE_2__TEXT");
            if (title1 == null || title2 == null || title3 == null)
            {
                return;
            }
            title1.Text = string.Empty;
            title1.Layer.videoActive = false;
            title2.Text = string.Empty;
            title2.Layer.videoActive = false;
            title3.Text = string.Empty;
            title3.Layer.videoActive = false;
            // A title with no newline uses the single layer. "A\nB" puts A and B on the two split
            // layers. Three or more lines leave every title layer hidden.
            string[] title12 = title.Split('\n');
            if (title12.Length == 1)
            {
                title1.Text = title;
                title1.Layer.videoActive = true;
            }
            else if (title12.Length == 2)
            {
                title2.Text = title12[0];
                title3.Text = title12[1];
                title2.Layer.videoActive = true;
                title3.Layer.videoActive = true;
            }
            else
            {
                // 定義なし
            }
        }
            
        /// <summary>
        /// CardPosition.None skips placement. Result uses the result layout and every other
        /// position uses the game layout. The layout part is requested only if it is not already
        /// present.
        /// </summary>
        private void snapLayout(CardPosition position, AEPlayer player, string posLayer)
        {
            if (position == CardPosition.None)
            {
                return;
            }

            string layoutName = DraveBex.FileSets.CARD.CHALLENGE.CompList.LAYOUT_GAME;
            if (position == CardPosition.Result)
            {
                layoutName = DraveBex.FileSets.CARD.CHALLENGE.CompList.LAYOUT_RESULT;
            }
            AEPlayer layoutPlayer = this.authController.getAuthPartsPlayer(layoutName, string.Empty);
            if (layoutPlayer == null)
            {
                layoutPlayer = this.authController.requestAuthParts(layoutName, string.Empty, SnapMode.None);
            }
            if (layoutPlayer == null)
            {
                return;
            }

            if (player != null && layoutPlayer != null)
            {
                // Pins player to posLayer of the layout player.
                AEFunctions.SnapToAELayerPermanent(layoutPlayer, posLayer, player);
            }
        }

        /// <summary>
        /// Only the AgariChain type gets a warning, and it writes the fixed text below into
        /// "WARNING__TEXT" and makes it visible.
        /// </summary>
        private void setWarnigText(ChallengeType challengeType)
        {
            AEPlayer progressPlayer = this.authController.getAuthPartsPlayer(this.progressCompName, string.Empty);
            if (progressPlayer == null)
            {
                return;
            }
            if (challengeType != ChallengeType.AgariChain)
            {
                return;
            }

            var warningText = progressPlayer.FindTextLayer("WARNING__TEXT");
            if (warningText == null)
            {
                return;
            }
            warningText.Text = messageAgariChain;
            warningText.Layer.videoActive = true;
        }
        private const string messageAgariChain = "※試合をまたいでの連続アガリは無効";

        /// <summary>
        /// Shown only for the Average type, after at least one game has been used, and when the
        /// contents really are an AverageChallenge.
        /// </summary>
        private void setAverage(CardItemChallenge challengeParam)
        {
            AEPlayer progressPlayer = this.authController.getAuthPartsPlayer(this.progressCompName, string.Empty);
            if (progressPlayer == null)
            {
                return;
            }
            if (challengeParam.ChallengeType != ChallengeType.Average)
            {
                return;
            }
            if (challengeParam.UsedGameNum <= 0)
            {
                return;
            }

            AverageChallenge content = challengeParam.Contents as AverageChallenge;
            if (content == null)
            {
                return;
            }

            // Computed by AverageChallenge.GetAverageBy100 from the whole card, then written to
            // the "AVERAGE" layer of the progress sheet.
            int average = AverageChallenge.GetAverageBy100(challengeParam);

            AE.ILayer averageNode = AEFunctions.FindLayerByPath(progressPlayer.composition, "AVERAGE");
            if (averageNode == null)
            {
                return;
            }

            this.authController.setNumber(averageNode, 
                string.Empty, average, 3);
            this.authController.setVisibleLayer(averageNode, true);
        }

        /// <summary>
        /// Plays the result layout part if it exists. Both RequestSuccess and RequestFail call
        /// this.
        /// </summary>
        private void quakeSuccessFail()
        {
            AEPlayer resultLayout = this.authController.getAuthPartsPlayer(DraveBex.FileSets.CARD.CHALLENGE.CompList.LAYOUT_RESULT, string.Empty);
            if (resultLayout != null)
            {
                resultLayout.Play();
            }
        }

        #endregion
    }
}
