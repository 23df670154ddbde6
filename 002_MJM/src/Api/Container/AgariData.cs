/*
 * Serializable result of a won hand. ApiClient.Agari fills it from the result response and passes
 * it to its callback.
 */
namespace Api.Container
{
    [System.Serializable]
    public class AgariData
    {

        public int next_mode; //次回モード

        public int agari_count; //上がれた回数

        public int get_coin; //純投げ増減

        public int get_total_coin; //総投げ増減

        public int coin_odds; //コイン倍率

        public UserPoint user_point; //現在のチップ数
        public int yakuman_count;   // 勝つまでの時間（役満） >= 0
        public int yakuman_renchan; // 役満連チャン数
    }
}
