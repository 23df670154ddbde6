/*
 * Three coin balances that ApiClient copies from each API response.
 */
namespace Api.Container
{
    [System.Serializable]
    public class UserPoint
    {
        public int casino_coin; //カジノコイン
        public int selnolix_coin;   //JanQコイン
        public int gold_coin;   //ゴールドコイン
    }
}
