/*
 * Serializable draw outcome. ApiClient.Ryukyoku always sets next_mode to 1.
 */
namespace Api.Container
{
    [System.Serializable]
    public class RyukyokuData
    {

        public int next_mode; //次回モード
    }
}
