/*
 * Serializable tile and dora ids. ApiClient fills them from responses as API ids minus one.
 */
namespace Api.Container
{
    [System.Serializable]
    public class HaipaiData
    {

        public int[] pai_ids; //配牌牌IDリスト

        public int dora_id; //オモテドラID

        public int ura_dora_id; //ウラドラID
    }
}
