/*
 * Holds string constants for casino sound: base paths, cache and web names, and cue names for
 * effects, music and a system sound. Callers pass the cue strings to SoundManager. In the shown
 * code the bet buttons use CASINO_SE_BET_SWITCH or CASINO_SE_CARD_GAME_BUTTON, and both level-up
 * demos use SYS_SE_CASINO_LEVELUP. The values are static readonly rather than const, so they are
 * read at run time and not copied into callers' compiled code.
 */
namespace CasinoSound
{
    public static class Defines
    {
        /// <summary>
        /// Folder-style paths split by sound category; they are plain strings and nothing here
        /// checks them.
        /// </summary>
        public static readonly string CASINO_SE_PATH = "Sound/SE/CASINO";
        public static readonly string CASINO_BGM_PATH = "Sound/BGM/CASINO";

        public static readonly string VOICE_LIST_FILE_NAME = "csla_537";

        public static readonly string WEB_PATH_NAME = "casino_sound";
        public static readonly string CACHE_PATH_NAME = "csa5";

        // CASINO.bnk-cue/CASINO_SE
        public static readonly string CASINO_SE_REEL_SPIN_START = "045reelstart";   // リール回転スタート
        public static readonly string CASINO_BGM_REEL_SPINNING = "046reelspinning";
        public static readonly string CASINO_SE_REEL_STOP = "055reelstop"; //リールストップ

        public static readonly string CASINO_SE_WIN1 = "110win1"; //小役
        public static readonly string CASINO_SE_WIN2 = "111win2"; //チェリー（小役）
        public static readonly string CASINO_SE_WIN3 = "112win3"; //スイカ
        public static readonly string CASINO_SE_WIN4 = "113win4"; //ベル
        public static readonly string CASINO_SE_WIN5 = "114win5"; //ドラゴン
        public static readonly string CASINO_SE_WIN6 = "115win6"; //ロウソク
        public static readonly string CASINO_SE_WIN7 = "116win7"; //虎
        public static readonly string CASINO_SE_WIN8 = "117win8"; //ダイヤ
        public static readonly string CASINO_SE_WIN9 = "118win9"; //本炎
        public static readonly string CASINO_SE_WIN_JACKPOT = "130(JackPot)"; //本炎揃い・ジョーカー揃いになったら再生
        public static readonly string CASINO_SE_WIN_JACKPOT2 = "131audience";

        public static readonly string CASINO_SE_JOKER_SUCCESS = "085success"; //ジョーカー引き成功

        public static readonly string CASINO_SE_JOKER_SUCCESS_JINGLE = "090bonusfeature"; //ジョーカー引き成功ジングル

        public static readonly string CASINO_SE_JOKER_FAILURE = "084failurel"; //ジョーカー引き失敗

        public static readonly string CASINO_SE_JOKER_WINK = "086wink"; //ウインク

        public static readonly string CASINO_SE_JOKER_KYORO = "088kyoro"; //キョロキョロ
        
        public static readonly string CASINO_SE_DOUBLEUP_START = "140doublestage";
        public static readonly string CASINO_SE_DOUBLEUP_PUSH = "152push";

        public static readonly string CASINO_SE_CREDIT_COUNT1 = "180creditcount1";
        public static readonly string CASINO_SE_CREDIT_COUNT2 = "181creditcount2";
        public static readonly string CASINO_SE_CREDIT_COUNT3 = "182creditcount3";
        
        /// <summary>
        /// Push sound for the slot-style bet, double-up and collect buttons in CasinoGameDispBase.
        /// </summary>
        public static readonly string CASINO_SE_BET_SWITCH = "reelstart_button";

        public static readonly string CASINO_SE_CARD_CLOSE = "040cardclose"; //カード裏面
        public static readonly string CASINO_SE_CARD_OPEN = "050cardopen"; //カードをめくる

        /// <summary>
        /// Push sound for the poker variants of those same buttons.
        /// </summary>
        public static readonly string CASINO_SE_CARD_GAME_BUTTON = "021gamebutton"; //演出ボタン

        public static readonly string CASINO_SE_CARD_DEAL_WIN = "060_3(DealWin)"; //配当成立
        public static readonly string CASINO_SE_CARD_DEAL_WIN2 = "060_4(DealWin2)"; //配当成立

        public static readonly string CASINO_SE_CARD_HOLD = "070cardhold"; //ホールド1回目
        public static readonly string CASINO_SE_CARD_HOLD_CANCEL = "071holdcancel"; //ホールド解除 枚数を減らす

        public static readonly string CASINO_SE_DOUBLE_JOKER = "151doublejoker";

        // CASINO.bnk-cue/CASINO_BGM
        public static readonly string CASINO_BGM_JOKER_COMING = "083comingout";
        public static readonly string CASINO_BGM_FREE_SPIN = "233entertainer";

        // CASINO.bnk-cue/CASINO_MENU
        public static readonly string SYS_SE_CASINO_LEVELUP = "TreasureBox_item";
    }
}
