/*
 * Serializable drawn tile, updated hand and balances that ApiClient.Tumo builds from the stored
 * tsumo response.
 */
namespace Api.Container
{
    [System.Serializable]
    public class TumoData
    {

        public HaipaiData haipai_data;

        public int ball_count; //現在のボール数

        public UserPoint user_point; //現在のチップ数

        public bool is_replay; //リプレイかどうか

        public int tsumo_pai_id; //ツモ牌ID
    }
}
