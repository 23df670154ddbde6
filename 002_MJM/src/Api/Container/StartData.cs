namespace Api.Container
{
    /// <summary>
    /// State restored or started when a game opens.
    /// </summary>
    [System.Serializable]
    public class StartData
    {

        public int mode; //モード 1:新規／2:PA継続／3:役満継続

        public int scene; //シーン 10:親決め／20:ゲーム／30:結果

        public int ball_max; //弾数の最大値

        /// <summary>
        /// Starts at 8 unless the server gives a remaining count.
        /// </summary>
        public int ball_count; //現在のボール数

        public int bet; //賭け金

        public HaipaiData tehai; //自分の手牌

        public int is_reach; //リーチを掛けたかどうか 0:掛けてない 1:掛けている

        /// <summary>
        /// When recovering, one less than the server's count.
        /// </summary>
        public int agari_count; //上がれた回数

        public UserPoint user_point; //現在のチップ数

        public int user_level; //現在のユーザのレベル

        /// <summary>
        /// When recovering, the last win is taken off.
        /// </summary>
        public int get_total_coin; //総獲得枚数

        public int yakuman_renchan; //役満連チャン数
    };
}
