/*
 * Records a three-state status, with Undecided as the default 0 value. ChichaChallenge.UpdateScore
 * produces Chicha or NotChicha from the counter. Success and the score value depend only on the
 * status being Chicha, which maps to 1, while every other status maps to 0.
 */
namespace MJM.CardItem.ChallengeScore
{
    using ChallengeContent = MJM.CardItem.ChallengeContents;
    using NORLATEC;

    public class ChichaScore : ScoreBase<ChichaScore>, IScore
    {
        public readonly Status MyStatus;

        public ChichaScore(Status myStatus)
        {
            this.MyStatus = myStatus;
        }

        public ScoreUnitType UnitType(CardItemChallenge card)
        {
            return ScoreUnitType.SuccessAndFailure;
        }

        public int GetScoreValue(CardItemChallenge card)
        {
            if (this.IsSuccess(card))
            {
                return 1;
            }

            return 0;
        }

        public bool IsSuccess(CardItemChallenge card)
        {
            return this.MyStatus == Status.Chicha;
        }

        protected override string toString()
        {
            // Values outside the three named states print a separate label, "不正な状態".
            return string.Format(
                "起家になったか？ : {0}",
                this.MyStatus == Status.Undecided
                    ? "まだわからない"
                    : this.MyStatus == Status.Chicha
                        ? "はい"
                        : this.MyStatus == Status.NotChicha
                            ? "いいえ"
                            : "不正な状態");
        }

        protected override IScore deepClone()
        {
            return new ChichaScore(this.MyStatus);
        }

        protected override bool equals(ChichaScore other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // Equal when the statuses match.
            return this.MyStatus == other.MyStatus;
        }

        public enum Status
        {
            /// <summary>
            /// Zero, so a default-initialised Status reads as not yet known.
            /// </summary>
            Undecided = 0,
            Chicha,
            NotChicha,
        }
    }
}
