/*
 * Serializable dealt hand, ball counts and balances that ApiClient.SetHaipai passes on.
 */
namespace Api.Container
{
    [System.Serializable]
    public class BetData
    {

        public HaipaiData haipai_data; //配牌情報

        public UserPoint user_point; //現在のチップ数

        public int ball_max; //弾数の最大値

        public int ball_count; //現在のボール数
    }
}
