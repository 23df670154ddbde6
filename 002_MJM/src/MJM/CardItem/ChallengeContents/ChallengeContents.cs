/*
 * Decides whether a challenge card's goals have been met. Each class holds one target value and
 * judges success, failure and "reach" (one step away) from the card's current game score, its
 * score history and its used and base game counts. Success checks read only the score types a
 * class looks for and skip all others. UpdateScore rebuilds a score of the matching type from a
 * ChallengeScoreCounter and passes any other score through unchanged. deepClone rebuilds an
 * instance from its stored target, and equals compares exact runtime types and targets.
 */
using System;
using System.Linq;
using MJM.CardItem.ChallengeScore;

namespace MJM.CardItem.ChallengeContents
{
    /// <summary>
    /// アガり回数指定チャレンジ
    /// </summary>
    public class AgariChallenge : ChallengeContentsBase<AgariChallenge>
    {
        /// <summary>
        /// The number of agari needed in total; reaching it exactly counts, because IsSuccess
        /// compares with &gt;=.
        /// </summary>
        private readonly int targetScore;

        public AgariChallenge(int targetScore)
        {
            this.targetScore = targetScore;
        }

        protected override string toString()
        {
            return "" + targetScore + "回アガれ！";
        }

        /// <summary>
        /// Sums the agari counts from the history and the current score, then compares the sum with
        /// the target. For example, with target 3, history counts 1 and 1 and a current count of 1,
        /// the total is 3 and this returns true. Once UsedGameNum passes BaseGameNum it returns
        /// false even if the target was reached.
        /// </summary>
        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum > challengeCard.BaseGameNum) return false;

            var total = getTotalAgariCount(challengeCard);

            return total >= targetScore;
        }

        /// <summary>
        /// Returns false while games remain, so failure is decided only once UsedGameNum reaches
        /// BaseGameNum. At exactly the base count it fails unless IsSuccess holds. Past the base
        /// count it fails, since IsSuccess is then false. A null card, score or history never
        /// counts as failure.
        /// </summary>
        public override bool IsFailure(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum) return false;

            if (challengeCard.UsedGameNum == challengeCard.BaseGameNum && IsSuccess(challengeCard)) return false;

            return true;
        }

        /// <summary>
        /// True only when the total is exactly one short of the target. With target 3, a total of 2
        /// gives true and a total of 1 gives false. UsedGameNum is read before any null check, so
        /// the card must be non-null.
        /// </summary>
        public override bool IsReach(CardItemChallenge challengeCard)
        {
            if (challengeCard.UsedGameNum >= challengeCard.BaseGameNum) return false;
            if (IsSuccess(challengeCard)) return false;

            var total = getTotalAgariCount(challengeCard);

            return total + 1 == targetScore;
        }

        /// <summary>
        /// Only an AgariCountScore is replaced, with one built from the counter's AgariCount. A
        /// null score gives null, and a missing counter leaves the score as it is.
        /// </summary>
        public override IScore UpdateScore(IScore score, ChallengeScoreCounter scoreCounter)
        {
            if (score == null) return null;
            if (!(score is AgariCountScore)) return score;
            if (scoreCounter == null) return score;

            return new AgariCountScore(scoreCounter.AgariCount);
        }

        /// <summary>
        /// targetScore is the only state, so the clone compares equal to this instance.
        /// </summary>
        protected override IChallengeContents deepClone()
        {
            return new AgariChallenge(targetScore);
        }

        /// <summary>
        /// The exact runtime types are compared, so a derived instance with the same target is not
        /// equal.
        /// </summary>
        protected override bool equals(AgariChallenge other)
        {
            if (other == null) return false;
            if (GetType() != other.GetType()) return false;

            return targetScore == other.targetScore;
        }

        /// <summary>
        /// Entries that are not AgariCountScore add nothing, so an empty history and a current
        /// score of another type give 0. The history is enumerated without a null check; IsSuccess
        /// guards it before calling here.
        /// </summary>
        private int getTotalAgariCount(CardItemChallenge card)
        {
            var total = 0;

            foreach (var score in card.ScoreHistory)
            {
                var chainScore = score as AgariCountScore;
                if (chainScore != null)
                {
                    total += chainScore.Count;
                    continue;
                }
            }

            var currentScore = card.CurrentGameScore as AgariCountScore;
            if (currentScore != null)
            {
                total += currentScore.Count;
            }

            return total;
        }
    }

    /// <summary>
    /// N連続アガり指定チャレンジ
    /// </summary>
    public class AgariChainChallenge : ChallengeContentsBase<AgariChainChallenge>
    {
        /// <summary>
        /// The streak length needed, compared with &gt;= against the best streak stored in a score.
        /// </summary>
        public readonly int TargetChain;

        public AgariChainChallenge(int targetChain)
        {
            TargetChain = targetChain;
        }

        protected override string toString()
        {
            return "" + TargetChain + "局連続でアガれ！";
        }

        /// <summary>
        /// Succeeds when any single AgariChainCountScore, current or past, has a BestChainCount at
        /// or above the target. Streaks are never summed across entries. With target 3, a history
        /// best of 2 and a current best of 3 give true at the current-score check, before the
        /// history is read.
        /// </summary>
        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum > challengeCard.BaseGameNum) return false;

            var scoreCurrent = challengeCard.CurrentGameScore as AgariChainCountScore;
            if (scoreCurrent != null)
            {
                if (scoreCurrent.BestChainCount >= TargetChain) return true;
            }

            foreach (var score in challengeCard.ScoreHistory)
            {
                var chainScore = score as AgariChainCountScore;
                if (chainScore != null)
                {
                    if (chainScore.BestChainCount >= TargetChain) return true;
                    continue;
                }
            }

            return false;
        }

        /// <summary>
        /// Same end-of-games rule as AgariChallenge: false while games remain, and a failure at or
        /// past the base count unless IsSuccess holds.
        /// </summary>
        public override bool IsFailure(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum) return false;

            if (challengeCard.UsedGameNum == challengeCard.BaseGameNum && IsSuccess(challengeCard)) return false;

            return true;
        }

        /// <summary>
        /// Reads only the running streak of the current score, not the history. With target 4 and a
        /// current chain of 3, the next agari would complete it, so this returns true. A current
        /// score of another type gives false.
        /// </summary>
        public override bool IsReach(CardItemChallenge challengeCard)
        {
            if (IsSuccess(challengeCard)) return false;
            if (challengeCard.UsedGameNum >= challengeCard.BaseGameNum) return false;

            var current = challengeCard.CurrentGameScore as AgariChainCountScore;
            if (current != null)
            {
                return current.CurrentChainCount + 1 == TargetChain;
            }
            return false;
        }

        /// <summary>
        /// Only an AgariChainCountScore is rebuilt, from the counter's ChainOfAgariMax and
        /// ChainOfAgari. Other score types pass through unchanged.
        /// </summary>
        public override IScore UpdateScore(IScore score, ChallengeScoreCounter scoreCounter)
        {
            if (score == null) return null;
            if (!(score is AgariChainCountScore)) return score;
            if (scoreCounter == null) return score;

            return new AgariChainCountScore(scoreCounter.ChainOfAgariMax, scoreCounter.ChainOfAgari);
        }


        protected override IChallengeContents deepClone()
        {
            return new AgariChainChallenge(TargetChain);
        }

        protected override bool equals(AgariChainChallenge other)
        {
            if (other == null) return false;
            if (GetType() != other.GetType()) return false;

            return TargetChain == other.TargetChain;
        }
    }

    /// <summary>
    /// N翻以上あがり指定チャレンジ
    /// </summary>
    public class HanChallenge : ChallengeContentsBase<HanChallenge>
    {
        /// <summary>
        /// The minimum han value of one hand, compared with &gt;= against each MaxHanScore.
        /// </summary>
        public readonly int TargetHan;

        public HanChallenge(int targetHan)
        {
            TargetHan = targetHan;
        }

        protected override string toString()
        {
            return "" + TargetHan + "翻以上をあがれ！";
        }

        /// <summary>
        /// Looks for any single MaxHanScore, current or past, whose value reaches TargetHan. Values
        /// are never added together, so two 3-han entries do not meet a target of 6.
        /// </summary>
        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum > challengeCard.BaseGameNum) return false;

            var scoreCurrent = challengeCard.CurrentGameScore as MaxHanScore;
            if (scoreCurrent != null)
            {
                if (scoreCurrent.Score >= TargetHan) return true;
            }

            foreach (var score in challengeCard.ScoreHistory)
            {
                var hanScore = score as MaxHanScore;
                if (hanScore != null)
                {
                    if (hanScore.Score >= TargetHan) return true;
                    continue;
                }
            }

            return false;
        }

        public override bool IsFailure(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum) return false;

            if (challengeCard.UsedGameNum == challengeCard.BaseGameNum && IsSuccess(challengeCard)) return false;

            return true;
        }

        /// <summary>
        /// Never reports reach for this challenge type.
        /// </summary>
        public override bool IsReach(CardItemChallenge challengeCard)
        {
            return false;
        }

        /// <summary>
        /// Replaces a MaxHanScore with one built from the counter's MaxHan and leaves other score
        /// types unchanged.
        /// </summary>
        public override IScore UpdateScore(IScore score, ChallengeScoreCounter scoreCounter)
        {
            if (score == null) return null;
            if (!(score is MaxHanScore)) return score;
            if (scoreCounter == null) return score;

            return new MaxHanScore(scoreCounter.MaxHan);
        }

        protected override IChallengeContents deepClone()
        {
            return new HanChallenge(TargetHan);
        }

        protected override bool equals(HanChallenge other)
        {
            if (other == null) return false;
            if (GetType() != other.GetType()) return false;

            return TargetHan == other.TargetHan;
        }
    }

    /// <summary>
    /// 満貫以上あがり
    /// </summary>
    public class ManganChallenge : ChallengeContentsBase<ManganChallenge>
    {
        /// <summary>
        /// The hand-size level to reach, compared by its enum order in IsSuccess.
        /// </summary>
        public readonly NORLATEC.ManganNum TargetManganNum;

        public ManganChallenge(NORLATEC.ManganNum targetManganNum)
        {
            TargetManganNum = targetManganNum;
        }

        protected override string toString()
        {
            // Returns the bare hand name for each listed level, the literal "MN_NULL" for MN_NULL,
            // and a fixed fallback text for any other value.
            return TargetManganNum == NORLATEC.ManganNum.MN_MANGAN ? "満貫" :
        	TargetManganNum == NORLATEC.ManganNum.MN_HANEMAN ? "跳満" :
        	TargetManganNum == NORLATEC.ManganNum.MN_BAIMAN ? "倍満" :
        	TargetManganNum == NORLATEC.ManganNum.MN_SANBAIMAN ? "三倍満" :
        	TargetManganNum == NORLATEC.ManganNum.MN_YAKUMAN ? "役満" :
					    TargetManganNum == NORLATEC.ManganNum.MN_NULL ? "MN_NULL" :
																	"Unknown以上をあがれ！";
        }

        /// <summary>
        /// Succeeds when any MaxManganScore, current or past, is at or above TargetManganNum. The
        /// first match returns at once.
        /// </summary>
        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum > challengeCard.BaseGameNum) return false;

            var scoreCurrent = challengeCard.CurrentGameScore as MaxManganScore;
            if (scoreCurrent != null)
            {
                // Relies on the numeric order of NORLATEC.ManganNum, higher meaning a larger hand.
                if (scoreCurrent.Score >= TargetManganNum) return true;
            }

            foreach (var score in challengeCard.ScoreHistory)
            {
                var manganScore = score as MaxManganScore;
                if (manganScore != null)
                {
                    if (manganScore.Score >= TargetManganNum) return true;
                    continue;
                }
            }

            return false;
        }

        public override bool IsFailure(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum) return false;

            if (challengeCard.UsedGameNum == challengeCard.BaseGameNum && IsSuccess(challengeCard)) return false;

            return true;
        }

        /// <summary>
        /// Never reports reach for this challenge type.
        /// </summary>
        public override bool IsReach(CardItemChallenge challengeCard)
        {
            return false;
        }

        /// <summary>
        /// Rebuilds a MaxManganScore from the counter's MaxManganNum and passes other score types
        /// through.
        /// </summary>
        public override IScore UpdateScore(IScore score, ChallengeScoreCounter scoreCounter)
        {
            if (score == null) return null;
            if (!(score is MaxManganScore)) return score;
            if (scoreCounter == null) return score;

            return new MaxManganScore(scoreCounter.MaxManganNum);
        }

        protected override IChallengeContents deepClone()
        {
            return new ManganChallenge(TargetManganNum);
        }

        protected override bool equals(ManganChallenge other)
        {
            if (other == null) return false;
            if (GetType() != other.GetType()) return false;

            return TargetManganNum == other.TargetManganNum;
        }
    }

    /// <summary>
    /// 配牌ドラN以上
    /// </summary>
    public class HaipaiDoraChallenge : ChallengeContentsBase<HaipaiDoraChallenge>
    {
        /// <summary>
        /// The dora count to reach in a single starting hand, compared with &gt;=.
        /// </summary>
        public readonly int TargetDoraCount;

        public HaipaiDoraChallenge(int targetDoraCount)
        {
            TargetDoraCount = targetDoraCount;
        }

        protected override string toString()
        {
            return "配牌でドラ" + TargetDoraCount + "以上を引け！";
        }

        /// <summary>
        /// Succeeds when any single MaxHaipaiDoraCountScore, current or past, reaches the target.
        /// Counts from different entries are not added.
        /// </summary>
        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum > challengeCard.BaseGameNum) return false;

            var scoreCurrent = challengeCard.CurrentGameScore as MaxHaipaiDoraCountScore;
            if (scoreCurrent != null)
            {
                if (scoreCurrent.Count >= TargetDoraCount) return true;
            }

            foreach (var score in challengeCard.ScoreHistory)
            {
                var doraScore = score as MaxHaipaiDoraCountScore;
                if (doraScore != null)
                {
                    if (doraScore.Count >= TargetDoraCount) return true;
                    continue;
                }
            }

            return false;
        }

        public override bool IsFailure(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum) return false;

            if (challengeCard.UsedGameNum == challengeCard.BaseGameNum && IsSuccess(challengeCard)) return false;

            return true;
        }

        /// <summary>
        /// Never reports reach for this challenge type.
        /// </summary>
        public override bool IsReach(CardItemChallenge challengeCard)
        {
            return false;
        }

        /// <summary>
        /// Rebuilds a MaxHaipaiDoraCountScore from the counter's HaipaiDoraMax and leaves other
        /// score types unchanged.
        /// </summary>
        public override IScore UpdateScore(IScore score, ChallengeScoreCounter scoreCounter)
        {
            if (score == null) return null;
            if (!(score is MaxHaipaiDoraCountScore)) return score;
            if (scoreCounter == null) return score;

            return new MaxHaipaiDoraCountScore(scoreCounter.HaipaiDoraMax);
        }

        protected override IChallengeContents deepClone()
        {
            return new HaipaiDoraChallenge(TargetDoraCount);
        }

        protected override bool equals(HaipaiDoraChallenge other)
        {
            if (other == null) return false;
            if (GetType() != other.GetType()) return false;

            return TargetDoraCount == other.TargetDoraCount;
        }
    }

    /// <summary>
    /// Counts 1st-place finishes across the history and the current score. Unlike the agari
    /// challenges, it can fail before the games run out.
    /// </summary>
    public class Rank1stCountChallenge : ChallengeContentsBase<Rank1stCountChallenge>
    {
        private readonly int target1stCount;


        public Rank1stCountChallenge(int target1stCount)
        {
            this.target1stCount = target1stCount;
        }

        protected override string toString()
        {
            return "1位を" + target1stCount + "回取れ！";
        }

        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum > challengeCard.BaseGameNum) return false;

            // Each RankScore of rank _1st adds one. With target 2, a history of 1st and 2nd and a
            // current 1st give a total of 2, which succeeds.
            var total = getTotal1stCount(challengeCard);

            return total >= target1stCount;
        }

        public override bool IsFailure(CardItemChallenge challengeCard)
        {

            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;

            // Computed once so that the early check and the end-of-games check below agree.
            var success = IsSuccess(challengeCard);

            // もう目標達成の可能性がない場合
            // 2/4 : 1/1 <- Failure
            if (!success && isNoChance(challengeCard)) return true;

            // Past the early check, the end-of-games rule applies: false while games remain, and
            // at or past the base count a failure unless success.
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum) return false;
            if (challengeCard.UsedGameNum == challengeCard.BaseGameNum && success) return false;

            return true;
        }

        /// <summary>
        /// True only when exactly one more 1st place would meet the target.
        /// </summary>
        public override bool IsReach(CardItemChallenge challengeCard)
        {
            if (challengeCard.UsedGameNum >= challengeCard.BaseGameNum) return false;
            if (IsSuccess(challengeCard)) return false;

            var total = getTotal1stCount(challengeCard);

            return total + 1 == target1stCount;
        }

        /// <summary>
        /// Rank scores are returned unchanged; this challenge does not rebuild scores from the
        /// counter.
        /// </summary>
        public override IScore UpdateScore(IScore score, ChallengeScoreCounter scoreCounter)
        {
            return score;
        }

        protected override IChallengeContents deepClone()
        {
            return new Rank1stCountChallenge(target1stCount);
        }

        protected override bool equals(Rank1stCountChallenge other)
        {
            if (other == null) return false;
            if (GetType() != other.GetType()) return false;

            return target1stCount == other.target1stCount;
        }

        /// <summary>
        /// RankScore entries count only when their rank is _1st, and other score types are skipped.
        /// The current score is added to the history total.
        /// </summary>
        private int getTotal1stCount(CardItemChallenge card)
        {
            var total = 0;

            foreach (var score in card.ScoreHistory)
            {
                var chainScore = score as RankScore;
                if (chainScore != null)
                {
                    if (chainScore.Rank == RankScore.RankType._1st) total++;
                    continue;
                }
            }

            var currentScore = card.CurrentGameScore as RankScore;
            if (currentScore != null)
            {
                if (currentScore.Rank == RankScore.RankType._1st) total++;
            }

            return total;
        }

        private bool isNoChance(CardItemChallenge card)
        {
            var total1st = getTotal1stCount(card);
            // remaining is the number of games still open. For example, with target 3, base 4,
            // used 2 and one 1st so far, 1 + 2 = 3 is not below 3, so a chance remains. With no
            // 1st so far, 0 + 2 < 3 gives no chance.
            var remaining = card.BaseGameNum - card.UsedGameNum;

            // これ以下ならクリアしない
            return total1st + remaining < target1stCount;
        }
    }

    /// <summary>
    /// Needs an unbroken run of 1st places of the target length across the card's rank scores.
    /// </summary>
    public class Rank1stChainChallenge : ChallengeContentsBase<Rank1stChainChallenge>
    {
        private readonly int target1stChainCount;

        public Rank1stChainChallenge(int target1stChainCount)
        {
            this.target1stChainCount = target1stChainCount;
        }

        protected override string toString()
        {
            return "" + target1stChainCount + "連勝しろ！";
        }

        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum > challengeCard.BaseGameNum) return false;

            // Uses the longest run found anywhere in the score list, not only the run in progress.
            var total = getMaxChain(challengeCard);

            return total >= target1stChainCount;
        }

        public override bool IsFailure(CardItemChallenge challengeCard)
        {

            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;

            var success = IsSuccess(challengeCard);

            // もう目標達成の可能性がない場合
            // 2/4 : 1/1 <- Failure
            if (!success && isNoChance(challengeCard)) return true;

            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum) return false;
            if (challengeCard.UsedGameNum == challengeCard.BaseGameNum && success) return false;

            return true;
        }

        public override bool IsReach(CardItemChallenge challengeCard)
        {
            if (challengeCard.UsedGameNum >= challengeCard.BaseGameNum) return false;
            if (IsSuccess(challengeCard)) return false;

            // Builds a card from this one whose current score is a 1st place. Reach holds if that
            // card would succeed, that is, if one more win completes the run.
            var challenge = new CardItemChallengeBuilder(challengeCard);
            challenge.CurrentGameScore = new RankScore(RankScore.RankType._1st);

            return IsSuccess(challenge.ToCardItemHeader<CardItemChallenge>());
        }

        public override IScore UpdateScore(IScore score, ChallengeScoreCounter scoreCounter)
        {
            return score;
        }

        protected override IChallengeContents deepClone()
        {
            return new Rank1stChainChallenge(target1stChainCount);
        }

        protected override bool equals(Rank1stChainChallenge other)
        {
            if (other == null) return false;
            if (GetType() != other.GetType()) return false;

            return target1stChainCount == other.target1stChainCount;
        }

        /// <summary>
        /// Scans the RankScore list in order. Each 1st extends the running count, and any other
        /// rank, including Undecided, resets it to 0. For example, 1st, 1st, 2nd, 1st gives 2.
        /// </summary>
        private int getMaxChain(CardItemChallenge card)
        {
            var scores = GetScoreList<RankScore>(card);

            var chain = 0;
            var chainTmp = 0;

            foreach (var score in scores)
            {
                if (score.Rank == RankScore.RankType._1st)
                {
                    chainTmp++;
                }
                else
                {
                    chainTmp = 0;
                }

                if (chainTmp > chain)
                {
                    chain = chainTmp;
                }
            }

            return chain;
        }

        /// <summary>
        /// Pads the rank list with Undecided entries up to BaseGameNum, so that games not yet
        /// played count as still winnable.
        /// </summary>
        private bool isNoChance(CardItemChallenge card)
        {
            var scores = GetScoreList<RankScore>(card);
            while (scores.Count < card.BaseGameNum)
            {
                scores.Add(new RankScore(RankScore.RankType.Undecided));
            }

            {
                // Keeps only the last target1stChainCount slots. With base 4 and target 2 it skips
                // 2 and examines slots 3 and 4. If the target exceeds the base, Skip gets a
                // negative count and keeps every slot.
                var scoresTarget = scores.Skip(card.BaseGameNum - target1stChainCount);

                // A decided result other than 1st in those last slots means no chance remains.
                // Undecided slots are still open.
                return scoresTarget.Any(rank => rank.Rank != RankScore.RankType._1st && rank.Rank != RankScore.RankType.Undecided);
            }
        }
    }

    /// <summary>
    /// 放銃回数が指定回数以下指定チャレンジ
    /// </summary>
    public class NoFurikomiChallenge : ChallengeContentsBase<NoFurikomiChallenge>
    {
        /// <summary>
        /// The largest number of deal-ins allowed; at 0, a single deal-in fails the challenge.
        /// </summary>
        public static readonly int FurikomiLimit = 0;

        public NoFurikomiChallenge()
        {
        }

        protected override string toString()
        {
            // Shows the smallest count that fails, FurikomiLimit + 1, which is 1.
            return "" + (FurikomiLimit + 1) + "回も振り込むな！";
        }

        /// <summary>
        /// Success can only be declared once all base games are used, and then it is the opposite
        /// of IsFailure.
        /// </summary>
        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum) return false;

            return !IsFailure(challengeCard);
        }

        /// <summary>
        /// Can fail at any point, as soon as the summed deal-in count exceeds the limit.
        /// </summary>
        public override bool IsFailure(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;

            var scores = GetScoreList<FurikomiCountScore>(challengeCard);

            // Adds the counts of the first UsedGameNum + 1 entries, capped at BaseGameNum. With
            // base 4 and used 1, two entries are summed; with used 5, four are summed.
            var total = scores
                .Take(Math.Min(challengeCard.UsedGameNum + 1, challengeCard.BaseGameNum))
                .Aggregate(0, (res, score) => res += score.Count);

            return total > FurikomiLimit;
        }

        /// <summary>
        /// Reach means only the last game remains (UsedGameNum + 1 equals BaseGameNum) and no
        /// failure has happened yet.
        /// </summary>
        public override bool IsReach(CardItemChallenge challengeCard)
        {
            if (challengeCard.UsedGameNum + 1 != challengeCard.BaseGameNum) return false;
            if (IsFailure(challengeCard)) return false;

            return true;
        }

        public override IScore UpdateScore(IScore score, ChallengeScoreCounter scoreCounter)
        {
            if (score == null) return null;
            if (!(score is FurikomiCountScore)) return score;
            if (scoreCounter == null) return score;

            return new FurikomiCountScore(scoreCounter.FurikomiCount);
        }

        protected override IChallengeContents deepClone()
        {
            return new NoFurikomiChallenge();
        }

        /// <summary>
        /// The class has no instance state, so any two instances of exactly this type are equal.
        /// </summary>
        protected override bool equals(NoFurikomiChallenge other)
        {
            if (other == null) return false;
            if (GetType() != other.GetType()) return false;

            return true;
        }
    }

    /// <summary>
    /// Fails on any decided rank that IsLessThan reports as below TargetRank. Success is judged
    /// only after all base games.
    /// </summary>
    public class NoRankLastChallenge : ChallengeContentsBase<NoRankLastChallenge>
    {
        public readonly RankScore TargetRank;

        public NoRankLastChallenge(RankScore.RankType rank)
        {
            // Stores the rank one step before the one passed in, using enum arithmetic. toString
            // and deepClone add one back.
            TargetRank = new RankScore(rank - 1);
        }

        protected override string toString()
        {
            // (int)(rank - 1) + 1 equals (int)rank, so the number shown is the integer value of
            // the rank given to the constructor.
            return "1回も" + ((int)TargetRank.Rank + 1) + "位を取るな！";
        }

        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;
            // As in NoFurikomiChallenge, success waits until all base games are used and then
            // means no failure.
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum) return false;

            return !IsFailure(challengeCard);
        }

        public override bool IsFailure(CardItemChallenge challengeCard)
        {
            if (challengeCard == null) return false;
            if (challengeCard.CurrentGameScore == null) return false;
            if (challengeCard.ScoreHistory == null) return false;

            // Takes only min(BaseGameNum, UsedGameNum) entries. This is one fewer than the
            // furikomi check, so the entry at index UsedGameNum is not examined.
            return GetScoreList<RankScore>(challengeCard)
                .Take(Math.Min(challengeCard.BaseGameNum, challengeCard.UsedGameNum))	// 挑戦回数以上は審査しない
                .Where(score => score.Rank != RankScore.RankType.Undecided)			// 判定済みスコアのみ判定対象とする
                .Any(score => score.IsLessThan(TargetRank));							// ターゲットのランクに到達していないか
        }

        /// <summary>
        /// True only when one game remains and no decided rank so far has failed the check.
        /// </summary>
        public override bool IsReach(CardItemChallenge challengeCard)
        {
            if (challengeCard.UsedGameNum + 1 != challengeCard.BaseGameNum) return false;
            if (IsFailure(challengeCard)) return false;
            return true;
        }

        public override IScore UpdateScore(IScore score, ChallengeScoreCounter scoreCounter)
        {
            return score;
        }

        protected override IChallengeContents deepClone()
        {
            // Adds one to undo the constructor's subtraction, so the clone's TargetRank equals
            // this one's.
            return new NoRankLastChallenge(TargetRank.Rank + 1);
        }

        protected override bool equals(NoRankLastChallenge other)
        {
            if (other == null) return false;
            if (GetType() != other.GetType()) return false;

            // Compared through RankScore.Equals, after the exact-type check rules out any derived
            // class.
            return TargetRank.Equals(other.TargetRank);
        }
    }

    /// <summary>
    /// Fixes the forbidden rank at _3rd. Because the base equals checks exact types, an instance of
    /// this class never equals a NoRankLastChallenge built with the same rank.
    /// </summary>
    public class NoRankUnder3rdChallenge : NoRankLastChallenge
    {

        public NoRankUnder3rdChallenge() : base(RankScore.RankType._3rd)
        {
        }

        protected override string toString()
        {
            // Puts the base text in parentheses after this class's own message.
            return "すべての試合で1位か2位をとれ！" + "(" + base.toString() + ")";
        }

        protected override IChallengeContents deepClone()
        {
            // Returns this subtype, not the base, so the clone keeps the text override and the
            // exact-type equality.
            return new NoRankUnder3rdChallenge();
        }
    }
}
