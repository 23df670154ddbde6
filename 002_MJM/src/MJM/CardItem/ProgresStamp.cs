/*
 * Places per-slot result stamps for a challenge on the animation controller it is given, with
 * slots numbered 0 to 9. SetStamp reads a score's unit type and success flag, picks a success or
 * failure composition from two tables indexed by ScoreUnitType and requests a part named by the
 * slot number. For numeric unit types it also writes the score into the part's NUM text.
 * stampCompNames records which composition occupies each slot, so that a new stamp or CancelStamp
 * destroys the previous part first. The challenge data comes from the constructor or SetParam.
 */
using System.Collections.Generic;
using UnityEngine;
using AEU = DraveBex;
using CardItemHeaderClass = MJM.CardItem.CardItemHeader;

namespace MJM.CardItem
{
    /// <summary>
    /// プログレススタンプ
    /// </summary>
    public class ProgresStamp
    {
        /// <summary>プログレスの最大数</summary>
        private const int progressMax = 10;

        /// <summary>作成者クラス</summary>
        private MJM.SequenceAuthController.AuthController authController;

        /// <summary>挑戦データ</summary>
        private CardItemChallenge challengeParam;

        /// <summary>成功演出コンポーネントリスト</summary>
        private readonly string[] successCompNames =
        {
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_SUCCES_BOOL,
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_SUCCES_RANK,
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_SUCCES_KAI,
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_SUCCES_MAI,
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_SUCCES_RENCHAN,
        };

        /// <summary>失敗演出コンポーネントリスト</summary>
        private readonly string[] failCompNames =
        {
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_FAILURE_BOOL,
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_FAILURE_RANK,
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_FAILURE_KAI,
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_FAILURE_MAI,
            DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_FAILURE_BOOL,
        };

        /// <summary>プログレス毎の適用中コンポーネント</summary>
        private string[] stampCompNames = new string[progressMax];

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="challengeParam">挑戦情報</param>
        /// <param name="authController">作成者クラス</param>
        public ProgresStamp(
            CardItemChallenge challengeParam,
            MJM.SequenceAuthController.AuthController authController
        )
        {
            // This class uses the controller but never disposes it.
            this.challengeParam = challengeParam;
            this.authController = authController;

            // Slots start as string.Empty, not null, because CancelStamp compares against
            // string.Empty to detect an empty slot.
            for (int i = 0; i < this.stampCompNames.Length; i++)
            {
                this.stampCompNames[i] = string.Empty;
            }
        }

        /// <summary>
        /// 挑戦情報セット
        /// </summary>
        /// <param name="challengeParam">挑戦情報</param>
        public void SetParam(CardItemChallenge challengeParam)
        {
            this.challengeParam = challengeParam;
        }

        /// <summary>
        /// スタンプを押す
        /// </summary>
        /// <param name="score">スコア</param>
        /// <param name="progressNo">プログレス</param>
        /// <param name="baseOff">背景非表示フラグ</param>
        /// <returns>適用したプレイヤー</returns>
        public DraveBex.AEPlayer SetStamp(
            MJM.CardItem.ChallengeScore.IScore score,
            int progressNo,
            bool baseOff = false
        )
        {
            DraveBex.AEPlayer player = null;

            // Success is judged per score against the current challengeParam.
            var successFlg = score.IsSuccess(challengeParam);
            switch (score.UnitType(challengeParam))
            {
                // A plain success/failure unit gets a stamp without a number.
                case MJM.CardItem.ChallengeScore.ScoreUnitType.SuccessAndFailure:
                {
                    player = this.setStampTypeBool(successFlg, progressNo);
                    break;
                }
                // Numeric units show the score value on a success or failure composition of their
                // own unit type.
                case MJM.CardItem.ChallengeScore.ScoreUnitType.Rank:
                case MJM.CardItem.ChallengeScore.ScoreUnitType.Times:
                case MJM.CardItem.ChallengeScore.ScoreUnitType.Count:
                {
                    player = this.setStampTypeNum(
                        score.UnitType(challengeParam),
                        successFlg,
                        score.GetScoreValue(challengeParam),
                        progressNo,
                        baseOff
                    );
                    break;
                }
                // A successful Renchan shows its count; a failed one falls back to the plain bool
                // failure stamp.
                case MJM.CardItem.ChallengeScore.ScoreUnitType.Renchan:
                {
                    if (successFlg)
                    {
                        player = this.setStampTypeNum(
                            score.UnitType(challengeParam),
                            successFlg,
                            score.GetScoreValue(challengeParam),
                            progressNo,
                            baseOff
                        );
                    }
                    else
                    {
                        player = this.setStampTypeBool(successFlg, progressNo);
                    }
                    break;
                }
                // Any other unit type returns null and leaves the slot untouched.
                default:
                    break;
            }

            return player;
        }

        /// <summary>
        /// スタンプを取消す
        /// </summary>
        /// <param name="progressNo">プログレス</param>
        public void CancelStamp(int progressNo)
        {
            // An empty slot is a no-op. The part key is the slot number as text, for example slot
            // 3 gives "3". progressNo is used as an array index, so it must be 0 to 9.
            if (this.stampCompNames[progressNo] != string.Empty)
            {
                this.authController.destroyAuthParts(
                    this.stampCompNames[progressNo],
                    progressNo.ToString()
                );
                this.stampCompNames[progressNo] = string.Empty;
            }
        }

        /// <summary>
        /// プログレスに使用する成功失敗演出の文字列リスト取得
        /// </summary>
        /// <returns>文字列リスト</returns>
        public string[] GetCompNames()
        {
            var names = new List<string>();
            // The unit type is taken from the current-game score.
            var uniType = challengeParam.CurrentGameScore.UnitType(challengeParam);
            names.Add(this.GetSuccessCompName(uniType));
            names.Add(this.GetFailCompName(uniType));
            // Renchan stamps also use the bool compositions, so UNIT_SUCCES_BOOL is added to the
            // list.
            if (uniType == MJM.CardItem.ChallengeScore.ScoreUnitType.Renchan)
            {
                names.Add(DraveBex.FileSets.CARD.CHALLENGE.CompList.UNIT_SUCCES_BOOL);
            }

            return names.ToArray();
        }

        /// <summary>
        /// 成功演出の文字列取得
        /// </summary>
        /// <param name="unitType">スコアの計算タイプ</param>
        /// <returns>文字列</returns>
        public string GetSuccessCompName(MJM.CardItem.ChallengeScore.ScoreUnitType unitType)
        {
            if (unitType < MJM.CardItem.ChallengeScore.ScoreUnitType.SuccessAndFailure
                && unitType > MJM.CardItem.ChallengeScore.ScoreUnitType.Renchan)
            {
                return string.Empty;
            }
            // The enum value is used directly as an index, so the table order must match
            // ScoreUnitType's numbering; for example, value 0 gives UNIT_SUCCES_BOOL.
            return this.successCompNames[(int)unitType];
        }

        /// <summary>
        /// 失敗演出の文字列取得
        /// </summary>
        /// <param name="unitType">スコアの計算タイプ</param>
        /// <returns>文字列</returns>
        public string GetFailCompName(MJM.CardItem.ChallengeScore.ScoreUnitType unitType)
        {
            if (unitType < MJM.CardItem.ChallengeScore.ScoreUnitType.SuccessAndFailure
                && unitType > MJM.CardItem.ChallengeScore.ScoreUnitType.Renchan)
            {
                return string.Empty;
            }
            // The last failure entry reuses UNIT_FAILURE_BOOL, so the Renchan index yields the
            // bool failure composition.
            return this.failCompNames[(int)unitType];
        }

        /// <summary>
        /// 成功or失敗を示したスタンプ
        /// </summary>
        /// <param name="success">成功フラグ</param>
        /// <param name="progressNo">プログレス</param>
        /// <returns>表示に使用したパーツ</returns>
        private DraveBex.AEPlayer setStampTypeBool(bool success, int progressNo)
        {
            // Both outcomes use the SuccessAndFailure compositions, whatever the score's own unit
            // type.
            string compName = this.GetSuccessCompName(MJM.CardItem.ChallengeScore.ScoreUnitType.SuccessAndFailure);
            if (!success)
            {
                compName = this.GetFailCompName(MJM.CardItem.ChallengeScore.ScoreUnitType.SuccessAndFailure);
            }
            return this.requestStampPlayer(compName, progressNo);
        }

        /// <summary>
        /// 成功or失敗 + 数字のスタンプ
        /// </summary>
        /// <param name="unitType">スコアの計算タイプ</param>
        /// <param name="success">成功フラグ</param>
        /// <param name="num">数値</param>
        /// <param name="progressNo">プログレス</param>
        /// <param name="baseOff">背景非表示フラグ</param>
        /// <returns>表示に使用したパーツ</returns>
        private DraveBex.AEPlayer setStampTypeNum(
            MJM.CardItem.ChallengeScore.ScoreUnitType unitType,
            bool success,
            int num,
            int progressNo,
            bool baseOff
        )
        {
            string compName = this.GetSuccessCompName(unitType);
            if (!success)
            {
                compName = this.GetFailCompName(unitType);
            }
            DraveBex.AEPlayer player = this.requestStampPlayer(compName, progressNo);
            if (player != null)
            {
                // The number shown is a single digit: for example, 12 shows "9" and -1 shows "0".
                const int numMax = 9;

                var n = num;
                if (n < 0)
                {
                    n = 0;
                }
                if (n > numMax)
                {
                    n = numMax;
                }

                this.authController.findLayerAndSet(player, "NUM", n.ToString());
            }

            // baseOff hides the stamp's BASE layer.
            if (baseOff)
            {
                AE.ILayer layer = DraveBex.AEFunctions.FindLayer(player, "BASE");
                this.authController.setVisibleLayer(layer, false);
            }

            return player;
        }

        /// <summary>
        /// スタンプに使用するパーツを生成し、プログレス別に保持
        /// </summary>
        /// <param name="compName">コンポーネント名</param>
        /// <param name="progressNo">プログレス</param>
        /// <returns>生成したパーツ</returns>
        private DraveBex.AEPlayer requestStampPlayer(string compName, int progressNo)
        {
            // A slot outside 0 to 9 returns null without changing any state.
            if (progressNo < 0 || progressNo >= progressMax)
            {
                return null;
            }

            // The old part in the slot is destroyed first, so each slot holds at most one part.
            this.CancelStamp(progressNo);
            DraveBex.AEPlayer player = this.authController.requestAuthParts(
                compName,
                progressNo.ToString(),
                MJM.SequenceAuthController.SnapMode.None
            );
            // The composition name is recorded so that CancelStamp can destroy the part later by
            // the same name and slot key.
            this.stampCompNames[progressNo] = compName;
            return player;
        }
    }
}
