/*
 * Picks spoken commentary after the player in seat 0 discards a tile. A table of CommentTalkList
 * entries pairs each judge function with a main category, a sub category, a second main category
 * and entry flags. CallCommentaryAfterMyDahai sorts the discard into tenpai, shanten fell, shanten
 * rose or shanten unchanged, and then asks Manager.CallSubFlowCommentary to try the entries for
 * chosen category pairs, usually stopping at the first PLAYED_SUCCESS. Each judge function reads
 * Manager.GameParam and the seat-0 PlayerBase, returns a CommentFuncResult, and most of them
 * refuse a voice already counted in the current kyoku by Manager.getNumOfVoicePlayedInKyoku. The
 * private helpers compute suit counts, acceptance changes and tile holdings that several judges
 * share.
 */
using MJM;
using Game.Player;
using System.Collections.Generic;

namespace Commentary
{
    /// <summary>
    /// Keeps no game state except the talk table. Every judge reads and updates state held by the
    /// static Manager and Manager.GameParam, so counters such as per-kyoku voice plays, the
    /// anpaigiri stage and the per-tile reach counters last across discards. They are not reset by
    /// anything in this class.
    /// </summary>
    public class Judge_Dahai : IJudgeBase
    {
        /// <summary>
        /// Built once in the constructor and handed out unchanged by TalkList. Every
        /// CallSubFlowCommentary call in this class passes this same array together with a main and
        /// sub category, so an entry's category pair decides which branch of
        /// CallCommentaryAfterMyDahai can reach its function.
        /// </summary>
        private CommentTalkList[] m_talk_list;

        #region 初期化
        /// <summary>
        /// Builds the talk table. Nothing else is initialised, so a Judge_Dahai is usable as soon
        /// as it is constructed, provided Manager.GameParam is available when the judge methods
        /// run.
        /// </summary>
        public Judge_Dahai()
        {
            // Entries that share a category pair form one candidate group for
            // CallSubFlowCommentary, and the array order is the only ordering this class gives
            // them. func_83 is registered twice, under DAHAI_STATE_GOOD/DAHAI_1SHANTEN and under
            // DAHAI_STATE_NO_CHANGE/DAHAI_STAGNATION, so it can fire from two branches. The main
            // categories DAHAI_STATE_GOOD_1SHANTEN_COMMENT, DAHAI_STATE_GOOD_COMMENT and
            // DAHAI_STATE_BAD_COMMENT are never passed to CallSubFlowCommentary by this class.
            // They appear only as the fourth constructor argument of other entries, so their
            // entries depend on how that argument is used.
            m_talk_list = new CommentTalkList[] {

				// テンパイ維持中の空切り回数
				new CommentTalkList(
					func7,
					TalkCategoryMain.DAHAI_STATE_TENPAI,
					TalkCategorySub.DAHAI_LIVELY,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 鳴いて１シャンテンになった
				new CommentTalkList(
					func_83,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.DAHAI_1SHANTEN,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// あっという間に１シャンテン
				new CommentTalkList(
					func180,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.DAHAI_1SHANTEN,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.GuestShoutsJichaName
				),

				// １シャンテン
				new CommentTalkList(
					func16,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.DAHAI_1SHANTEN,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// ほぼ無駄ツモなしで来ている
				new CommentTalkList(
					func_183,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_OTHER,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// バラバラの配牌から１シャンテンまで来た（10巡目まで）
				new CommentTalkList(
					func_184,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_OTHER,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// バラバラの配牌から１シャンテンまで来た（11巡目以降）
				new CommentTalkList(
					func_185,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_OTHER,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// ドラを１枚捨てた
				new CommentTalkList(
					func_17,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_TREAT_DORA,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// ドラを２枚捨てた
				new CommentTalkList(
					func_18,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_TREAT_DORA,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 萬子を捨てて１シャンテン
				new CommentTalkList(
					func_19,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 筒子を捨てて１シャンテン
				new CommentTalkList(
					func_20,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 索子を捨てて１シャンテン
				new CommentTalkList(
					func_21,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 山の残りが少ない１シャンテン
				new CommentTalkList(
					func_44,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_OTHER,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 一向聴維持
				new CommentTalkList(
					func_46,
					TalkCategoryMain.DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
					TalkCategorySub.DAHAI_OTHER,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 続けてシャンテン数が下がり、2シャンテンになった
				new CommentTalkList(
					func52,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.DAHAI_STATE_GOOD,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// 続けてシャンテン数が下がった
				new CommentTalkList(
					func53,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.DAHAI_STATE_GOOD,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// スジトイツ
				new CommentTalkList(
					func_219,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.MAX,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 早くも２シャンテン
				new CommentTalkList(
					func49,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.DAHAI_STATE_GOOD,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// これで２シャンテン
				new CommentTalkList(
					func50,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.DAHAI_STATE_GOOD,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// 一歩前進
				new CommentTalkList(
					func57,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.DAHAI_STATE_GOOD,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// 手が進んだ
				new CommentTalkList(
					func56,
					TalkCategoryMain.DAHAI_STATE_GOOD,
					TalkCategorySub.DAHAI_STATE_GOOD,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// 萬子天国
				new CommentTalkList(
					func_59,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkCategorySub.MAX,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 筒子天国
				new CommentTalkList(
					func_60,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkCategorySub.MAX,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 索子天国
				new CommentTalkList(
					func_61,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkCategorySub.MAX,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 萬子のいい形
				new CommentTalkList(
					func_62,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkCategorySub.MAX,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 筒子のいい形
				new CommentTalkList(
					func_63,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkCategorySub.MAX,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 索子のいい形
				new CommentTalkList(
					func_64,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkCategorySub.MAX,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 腕の見せ所
				new CommentTalkList(
					func_65,
					TalkCategoryMain.DAHAI_STATE_GOOD_COMMENT,
					TalkCategorySub.MAX,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 鳴いて１シャンテン
				new CommentTalkList(
					func_83,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_STAGNATION,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 手が伸びない
				new CommentTalkList(
					func_122,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_STAGNATION,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// ツモ切りが続いた
				new CommentTalkList(
					func123,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_STAGNATION,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// ツモ切りがさらに続いた
				new CommentTalkList(
					func124,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_STAGNATION,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 他家リーチ中にテンパイを取らなかった
				new CommentTalkList(
					func_99,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_TENPAI_TORAZU,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// テンパイを取らなかった
				new CommentTalkList(
					func_101,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_TENPAI_TORAZU,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// ここでもテンパイを取らなかった
				new CommentTalkList(
					func_102,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_TENPAI_TORAZU,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 安牌切り
				new CommentTalkList(
					func_66,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_SUTE_ANPAI_NO_CHANGE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 安牌切り２
				new CommentTalkList(
					func_67,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_SUTE_ANPAI_NO_CHANGE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 安牌切り３
				new CommentTalkList(
					func_68,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_SUTE_ANPAI_NO_CHANGE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_BanWhenSuccess | TalkEntryFlag.HostShoutsJichaName
				),

				// 字牌を１枚残して
				new CommentTalkList(
					func_115,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_JIHAI_NOKOSHI,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 字牌を１枚残して２
				new CommentTalkList(
					func_116,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_JIHAI_NOKOSHI,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 字牌を１枚残して３
				new CommentTalkList(
					func_117,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_JIHAI_NOKOSHI,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 現時点で萬天国
				new CommentTalkList(
					func_197,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 現時点で筒子天国
				new CommentTalkList(
					func_198,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 現時点で索子天国
				new CommentTalkList(
					func_199,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 萬子の受け入れがなくなった
				new CommentTalkList(
					func_105,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 筒子の受け入れがなくなった
				new CommentTalkList(
					func_106,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 索子の受け入れがなくなった
				new CommentTalkList(
					func_107,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 萬子に賭ける
				new CommentTalkList(
					func_108,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 筒子に賭ける
				new CommentTalkList(
					func_109,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 索子に賭ける
				new CommentTalkList(
					func_110,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 受け入れを減らしたとき
				new CommentTalkList(
					func_114,
					TalkCategoryMain.DAHAI_STATE_NO_CHANGE,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// シャンテン数が上がった（リーチ者なし）
				new CommentTalkList(
					func135,
					TalkCategoryMain.DAHAI_STATE_BAD,
					TalkCategorySub.DAHAI_STATE_BAD,
					TalkCategoryMain.DAHAI_STATE_BAD_COMMENT,
					TalkEntryFlag.Prio_Priority
				),

				// シャンテン数が上がった（リーチ者あり）
				new CommentTalkList(
					func136,
					TalkCategoryMain.DAHAI_STATE_BAD,
					TalkCategorySub.DAHAI_STATE_BAD,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 現時点で萬天国なのに
				new CommentTalkList(
					func_141,
					TalkCategoryMain.DAHAI_STATE_BAD_COMMENT,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 現時点で筒子天国なのに
				new CommentTalkList(
					func_142,
					TalkCategoryMain.DAHAI_STATE_BAD_COMMENT,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 現時点で索子天国なのに
				new CommentTalkList(
					func_143,
					TalkCategoryMain.DAHAI_STATE_BAD_COMMENT,
					TalkCategorySub.DAHAI_UKEIRE,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 複数の追いかけリーチのうちどれか
				new CommentTalkList(
					func_149,
					TalkCategoryMain.DAHAI_STATE_OPL_REACH,
					TalkCategorySub.DAHAI_PLURAL_OPL_REACH,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 上家と同じ牌を合わせ打ち
				new CommentTalkList(
					func_151,
					TalkCategoryMain.DAHAI_STATE_OPL_REACH,
					TalkCategorySub.DAHAI_OPL_TOSHI,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 先ほど通した牌
				new CommentTalkList(
					func_153,
					TalkCategoryMain.DAHAI_STATE_OPL_REACH,
					TalkCategorySub.DAHAI_OPL_TOSHI,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 誰かの現物！
				new CommentTalkList(
					func_154,
					TalkCategoryMain.DAHAI_STATE_OPL_REACH,
					TalkCategorySub.DAHAI_GENBUTSU,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// スジ
				new CommentTalkList(
					func_164,
					TalkCategoryMain.DAHAI_STATE_OPL_REACH,
					TalkCategorySub.DAHAI_JUN_ANZENPAI,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// ワンチャンス
				new CommentTalkList(
					func_165,
					TalkCategoryMain.DAHAI_STATE_OPL_REACH,
					TalkCategorySub.DAHAI_JUN_ANZENPAI,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

				// 危険な牌だぞーの一言
				new CommentTalkList(
					func_168,
					TalkCategoryMain.DAHAI_STATE_OPL_REACH,
					TalkCategorySub.DAHAI_DANGER_HAI,
					TalkCategoryMain.MAX,
					TalkEntryFlag.Prio_Priority
				),

            };
        }
        #endregion 初期化



        #region 補助メソッド群

        /// <summary>
        /// 2副露以上しているプレイヤーがいるか
        /// </summary>
        /// <returns>
        /// True ： 2副露以上しているプレイヤーがいる場合
        /// False： それ以外の場合
        /// </returns>
        private bool isExist2NakiPlayer()
        {
            // Seats 0 to 3 are scanned, and seat 0 is included. The first seat with two or more
            // calls ends the scan with true, so the order of the seats does not affect the answer.
            for (uint i = 0; i < 4; i++)
            {
                // A null player, a player flagged kuuseki or a missing tehai is skipped rather
                // than treated as an error. A table with fewer than four seated players therefore
                // still gives a clean false when nobody has called twice.
                PlayerBase player = Manager.GameParam.getRefPlayerBySeat(i);
                if (player == null)
                {
                    continue;
                }
                if (player.kuuseki)
                {
                    continue;
                }
                if (player.tehai == null)
                {
                    continue;
                }
                // Two or more calls counts, so a player with exactly two calls already makes
                // func_122, func123 and func124 fall silent.
                if (player.tehai.nb_naki >= 2)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 自分が指定数以上副露しているかどうかをチェックする
        /// </summary>
        /// <param name="num">副露数</param>
        /// <returns>
        /// True ： 指定数以上副露している
        /// False： それ以外
        /// </returns>
        private bool isExistNaki(int num)
        {
            // Checks only seat 0. A null player or a null tehai gives false, so callers asking
            // "has called at least num times" treat missing data as "no".
            bool result = false;
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                return result;
            }
            if (player.tehai == null)
            {
                return result;
            }
            // For example, num = 3 with nb_naki = 2 returns false, and num = 2 with nb_naki = 2
            // returns true. The comparison is inclusive.
            if (player.tehai.nb_naki < num)
            {
                return result;
            }
            result = true;
            return result;
        }

        /// <summary>
        /// 捨てた牌の色が手牌からなくなり、残りの数牌が１色になった場合、その色を返す
        /// </summary>
        /// <returns>残った数牌の色（該当しなければMAX）</returns>
        private PaiCol CheckOnlyOneHaiColorNow()
        {
            // The result is the single number suit left in seat 0's hand after the discard has
            // emptied its own suit, or PC_MAX. PC_MAX is the answer for every failing case: a null
            // player or tehai, a tsumogiri, a karagiri, a discarded suit still present, a
            // discarded honour tile, or two or zero suits remaining.
            PaiCol col = PaiCol.PC_MAX;

            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                return col;
            }
            if (player.tehai == null)
            {
                return col;
            }

            // These counts are read after the discard, so the discarded tile is no longer
            // included. A count of zero for the discarded suit means the discard removed its last
            // tile.
            int manzus = player.tehai.GetPaiColNumInTehai(PaiCol.PC_MANZU);
            int pinzus = player.tehai.GetPaiColNumInTehai(PaiCol.PC_PINZU);
            int souzus = player.tehai.GetPaiColNumInTehai(PaiCol.PC_SOUZU);

            GameParameters gameParam = Manager.GameParam;

            // A tsumogiri or karagiri leaves the hand's suit mix as it was before the draw, so
            // neither can empty a suit through the discard, and both are rejected before the suit
            // test.
            if (gameParam.LatestDahaiInfo.IsTsumogiri)
            {
                // ツモ切り
                return col;
            }
            if (gameParam.LatestDahaiInfo.IsKaragiri)
            {
                // 空切り
                return col;
            }

            // The discarded tile's suit selects the case. An honour or any other code falls to the
            // default branch and leaves PC_MAX.
            switch ((PaiCol)NORLATEC.Utility.GET_COL(gameParam.LatestDahaiInfo.Dahai.paiNum))
            {
                case PaiCol.PC_MANZU:
                    // 萬子を捨てた
                    if (manzus > 0)
                    {
                        return col;
                    }
                    // Worked case: seat 0 cuts its last manzu and holds 6 souzu and 0 pinzu, so
                    // the result is PC_SOUZU. With 6 souzu and 2 pinzu neither branch matches and
                    // PC_MAX is returned.
                    if (souzus > 0 && pinzus == 0)
                    {
                        col = PaiCol.PC_SOUZU;
                    }
                    if (pinzus > 0 && souzus == 0)
                    {
                        col = PaiCol.PC_PINZU;
                    }
                    break;

                case PaiCol.PC_PINZU:
                    // 筒子を捨てた
                    if (pinzus > 0)
                    {
                        return col;
                    }
                    if (manzus > 0 && souzus == 0)
                    {
                        col = PaiCol.PC_MANZU;
                    }
                    if (souzus > 0 && manzus == 0)
                    {
                        col = PaiCol.PC_SOUZU;
                    }
                    break;

                case PaiCol.PC_SOUZU:
                    // 索子を捨てた
                    if (souzus > 0)
                    {
                        return col;
                    }
                    if (manzus > 0 && pinzus == 0)
                    {
                        col = PaiCol.PC_MANZU;
                    }
                    if (pinzus > 0 && manzus == 0)
                    {
                        col = PaiCol.PC_PINZU;
                    }
                    break;

                default:
                    break;
            }

            return col;
        }

        /// <summary>
        /// 捨てた後の手牌で、いい形になっている色を返す
        /// </summary>
        /// <returns>いい形になっている色（該当しなければMAX）</returns>
        private PaiCol CheckGoodStateColorNow()
        {
            // Reports the suit that tehai.GetGoodPatternPaiCol names, but only when the hand is
            // dominated by it. That suit needs at least 5 tiles, and each of the other two suits
            // needs at most 4. Any other outcome gives PC_MAX, including a tsumogiri or karagiri
            // and a null player or tehai.
            PaiCol col = PaiCol.PC_MAX;

            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                return col;
            }
            if (player.tehai == null)
            {
                return col;
            }

            int manzus = player.tehai.GetPaiColNumInTehai(PaiCol.PC_MANZU);
            int pinzus = player.tehai.GetPaiColNumInTehai(PaiCol.PC_PINZU);
            int souzus = player.tehai.GetPaiColNumInTehai(PaiCol.PC_SOUZU);

            GameParameters gameParam = Manager.GameParam;

            if (gameParam.LatestDahaiInfo.IsTsumogiri)
            {
                // ツモ切り
                return col;
            }
            if (gameParam.LatestDahaiInfo.IsKaragiri)
            {
                // 空切り
                return col;
            }

            // The suit comes from the tehai itself. The three counts read above only confirm that
            // the named suit clearly outnumbers the others.
            switch (player.tehai.GetGoodPatternPaiCol())
            {
                case PaiCol.PC_MANZU:
                    // Worked case: good suit manzu, with 6 manzu, 4 pinzu and 3 souzu, returns
                    // PC_MANZU. If pinzu were 5, this check would return PC_MAX. If manzu were 4,
                    // the third check would return PC_MAX.
                    if (pinzus >= 5)
                    {
                        return col;
                    }
                    if (souzus >= 5)
                    {
                        return col;
                    }
                    if (manzus <= 4)
                    {
                        return col;
                    }
                    col = PaiCol.PC_MANZU;
                    break;

                case PaiCol.PC_PINZU:
                    if (manzus >= 5)
                    {
                        return col;
                    }
                    if (souzus >= 5)
                    {
                        return col;
                    }
                    if (pinzus <= 4)
                    {
                        return col;
                    }
                    col = PaiCol.PC_PINZU;
                    break;

                case PaiCol.PC_SOUZU:
                    if (manzus >= 5)
                    {
                        return col;
                    }
                    if (pinzus >= 5)
                    {
                        return col;
                    }
                    if (souzus <= 4)
                    {
                        return col;
                    }
                    col = PaiCol.PC_SOUZU;
                    break;

                default:
                    break;
            }

            return col;
        }

        /// <summary>
        /// 萬子に賭ける系関数の共通チェック部分
        /// </summary>
        /// <param name="cvid">発声する音声</param>
        /// <returns>
        /// OK                  ： チェック条件を満たしている
        /// Failed_InCheck      ： チェック条件を満たしていない
        /// Failed_AlreadyTalked： 同じ局で、すでにこの音声を発声している
        /// </returns>
        private CommentFuncResult CheckManzuKakeru(CVID cvid)
        {
            // The per-kyoku test runs first, so a voice already played reports
            // Failed_AlreadyTalked even when the hand no longer qualifies. func_19, func_59 and
            // func_108 each pass their own CVID here, so the same manzu condition can produce
            // three different voices in one kyoku.
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // ３人麻雀では対象外
            if (Game.Rule.GetPlayers() == 3)
            {
                // Only this manzu variant rules out three-player games. CheckPinzuKakeru and
                // CheckSouzuKakeru have no player-count test.
                goto FINISH;
            }

            // 残りの数牌が萬子だけ
            if (CheckOnlyOneHaiColorNow() != PaiCol.PC_MANZU)
            {
                goto FINISH;
            }

            // 2副露以上はしていない
            if (isExistNaki(2))
            {
                goto FINISH;
            }

            // チェック完了
            result = true;

        // Every goto above leaves result false. Only falling through all three checks turns it
        // into OK.
        FINISH://解放処理
            if (result == true)
            {
                return CommentFuncResult.OK;
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 筒子に賭ける系関数の共通チェック部分
        /// </summary>
        /// <param name="cvid">発声する音声</param>
        /// <returns>
        /// OK                  ： チェック条件を満たしている
        /// Failed_InCheck      ： チェック条件を満たしていない
        /// Failed_AlreadyTalked： 同じ局で、すでにこの音声を発声している
        /// </returns>
        private CommentFuncResult CheckPinzuKakeru(CVID cvid)
        {
            // Same sequence as CheckManzuKakeru, with two differences: the player-count test is
            // absent, and the suit must be PC_PINZU.
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // 残りの数牌が筒子だけ
            if (CheckOnlyOneHaiColorNow() != PaiCol.PC_PINZU)
            {
                goto FINISH;
            }

            // 2副露以上はしていない
            if (isExistNaki(2))
            {
                goto FINISH;
            }

            // チェック完了
            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return CommentFuncResult.OK;
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 索子に賭ける系関数の共通チェック部分
        /// </summary>
        /// <param name="cvid">発声する音声</param>
        /// <returns>
        /// OK                  ： チェック条件を満たしている
        /// Failed_InCheck      ： チェック条件を満たしていない
        /// Failed_AlreadyTalked： 同じ局で、すでにこの音声を発声している
        /// </returns>
        private CommentFuncResult CheckSouzuKakeru(CVID cvid)
        {
            // Same sequence as CheckPinzuKakeru, with PC_SOUZU as the suit that must remain.
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // 残りの数牌が索子だけ
            if (CheckOnlyOneHaiColorNow() != PaiCol.PC_SOUZU)
            {
                goto FINISH;
            }

            // 2副露以上はしていない
            if (isExistNaki(2))
            {
                goto FINISH;
            }

            // チェック完了
            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return CommentFuncResult.OK;
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 現在の受け入れチェック部分
        /// </summary>
        /// <param name="col">チェックする牌の色</param>
        /// <returns>
        /// True ： 捨てたことでその色の受け入れが"0"になった
        /// False： それ以外
        /// </returns>
        private bool CheckNoUkeire(PaiCol col)
        {
            // Compares seat 0's acceptance for one suit before and after the discard. It returns
            // true only when the suit had acceptance before and has none now. If either snapshot
            // is null the result is false, so a missing snapshot never triggers a voice.
            bool result = false;

            NORLATEC.ShantenWork.UkeireInfo uki_old = Manager.GameParam.getMyUkeireInfoOld();
            NORLATEC.ShantenWork.UkeireInfo uki = Manager.GameParam.getMyUkeireInfo();

            if (uki_old == null)
            {
                // エラー
                goto FINISH;
            }

            if (uki == null)
            {
                // エラー
                goto FINISH;
            }

            // 捨てる前には受け入れが"1"以上あったが、捨てた後に受け入れが"0"になっている
            if (!uki_old.IsNoUkeire(col) && uki.IsNoUkeire(col))
            {
                // Example: pinzu acceptance present in uki_old and absent in uki reaches this
                // line. A suit that already had no acceptance before the discard does not.
                result = true;
            }

        FINISH://解放処理

            return result;
        }


        /// <summary>
        /// 萬子を打つのは忍びない系関数（共通チェック部分）
        /// </summary>
        /// <param name="cvid">発声する音声</param>
        /// <returns>
        /// OK                  ： チェック条件を満たしている
        /// Failed_InCheck      ： チェック条件を満たしていない
        /// Failed_AlreadyTalked： 同じ局で、すでにこの音声を発声している
        /// </returns>
        private CommentFuncResult CheckManzuNobinai(CVID cvid)
        {
            // Requires two things together: the manzu acceptance vanished through this discard,
            // and the discarded tile is itself manzu. Three-player games are excluded only in this
            // manzu variant.
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // ３人麻雀では対象外
            if (Game.Rule.GetPlayers() == 3)
            {
                goto FINISH;
            }

            // 捨てる前には受け入れが"1"以上あったが、捨てた後に受け入れが"0"になっている
            if (!CheckNoUkeire(PaiCol.PC_MANZU))
            {
                goto FINISH;
            }

            // 萬子を切っている
            GameParameters gameParam = Manager.GameParam;
            // The raw suit code is compared directly instead of through PaiCol. Per the inline
            // comments 0 is manzu, 2 is pinzu and 1 is souzu, and these literals must stay in step
            // with NORLATEC.Utility.GET_COL.
            if (NORLATEC.Utility.GET_COL(gameParam.LatestDahaiInfo.Dahai.paiNum) != 0) // 萬子の色コードチェック
            {
                goto FINISH;
            }


            // チェック完了
            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return CommentFuncResult.OK;
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 筒子を打つのは忍びない系関数（共通チェック部分）
        /// </summary>
        /// <param name="cvid">発声する音声</param>
        /// <returns>
        /// OK                  ： チェック条件を満たしている
        /// Failed_InCheck      ： チェック条件を満たしていない
        /// Failed_AlreadyTalked： 同じ局で、すでにこの音声を発声している
        /// </returns>
        private CommentFuncResult CheckPinzuNobinai(CVID cvid)
        {
            // Same as CheckManzuNobinai without the player-count test. Here the suit whose
            // acceptance vanished must be pinzu, and the discarded tile's suit code must be 2.
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // 捨てる前には受け入れが"1"以上あったが、捨てた後に受け入れが"0"になっている
            if (!CheckNoUkeire(PaiCol.PC_PINZU))
            {
                goto FINISH;
            }

            // 筒子を切っている
            GameParameters gameParam = Manager.GameParam;
            if (NORLATEC.Utility.GET_COL(gameParam.LatestDahaiInfo.Dahai.paiNum) != 2) // 筒子の色コードチェック
            {
                goto FINISH;
            }


            // チェック完了
            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return CommentFuncResult.OK;
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 索子を打つのは忍びない系関数（共通チェック部分）
        /// </summary>
        /// <param name="cvid">発声する音声</param>
        /// <returns>
        /// OK                  ： チェック条件を満たしている
        /// Failed_InCheck      ： チェック条件を満たしていない
        /// Failed_AlreadyTalked： 同じ局で、すでにこの音声を発声している
        /// </returns>
        private CommentFuncResult CheckSouzuNobinai(CVID cvid)
        {
            // Same as CheckPinzuNobinai for souzu, whose suit code is 1 according to the check
            // below.
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // 捨てる前には受け入れが"1"以上あったが、捨てた後に受け入れが"0"になっている
            if (!CheckNoUkeire(PaiCol.PC_SOUZU))
            {
                goto FINISH;
            }

            // 索子を切っている
            GameParameters gameParam = Manager.GameParam;
            if (NORLATEC.Utility.GET_COL(gameParam.LatestDahaiInfo.Dahai.paiNum) != 1) // 索子の色コードチェック
            {
                goto FINISH;
            }


            // チェック完了
            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return CommentFuncResult.OK;
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 指定の牌がスジトイツになっているかどうか
        /// </summary>
        /// <param name="pn">判定する牌の牌コード</param>
        /// <returns>
        /// True ： スジトイツになっている
        /// False： それ以外
        /// </returns>
        private bool IsCompletedSujiToitu(PaiNum pn)
        {
            // True when seat 0 holds exactly two copies of pn and exactly two copies of a tile
            // three numbers away in the same suit. An invalid tile code or an honour tile returns
            // false before the hand is read.
            bool result = false;
            if (!NORLATEC.Utility.CHK_PN(pn))
            {
                return result;
            }
            if (NORLATEC.Utility.IS_JIHAI(pn))
            {
                return result;
            }

            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player.tehai == null)
            {
                return result;
            }
            // The hand map supplies per-tile counts. Requiring exactly 2 means a triplet or a
            // single copy does not count as a pair here.
            NORLATEC.Hmap handMap = new NORLATEC.Hmap(player.tehai, false);
            if (handMap.GetHave(pn) != 2)
            {
                return result;
            }

            // Numbers 1 to 3 only look upward and 7 to 9 only look downward, so pn + 3 and pn - 3
            // stay within numbers 1 to 9 of the same suit. Example: holding 3m 3m 6m 6m with pn =
            // 3m checks 6m, finds 2, and returns true.
            switch (NORLATEC.Utility.GET_NUM(pn))
            {
                case 1:
                case 2:
                case 3:
                    if (handMap.GetHave(pn + 3) == 2)
                    {
                        result = true;
                    }
                    break;

                case 7:
                case 8:
                case 9:
                    if (handMap.GetHave(pn - 3) == 2)
                    {
                        result = true;
                    }
                    break;

                // Middle numbers check both partners, and either one is enough. Example: pn = 5p
                // with 2p 2p 5p 5p matches through pn - 3 even when no 8p is held.
                case 4:
                case 5:
                case 6:
                    if (handMap.GetHave(pn + 3) == 2)
                    {
                        result = true;
                    }
                    if (handMap.GetHave(pn - 3) == 2)
                    {
                        result = true;
                    }
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// 指定の牌を手牌に１枚だけ持っているかどうか
        /// </summary>
        /// <param name="pn">判定する牌の牌コード</param>
        /// <returns>
        /// True ： 手牌に１枚持っている
        /// False： それ以外
        /// </returns>
        private bool IsHaveOne(PaiNum pn)
        {
            // Returns true only when seat 0 holds exactly one copy of pn. The honour-tile judges
            // use this to confirm that the tile they are about to name is a lone tile in the hand.
            bool result = false;

            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                return result;
            }
            if (player.tehai == null)
            {
                return result;
            }
            NORLATEC.Hmap handMap = new NORLATEC.Hmap(player.tehai, false);
            if (handMap.GetHave(pn) != 1)
            {
                return result;
            }

            result = true;

            return result;
        }

        #endregion 補助メソッド群



        #region 音声関数群

        /// <summary>
        /// テンパイ維持中の空切り回数に応じて発声
        /// </summary>
        private CommentFuncResult func7(CommentFuncArgs param)
        {
            // Copies the entry flags so that adding HostShoutsJichaName affects only this request.
            // The table entry's flags are left unchanged.
            TalkEntryFlag flag = param.m_flag;

            // Only the exact counts 3, 6, 9 and 12 speak, each with its own voice. Every other
            // count, including 4 or 13, returns Failed_InCheck. This function has no per-kyoku
            // check, so the exact match is what keeps each voice from repeating.
            uint karagiri_count = Manager.GameParam.MyKaragiriCount;
            if (karagiri_count == 3)
            {
                flag |= TalkEntryFlag.HostShoutsJichaName;
                return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_TENPAI_AGARIKIRU, 0.0f, flag);
            }
            else if (karagiri_count == 6)
            {
                flag |= TalkEntryFlag.HostShoutsJichaName;
                return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_TENPAI_AGARUKOTOGA, 0.0f, flag);
            }
            else if (karagiri_count == 9)
            {
                // The ninth karagiri speaks without adding HostShoutsJichaName, unlike counts 3, 6
                // and 12.
                return Manager.RequestVoice_WithLoadCheck(CVID.H_KONOMAMA_RYUKYOKU, 0.0f, flag);
            }
            else if (karagiri_count == 12)
            {
                flag |= TalkEntryFlag.HostShoutsJichaName;
                return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_MADA_AGARENAI, 0.0f, flag);
            }

            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// あっという間に１シャンテン
        /// </summary>
        private CommentFuncResult func180(CommentFuncArgs param)
        {
            // Registered under DAHAI_STATE_GOOD/DAHAI_1SHANTEN. It is reached only after
            // CallCommentaryAfterMyDahai has already confirmed that the shanten fell to one, so
            // the only extra condition here is the turn limit.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SUF_ATTOIUMANI_1SHANTEN) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            // 8巡目を過ぎていたら対象外
            if (Manager.GameParam.getMyJunme() > 8)
            {
                // Turns 1 to 8 pass and turn 9 or later fails.
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_ATTOIUMANI_1SHANTEN, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 早くも１シャンテン
        /// </summary>
        private CommentFuncResult func14(CommentFuncArgs param)
        {
            // Unlike func180, this checks everything itself: turn 4 or earlier, a falling shanten
            // on the latest discard, and one shanten after the discard.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_RYOUKA_HAYAKUMO_1SHANTEN) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            GameParameters gameParam = Manager.GameParam;

            // 4巡目を過ぎていたら対象外
            if (gameParam.getMyJunme() > 4)
            {
                goto FINISH;
            }

            // シャンテン数が下がっている
            if (gameParam.getMyLatestDahaiShantenMove() >= 0)
            {
                // getMyLatestDahaiShantenMove is negative when the shanten fell, so zero (no
                // change) and positive values (worse) are both rejected.
                goto FINISH;
            }

            if (!gameParam.isCorrectShanten_AfterDahai(1))
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_RYOUKA_HAYAKUMO_1SHANTEN, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// １シャンテン
        /// </summary>
        private CommentFuncResult func16(CommentFuncArgs param)
        {
            // Speaks the plain one-shanten voice unless the wall is nearly exhausted. The
            // threshold scales with the number of players.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_RYOUKA_1SHANTEN) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            // Four players gives a threshold of 16 tiles and sanma gives 12. With four players,
            // YamaRemain 16 fails and 17 passes.
            int players = 4;
            if (GameModeUtil.IsSanma())
            {
                players = 3;
            }

            // 山の残りが人数×4枚以下なら対象外
            if (player.bakyou.YamaRemain <= players * 4)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_RYOUKA_1SHANTEN, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 鳴いて３副露以上で１シャンテンになった
        /// </summary>
        private CommentFuncResult func_83(CommentFuncArgs param)
        {
            // The voice file is checked first, so a missing file reports Failed_NoVoiceFile before
            // any game state is read. This function has no per-kyoku test.
            if (!Manager.IsVoiceLoaded(CVID.C_RENREBEX_HADAKATANKI_TANOSHIMI))
            {
                return CommentFuncResult.Failed_NoVoiceFile;
            }
            bool result = false;

            GameParameters gameParam = Manager.GameParam;
            // Only a discard made right after a call qualifies. The call must then be seat 0's own
            // call, must not be a kakan, and must bring the hand to at least three calls with one
            // shanten left.
            if (!gameParam.LatestDahaiInfo.IsAfterNaki)
            {
                goto FINISH;
            }
            GameParameters.NakiInfo nakiLatest;
            // A false from GetLastNakiInfo returns Failed_InCheck directly instead of going to
            // FINISH. The result code is the same either way.
            if (!gameParam.GetLastNakiInfo(out nakiLatest))
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (nakiLatest.NakiSeat != 0)
            {
                goto FINISH;
            }
            // An added kan is excluded even when it is seat 0's own call.
            if (nakiLatest.NakiType == NORLATEC.NakiType.KAKAN)
            {
                goto FINISH;
            }
            if (!isExistNaki(3))
            {
                goto FINISH;
            }
            if (!gameParam.isCorrectShanten_AfterDahai(1))
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RENREBEX_HADAKATANKI_TANOSHIMI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// ほぼ無駄ツモなしで来ている
        /// </summary>
        private CommentFuncResult func_183(CommentFuncArgs param)
        {
            // Looks for a hand that started far from ready and improved on nearly every recorded
            // turn.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_HOBO_MUDATSUMO_NASHI) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            List<GameParameters.ShantenNumInfo> shantenInfo = Manager.GameParam.getJunmeShantenNumInfo();
            if (shantenInfo.Count < 1)
            {
                goto FINISH;
            }
            // The first recorded entry must be at least four shanten. A hand that started at three
            // shanten or better never gets this voice.
            GameParameters.ShantenNumInfo shantenInfoNow = shantenInfo[0];
            if (shantenInfoNow.m_shanten < 4)
            {
                goto FINISH;
            }
            int cnt = 0;
            // Counts the steps at which the shanten did not fall, meaning it stayed level or rose.
            for (int i = 1; i < shantenInfo.Count; i++)
            {
                if (shantenInfo[i].m_shanten >= shantenInfo[i - 1].m_shanten)
                {
                    cnt++;
                }
            }
            // At most one such step is allowed. Example: 4,3,2,2,1 has one level step and passes.
            // 4,3,3,3,1 has two and fails. A list with a single entry has no steps and passes if
            // that entry is at least 4.
            if (cnt > 1)
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_HOBO_MUDATSUMO_NASHI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// バラバラの配牌から１シャンテンまで来た（10巡目まで）
        /// </summary>
        private CommentFuncResult func_184(CommentFuncArgs param)
        {
            // Worked case for turns up to 10: mentsu shanten history 5,4,3,2,1 passes because the
            // first entry is at least 5, the second-to-last is at least 2 and the last is at most
            // 1.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_HAIPAI_KARA_MICHIGAETA) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            // 10順目を過ぎていたら処理しない
            if (Manager.GameParam.getMyJunme() > 10)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            bool result = false;

            List<GameParameters.ShantenNumInfo> shantenInfo = Manager.GameParam.getJunmeShantenNumInfo();

            // 最低2つ以上のシャンテン情報を取っていなければ終了
            if (shantenInfo.Count < 2)
            {
                goto FINISH;
            }

            // The second-to-last entry must be at least 2, so the voice fires only on the discard
            // that first reaches one shanten or better. A history ending 5,2,1,1 fails because its
            // previous entry is already 1.
            GameParameters.ShantenNumInfo shantenInfoFirst = shantenInfo[0];
            GameParameters.ShantenNumInfo shantenInfoOld = shantenInfo[shantenInfo.Count - 2];
            GameParameters.ShantenNumInfo shantenInfoNow = shantenInfo[shantenInfo.Count - 1];
            // 最初は5シャンテン以上
            if (shantenInfoFirst.m_mentsu_shanten < 5)
            {
                goto FINISH;
            }

            // １つ前は2シャンテン以上
            if (shantenInfoOld.m_mentsu_shanten < 2)
            {
                goto FINISH;
            }

            // いまは、１シャンテン以下
            if (shantenInfoNow.m_mentsu_shanten > 1)
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_HAIPAI_KARA_MICHIGAETA, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// バラバラの配牌から１シャンテンまで来た（11巡目以降）
        /// </summary>
        private CommentFuncResult func_185(CommentFuncArgs param)
        {
            // Same history test as func_184 with a different voice, limited to turn 11 or later.
            // At any turn only one of the two can pass the turn check.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_BARABARA_KARA_KOKOMADE) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            // 11順目以降でなければ処理を行わない
            if (Manager.GameParam.getMyJunme() < 11)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            bool result = false;

            List<GameParameters.ShantenNumInfo> shantenInfo = Manager.GameParam.getJunmeShantenNumInfo();

            // 最低2つ以上のシャンテン情報を取っていなければ終了
            if (shantenInfo.Count < 2)
            {
                goto FINISH;
            }

            GameParameters.ShantenNumInfo shantenInfoFirst = shantenInfo[0];
            GameParameters.ShantenNumInfo shantenInfoOld = shantenInfo[shantenInfo.Count - 2];
            GameParameters.ShantenNumInfo shantenInfoNow = shantenInfo[shantenInfo.Count - 1];
            // 最初は5シャンテン以上
            if (shantenInfoFirst.m_mentsu_shanten < 5)
            {
                goto FINISH;
            }

            // １つ前は2シャンテン以上
            if (shantenInfoOld.m_mentsu_shanten < 2)
            {
                goto FINISH;
            }

            // いまは、１シャンテン以下
            if (shantenInfoNow.m_mentsu_shanten > 1)
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_BARABARA_KARA_KOKOMADE, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// ドラを１枚捨てた
        /// </summary>
        private CommentFuncResult func_17(CommentFuncArgs param)
        {
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// ドラを２枚捨てた
        /// </summary>
        private CommentFuncResult func_18(CommentFuncArgs param)
        {
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 萬子を捨てて１シャンテン
        /// </summary>
        private CommentFuncResult func_19(CommentFuncArgs param)
        {
            // The voice is requested only on OK. Failed_AlreadyTalked and Failed_InCheck from the
            // shared check pass straight back to the caller.
            CommentFuncResult result = CheckManzuKakeru(CVID.C_1SHANTEN_MANZU_KAKERU);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_1SHANTEN_MANZU_KAKERU, 0.0f, param.m_flag);
            }
            return result;
        }

        /// <summary>
        /// 筒子を捨てて１シャンテン
        /// </summary>
        private CommentFuncResult func_20(CommentFuncArgs param)
        {
            CommentFuncResult result = CheckPinzuKakeru(CVID.C_1SHANTEN_PINZU_KAKERU);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_1SHANTEN_PINZU_KAKERU, 0.0f, param.m_flag);
            }
            return result;
        }

        /// <summary>
        /// 索子を捨てて１シャンテン
        /// </summary>
        private CommentFuncResult func_21(CommentFuncArgs param)
        {
            CommentFuncResult result = CheckSouzuKakeru(CVID.C_1SHANTEN_SOUZU_KAKERU);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_1SHANTEN_SOUZU_KAKERU, 0.0f, param.m_flag);
            }
            return result;
        }

        /// <summary>
        /// 山の残りが8枚未満の１シャンテン
        /// </summary>
        private CommentFuncResult func_44(CommentFuncArgs param)
        {
            // Fires on a one-shanten discard when fewer than 8 tiles remain in the wall. A null
            // player or bakyou counts as a failed check.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_1SHANTEN_TENPAI_BIMYOU) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                goto FINISH;
            }
            if (player.bakyou == null)
            {
                goto FINISH;
            }
            // YamaRemain 8 fails and 7 passes.
            if (player.bakyou.YamaRemain >= 8)
            {
                goto FINISH;
            }
            return Manager.RequestVoice_WithLoadCheck(CVID.C_1SHANTEN_TENPAI_BIMYOU, 0.0f, param.m_flag);

        FINISH://解放処理

            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 一向聴維持
        /// </summary>
        private CommentFuncResult func_46(CommentFuncArgs param)
        {
            CVID cvid = CVID.NULL;

            // The counter value modulo 3 picks one of three voices in turn. This function has no
            // per-kyoku check, so the rotation is what varies the line on repeated one-shanten
            // discards.
            switch (Manager.addNumOfVoicePlayedDahaiFunc46() % 3)
            {
                case 0:
                    cvid = CVID.C_STRAIGHT_NI_HIKUKA;
                    break;

                case 1:
                    cvid = CVID.C_1SHANTEN_ATO_HITOIKI;
                    break;

                case 2:
                    cvid = CVID.C_YUURI_NA_MACHI_ERABITAI;
                    break;

                default:
                    break;
            }

            // Reached only if the switch picked no case. The request is then reported as
            // Failed_InCheck instead of being sent with CVID.NULL.
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 2巡目までに２シャンテンになった
        /// </summary>
        private CommentFuncResult func49(CommentFuncArgs param)
        {
            // Requires turn 2 or earlier and a shanten of exactly two after the discard. Turn 3 or
            // later fails even at two shanten.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_RYOUKA_HAYAKUMO_2SHANTEN) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            // 3巡目以降は対象外
            if (Manager.GameParam.getMyJunme() > 2)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if (!Manager.GameParam.isCorrectShanten_AfterDahai(2))
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_RYOUKA_HAYAKUMO_2SHANTEN, 0.0f, param.m_flag);
        }

        /// <summary>
        /// ２シャンテンになった
        /// </summary>
        private CommentFuncResult func50(CommentFuncArgs param)
        {
            // Two shanten after the discard at any turn. Only the per-kyoku check prevents this
            // voice from repeating.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_RYOUKA_KOREDE_2SHANTEN) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            if (!Manager.GameParam.isCorrectShanten_AfterDahai(2))
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_RYOUKA_KOREDE_2SHANTEN, 0.0f, param.m_flag);
        }

        /// <summary>
        /// Shared gate for func52 and func53. There must be no reach, as counted by getNumOfReach,
        /// and at least three recorded shanten entries whose last three values each fall strictly.
        /// </summary>
        private bool common_check_52_53()
        {
            // リーチしていない
            if (Manager.GameParam.getNumOfReach() > 0)
            {
                return false;
            }

            // 2回続けてシャンテン数が下がっている
            List<GameParameters.ShantenNumInfo> shanten = Manager.GameParam.getJunmeShantenNumInfo();
            if (shanten.Count < 3)
            {
                return false;
            }
            // Example: 4,3,2 passes. 4,3,3 and 3,4,2 fail. The empty then-branch means only the
            // else branch has any effect.
            if (shanten[shanten.Count - 1].m_shanten < shanten[shanten.Count - 2].m_shanten &&
                shanten[shanten.Count - 2].m_shanten < shanten[shanten.Count - 3].m_shanten
            )
            {
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 波が来ている（続けて手が進み２シャンテン）
        /// </summary>
        private CommentFuncResult func52(CommentFuncArgs param)
        {
            // common_check_52_53 plus exactly two shanten after the discard. func53 uses the same
            // gate without the two-shanten condition.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_RYOUKA_NAMIGA_KITEIRU) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            if (!common_check_52_53())
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if (!Manager.GameParam.isCorrectShanten_AfterDahai(2))
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_RYOUKA_NAMIGA_KITEIRU, 0.0f, param.m_flag);
        }

        /// <summary>
        /// プレイヤーが乗っている（続けて手が進んだ）
        /// </summary>
        private CommentFuncResult func53(CommentFuncArgs param)
        {
            // Any run of two consecutive shanten drops with nobody in reach qualifies. The
            // resulting shanten can be any value.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_RYOUKA_PLAYER_NOTTEIRU) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            if (!common_check_52_53())
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_RYOUKA_PLAYER_NOTTEIRU, 0.0f, param.m_flag);
        }

        /// <summary>
        /// ツモ牌でスジトイツになり、チートイツのシャンテン数が下がった.
        /// </summary>
        /// <param name="param"></param>
        /// <returns>条件を満たした場合は発声結果を返し、満たさなかった場合は"Failed_InCheck"を返す</returns>
        private CommentFuncResult func_219(CommentFuncArgs param)
        {
            // Fires when the drawn tile completed a pair that sits three numbers away from another
            // pair (a suji toitsu), and this improved the seven-pairs shanten while seven pairs is
            // at least as close as a regular hand.
            bool result = false;

            // Voice availability is checked before the per-kyoku count, so a missing file is
            // reported as Failed_NoVoiceFile even after earlier plays.
            if (!Manager.IsVoiceLoaded(CVID.C_RENREBEX_SUJI_TOITSU_DA))
            {
                return CommentFuncResult.Failed_NoVoiceFile;
            }
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_RENREBEX_SUJI_TOITSU_DA) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            GameParameters gameParam = Manager.GameParam;

            if (gameParam.LatestDahaiInfo.IsAfterNaki)
            {
                // 鳴いた後の捨て牌
                goto FINISH;
            }

            if (gameParam.LatestDahaiInfo.IsTsumogiri)
            {
                // ツモ切り
                goto FINISH;
            }

            if (gameParam.LatestDahaiInfo.IsKaragiri)
            {
                // 空切り
                goto FINISH;
            }

            // ツモ牌でスジトイツになった
            if (!IsCompletedSujiToitu(gameParam.MyCurrentTsumohai.paiNum))
            {
                // The test uses MyCurrentTsumohai, the drawn tile, rather than the discarded tile,
                // so the pair must have been completed by this turn's draw.
                goto FINISH;
            }

            // チートイツのシャンテン数が下がっていなければ対象外
            if (gameParam.getMyLatestDahaiChitoiShantenMove() >= 0)
            {
                // Zero (no change) and positive values (worse) are both rejected, so the
                // seven-pairs shanten must actually have fallen.
                goto FINISH;
            }

            GameParameters.ShantenNumInfo shantenNum;
            shantenNum = gameParam.getMyLatestShantenInfo();
            if (shantenNum == null)
            {
                goto FINISH;
            }

            // Only a seven-pairs shanten of 2 or 3 qualifies. A value of 1 or 4 fails.
            if (shantenNum.m_toitsu_shanten > 3 || shantenNum.m_toitsu_shanten < 2)
            {
                goto FINISH;
            }

            // Example: toitsu shanten 2 with mentsu shanten 3 passes. Mentsu shanten 1 fails
            // because the regular hand is closer.
            if (shantenNum.m_mentsu_shanten < shantenNum.m_toitsu_shanten)
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RENREBEX_SUJI_TOITSU_DA, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 手が進んだ
        /// </summary>
        private CommentFuncResult func56(CommentFuncArgs param)
        {
            // Speaks a general "hand progressed" voice whenever nobody is in reach. It has no
            // shanten test of its own, because CallCommentaryAfterMyDahai reaches it only after
            // the shanten fell.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_RYOUKA_TEGA_SUSUNDA) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            // リーチしていない場合
            if (Manager.GameParam.getNumOfReach() > 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_RYOUKA_TEGA_SUSUNDA, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 一歩前進
        /// </summary>
        private CommentFuncResult func57(CommentFuncArgs param)
        {
            // Same gate as func56 with a different voice. The per-kyoku checks on the two voices
            // are independent.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_RYOUKA_IPPO_ZENSHIN) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            // リーチしていない場合
            if (Manager.GameParam.getNumOfReach() > 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_RYOUKA_IPPO_ZENSHIN, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 萬子天国
        /// </summary>
        private CommentFuncResult func_59(CommentFuncArgs param)
        {
            // Reuses the manzu check with its own CVID. This entry, func_19 and func_108 each
            // track a separate per-kyoku count even though they share the same suit condition.
            CommentFuncResult result = CheckManzuKakeru(CVID.C_RYOUKA_MANZU_KAKERU);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RYOUKA_MANZU_KAKERU, 0.0f, param.m_flag);
            }

            return result;
        }

        /// <summary>
        /// 筒子天国
        /// </summary>
        private CommentFuncResult func_60(CommentFuncArgs param)
        {
            CommentFuncResult result = CheckPinzuKakeru(CVID.C_RYOUKA_PINZU_KAKERU);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RYOUKA_PINZU_KAKERU, 0.0f, param.m_flag);
            }

            return result;
        }

        /// <summary>
        /// 索子天国
        /// </summary>
        private CommentFuncResult func_61(CommentFuncArgs param)
        {
            CommentFuncResult result = CheckSouzuKakeru(CVID.C_RYOUKA_SOUZU_KAKERU);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RYOUKA_SOUZU_KAKERU, 0.0f, param.m_flag);
            }

            return result;
        }

        /// <summary>
        /// 萬子のいい形
        /// </summary>
        private CommentFuncResult func_62(CommentFuncArgs param)
        {
            // Requires manzu to be the dominant good-shape suit, a tile of another suit to have
            // been discarded, and a game that is not three-player.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_RYOUKA_MANZU_IIKATACHI) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // ３人麻雀では対象外
            if (Game.Rule.GetPlayers() == 3)
            {
                goto FINISH;
            }

            // 萬子がいい形になっている
            if (CheckGoodStateColorNow() != PaiCol.PC_MANZU)
            {
                goto FINISH;
            }

            // 萬子以外を切っている
            GameParameters gameParam = Manager.GameParam;
            // Discarding a manzu tile disqualifies the voice, because the comment is about keeping
            // the good manzu shape.
            if (NORLATEC.Utility.GET_COL(gameParam.LatestDahaiInfo.Dahai.paiNum) == 0) // 萬子の色コードチェック
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RYOUKA_MANZU_IIKATACHI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 筒子のいい形
        /// </summary>
        private CommentFuncResult func_63(CommentFuncArgs param)
        {
            // Same as func_62 for pinzu, without the player-count test. The discarded tile's suit
            // code must not be 2.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_RYOUKA_PINZU_IIKATACHI) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // 筒子がいい形になっている
            if (CheckGoodStateColorNow() != PaiCol.PC_PINZU)
            {
                goto FINISH;
            }

            // 筒子以外を切っている
            GameParameters gameParam = Manager.GameParam;
            if (NORLATEC.Utility.GET_COL(gameParam.LatestDahaiInfo.Dahai.paiNum) == 2) // 筒子の色コードチェック
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RYOUKA_PINZU_IIKATACHI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 索子のいい形
        /// </summary>
        private CommentFuncResult func_64(CommentFuncArgs param)
        {
            // Same as func_63 for souzu. The discarded tile's suit code must not be 1.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_RYOUKA_SOUZU_IIKATACHI) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // 索子がいい形になっている
            if (CheckGoodStateColorNow() != PaiCol.PC_SOUZU)
            {
                goto FINISH;
            }

            // 索子以外を切っている
            GameParameters gameParam = Manager.GameParam;
            if (NORLATEC.Utility.GET_COL(gameParam.LatestDahaiInfo.Dahai.paiNum) == 1) // 索子の色コードチェック
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RYOUKA_SOUZU_IIKATACHI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 腕の見せ所
        /// </summary>
        private CommentFuncResult func_65(CommentFuncArgs param)
        {
            // Speaks only while at least 24 tiles remain in the wall. A null player or bakyou
            // fails the check.
            bool result = false;

            // 山の残りが24枚未満なら処理を行わない
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                goto FINISH;
            }
            if (player.bakyou == null)
            {
                goto FINISH;
            }

            // YamaRemain 24 passes and 23 fails.
            if (player.bakyou.YamaRemain < 24)
            {
                goto FINISH;
            }

            result = true;

        FINISH:
            if (!result)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            CVID cvid = CVID.NULL;

            // The rotation counter is reached only after the wall check has passed, so failed
            // calls do not advance it. Remainders 0, 1 and 2 pick the three voices in turn.
            switch (Manager.addNumOfVoicePlayedDahaiFunc65() % 3)
            {
                case 0:
                    cvid = CVID.C_RYOUKA_UDENO_MISEDOKORO;
                    break;

                case 1:
                    cvid = CVID.C_HOUSHIN_SADAMATTA;
                    break;

                case 2:
                    cvid = CVID.C_DOKO_HIKUKA;
                    break;

                default:
                    break;
            }

            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 手が伸びない
        /// </summary>
        private CommentFuncResult func_122(CommentFuncArgs param)
        {
            // Fires once per kyoku on an early run of tsumogiri. It requires nobody with two or
            // more calls, nobody in reach, exactly three tsumogiri and turn 6 or earlier.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_IJI_TEGA_NOMBINAI) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            // 反応が少なくなる条件のひとつ：2副露者がいる
            if (isExist2NakiPlayer())
            {
                goto FINISH;
            }

            // 反応が少なくなる条件のひとつ：リーチ者がいる
            if (Manager.GameParam.getNumOfReach() > 0)
            {
                goto FINISH;
            }

            // ツモ切りがちょうど3回のときだけ発声
            if (Manager.GameParam.MyTsumogiriCount != 3)
            {
                // An exact match: a tsumogiri count of 4 or more never produces this voice, though
                // func123 and func124 can still respond.
                goto FINISH;
            }

            // Turns 1 to 6 pass and turn 7 fails.
            if (Manager.GameParam.getMyJunme() > 6)
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_IJI_TEGA_NOMBINAI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 続けてツモ切りました
        /// </summary>
        private CommentFuncResult func123(CommentFuncArgs param)
        {
            // Needs two or more tsumogiri, no reach, at least two shanten after the discard and
            // nobody with two calls. The hand must be stuck far from tenpai, not close to it.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_IJI_TSUMOGIRI_TSUDUITA) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            // ツモ切り2回未満なら発声しない
            if (Manager.GameParam.MyTsumogiriCount < 2)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // 反応が少なくなる条件のひとつ：リーチ者がいる
            if (Manager.GameParam.getNumOfReach() > 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // 捨てた後のシャンテン数が2未満なら発声しない
            int shantenNum;
            // A false from getMyShantenNum_AfterDahai is reported as Failed_Other, which is kept
            // apart from an ordinary failed condition.
            if (!Manager.GameParam.getMyShantenNum_AfterDahai(out shantenNum))
            {
                return CommentFuncResult.Failed_Other;
            }
            // Shanten 2 or more passes. Shanten 1 or tenpai fails.
            if (shantenNum < 2)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // 反応が少なくなる条件のひとつ：2副露者がいる
            if (isExist2NakiPlayer())
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_IJI_TSUMOGIRI_TSUDUITA, 0.0f, param.m_flag);
        }

        /// <summary>
        /// まったくツモ切り続けましたね
        /// </summary>
        private CommentFuncResult func124(CommentFuncArgs param)
        {
            // Same checks as func123 with a threshold of four tsumogiri and its own voice, so both
            // voices can be heard in one kyoku.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_IJI_KUMOYUKI) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            // ツモ切り4回未満なら発声しない
            if (Manager.GameParam.MyTsumogiriCount < 4)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // 反応が少なくなる条件のひとつ：リーチ者がいる
            if (Manager.GameParam.getNumOfReach() > 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // 捨てた後のシャンテン数が2未満なら発声しない
            int shantenNum;
            if (!Manager.GameParam.getMyShantenNum_AfterDahai(out shantenNum))
            {
                return CommentFuncResult.Failed_Other;
            }
            if (shantenNum < 2)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // 反応が少なくなる条件のひとつ：2副露者がいる
            if (isExist2NakiPlayer())
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_IJI_KUMOYUKI, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 他家リーチ中にテンパイを取らなかった
        /// </summary>
        private CommentFuncResult func_99(CommentFuncArgs param)
        {
            // Tenpai was refused while at least one other player is in reach. func_101 and
            // func_102 cover the same refusal when no other player is in reach.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_IJI_TENPAI_TORIMASENDESHITA) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            GameParameters gameParam = Manager.GameParam;

            // getNumOfOplReach counts reaches by other players. Zero sends this function to
            // failure, while func_101 requires exactly that zero.
            if (gameParam.getNumOfOplReach() == 0)
            {
                goto FINISH;
            }

            if (!gameParam.isTenpaiTorazu())
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_IJI_TENPAI_TORIMASENDESHITA, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 他家リーチがない状態でテンパイを取らなかった
        /// </summary>
        private CommentFuncResult func_101(CommentFuncArgs param)
        {
            // Tenpai was refused with no other player in reach. The table gives this entry
            // Prio_BanWhenSuccess with HostShoutsJichaName.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_IJI_TENPAI_TORIMASEN) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            GameParameters gameParam = Manager.GameParam;

            if (gameParam.getNumOfOplReach() > 0)
            {
                goto FINISH;
            }

            if (!gameParam.isTenpaiTorazu())
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_IJI_TENPAI_TORIMASEN, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// ここでもテンパイを取らなかった
        /// </summary>
        private CommentFuncResult func_102(CommentFuncArgs param)
        {
            // The conditions are identical to func_101; only the voice and the table flags differ.
            // Each voice has its own per-kyoku count, so once func_101's voice has played, this
            // function can still qualify on a later refusal.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_IJI_KOKODEMO_TENPAI_TORIMASEN) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            bool result = false;

            GameParameters gameParam = Manager.GameParam;

            if (gameParam.getNumOfOplReach() > 0)
            {
                goto FINISH;
            }

            if (!gameParam.isTenpaiTorazu())
            {
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_IJI_KOKODEMO_TENPAI_TORIMASEN, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 安牌切り
        /// </summary>
        private CommentFuncResult func_66(CommentFuncArgs param)
        {
            // First stage of the safe-tile chain. func_66, func_67 and func_68 share the stage
            // counter from getNumOfVoicePlayedDahaiAnpaigiri and advance it from 0 to 1, 1 to 2
            // and 2 to 3, so the three voices play in order, one per qualifying discard.
            bool result = false;

            GameParameters gameParam = Manager.GameParam;

            // 自分がリーチしている場合は対象外
            if (gameParam.getSeatReachedJunme(0) != 0)
            {
                // A non-zero reach turn for seat 0 means seat 0 has declared reach, and then
                // safe-tile commentary is skipped.
                goto FINISH;
            }

            // 他家リーチ状態
            if (gameParam.getNumOfOplReach() == 0)
            {
                goto FINISH;
            }

            // ツモ切りはだめ
            if (gameParam.LatestDahaiInfo.IsTsumogiri)
            {
                goto FINISH;
            }

            // ３巡以上安牌切りを続けているからコメント開始
            if (gameParam.MyAnpaigiriCount / 3 == 0)
            {
                // Integer division leaves 0 for counts 0 to 2, so a run of fewer than three safe
                // discards stops here.
                goto FINISH;
            }

            // ３の倍数回目のとき
            if (gameParam.MyAnpaigiriCount % 3 != 0)
            {
                // Only multiples of three pass: counts 3, 6 and 9 continue, while 4 or 5 fail.
                // Combined with the stage counter, stage 0 is consumed at the first multiple
                // reached.
                goto FINISH;
            }

            // まだコメント発声させていない場合以外は抜ける
            if (Manager.getNumOfVoicePlayedDahaiAnpaigiri() != 0)
            {
                // Stage must be 0. A later stage belongs to func_67 or func_68.
                goto FINISH;
            }
            // The stage advances before the voice is requested, so it moves on whatever
            // RequestVoice_WithLoadCheck returns.
            Manager.addNumOfVoicePlayedDahaiAnpaigiri();

            result = true;

        FINISH://解放処理
            if (result)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_IJI_KAREINA_UCHIMAWASHI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 安牌切り２
        /// </summary>
        private CommentFuncResult func_67(CommentFuncArgs param)
        {
            // Second stage of the chain. The checks match func_66, except that the stage counter
            // must read exactly 1.
            bool result = false;

            GameParameters gameParam = Manager.GameParam;

            // 自分がリーチしている場合は対象外
            if (gameParam.getSeatReachedJunme(0) != 0)
            {
                goto FINISH;
            }

            // 他家リーチ状態
            if (gameParam.getNumOfOplReach() == 0)
            {
                goto FINISH;
            }

            // ツモ切りはだめ
            if (gameParam.LatestDahaiInfo.IsTsumogiri)
            {
                goto FINISH;
            }

            // ３順以上安牌切りを続けているからコメント開始
            if (gameParam.MyAnpaigiriCount / 3 == 0)
            {
                goto FINISH;
            }

            // ３の倍数回目のとき
            if (gameParam.MyAnpaigiriCount % 3 != 0)
            {
                goto FINISH;
            }

            // 1回目のコメントだけ発声済みの場合
            if (Manager.getNumOfVoicePlayedDahaiAnpaigiri() != 1)
            {
                // Example: MyAnpaigiriCount 6 with the stage at 1 reaches this line. With the
                // stage still at 0 only func_66 qualifies.
                goto FINISH;
            }
            Manager.addNumOfVoicePlayedDahaiAnpaigiri();

            result = true;

        FINISH://解放処理
            if (result)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_IJI_OCHITSUITE_IMASU, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 安牌切り３
        /// </summary>
        private CommentFuncResult func_68(CommentFuncArgs param)
        {
            // Third stage. Unlike the first two, it checks getNumOfReach instead of seat 0's own
            // reach turn and the other players' reach count, and it needs the stage counter at 2.
            bool result = false;

            GameParameters gameParam = Manager.GameParam;

            // リーチ中
            if (gameParam.getNumOfReach() == 0)
            {
                // Any reach, including seat 0's own, satisfies this condition.
                goto FINISH;
            }

            // ツモ切りはだめ
            if (gameParam.LatestDahaiInfo.IsTsumogiri)
            {
                goto FINISH;
            }

            // ３順以上安牌切りを続けているからコメント開始
            if (gameParam.MyAnpaigiriCount / 3 == 0)
            {
                goto FINISH;
            }

            // ３の倍数回目のとき
            if (gameParam.MyAnpaigiriCount % 3 != 0)
            {
                goto FINISH;
            }

            // 2回目のコメントまで発声済みの場合
            if (Manager.getNumOfVoicePlayedDahaiAnpaigiri() != 2)
            {
                goto FINISH;
            }
            Manager.addNumOfVoicePlayedDahaiAnpaigiri();

            result = true;

        FINISH://解放処理
            if (result)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_AKKA_KOKOHA_BUNAN, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 字牌を１枚残して、
        /// 誰の鳴きにも使われていない
        /// </summary>
        private CommentFuncResult func_115(CommentFuncArgs param)
        {
            // Handles a lone honour tile that was kept although discarding it would have lowered
            // the shanten or widened acceptance, per the KorituJihaiInfo query name. This variant
            // fires when no copy of the tile is exposed in any call. func_116 handles one exposed
            // copy and func_117 handles two or more.
            CVID cvid = CVID.NULL;

            NORLATEC.ShantenWork.KorituJihaiInfo korituInfo = Manager.GameParam.getMyKorituJihaiInfo();
            if (korituInfo == null)
            {
                goto FINISH;
            }

            // PN_NULL means there is no such honour tile this turn, and the function fails without
            // reading the hand.
            MJM.PaiNum pn = korituInfo.GetKorituJihaiRefusedShantenDownOrUkeireUp();
            if (pn == MJM.PaiNum.PN_NULL)
            {
                goto FINISH;
            }

            // まずは、１枚持っているのか
            if (!IsHaveOne(pn))
            {
                // When the reported tile is not held exactly once, the miss is counted and logged
                // with the wind, kyoku, honba, turn and tile before failing. Only this variant
                // records the mismatch; func_116 and func_117 just fail.
                Manager.Records.Count_ShonpaiNotInHand++;
                Manager.Records.ShonpaiNotInHandErrorSet(Manager.GameParam.getBaKaze(),
                    Manager.GameParam.getBaKyoku(),
                    Manager.GameParam.getBaHonba(),
                    Manager.GameParam.getMyJunme(),
                    pn);
                goto FINISH;
            }

            // その牌が、誰の鳴きにも使われていない
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            // AI_GetPaiCntFromSarashi gives the number of copies exposed in calls. This variant
            // needs zero.
            if (player.bakyou.AI_GetPaiCntFromSarashi(pn) != 0)
            {
                goto FINISH;
            }

            // The seven honour tiles each map to their own voice. A non-honour code leaves cvid
            // NULL and fails at FINISH.
            switch (pn)
            {
                case PaiNum.PN_TON:
                    cvid = CVID.C_IJI_TON_SYONPAI;
                    break;

                case PaiNum.PN_NAN:
                    cvid = CVID.C_IJI_NAN_SYONPAI;
                    break;

                case PaiNum.PN_SHA:
                    cvid = CVID.C_IJI_SHA_SYONPAI;
                    break;

                case PaiNum.PN_PEI:
                    cvid = CVID.C_IJI_PEI_SYONPAI;
                    break;

                case PaiNum.PN_HAKU:
                    cvid = CVID.C_IJI_HAKU_SYONPAI;
                    break;

                case PaiNum.PN_HATSU:
                    cvid = CVID.C_IJI_HATSU_SYONPAI;
                    break;

                case PaiNum.PN_CHUN:
                    cvid = CVID.C_IJI_CHUN_SYONPAI;
                    break;

                default:
                    break;
            }

        // The per-kyoku check comes after the choice because the voice depends on which honour
        // tile is involved. The same condition with a different tile can still speak.
        FINISH://解放処理
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 字牌を１枚残して、
        /// 鳴きで１枚晒されている
        /// </summary>
        private CommentFuncResult func_116(CommentFuncArgs param)
        {
            // Same flow as func_115, without the miss logging. Exactly one copy of the kept honour
            // must be exposed in calls, and the voices come from the SHIBORU set.
            CVID cvid = CVID.NULL;

            NORLATEC.ShantenWork.KorituJihaiInfo korituInfo = Manager.GameParam.getMyKorituJihaiInfo();
            if (korituInfo == null)
            {
                goto FINISH;
            }

            MJM.PaiNum pn = korituInfo.GetKorituJihaiRefusedShantenDownOrUkeireUp();
            if (pn == MJM.PaiNum.PN_NULL)
            {
                goto FINISH;
            }

            // まずは、１枚持っているのか
            if (!IsHaveOne(pn))
            {
                goto FINISH;
            }

            // その牌が、鳴きで１枚晒されている
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            // Exactly 1 exposed copy. Zero copies belongs to func_115 and two or more to func_117.
            if (player.bakyou.AI_GetPaiCntFromSarashi(pn) != 1)
            {
                goto FINISH;
            }

            switch (pn)
            {
                case PaiNum.PN_TON:
                    cvid = CVID.C_IJI_TON_SHIBORU;
                    break;

                case PaiNum.PN_NAN:
                    cvid = CVID.C_IJI_NAN_SHIBORU;
                    break;

                case PaiNum.PN_SHA:
                    cvid = CVID.C_IJI_SHA_SHIBORU;
                    break;

                case PaiNum.PN_PEI:
                    cvid = CVID.C_IJI_PEI_SHIBORU;
                    break;

                case PaiNum.PN_HAKU:
                    cvid = CVID.C_IJI_HAKU_SHIBORU;
                    break;

                case PaiNum.PN_HATSU:
                    cvid = CVID.C_IJI_HATSU_SHIBORU;
                    break;

                case PaiNum.PN_CHUN:
                    cvid = CVID.C_IJI_CHUN_SHIBORU;
                    break;

                default:
                    break;
            }

        FINISH://解放処理
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 字牌を１枚残して、
        /// 鳴きで２枚以上晒されている
        /// </summary>
        private CommentFuncResult func_117(CommentFuncArgs param)
        {
            // Same flow as func_116, for honours with two or more exposed copies. The voices come
            // from the ANPAI set.
            CVID cvid = CVID.NULL;

            NORLATEC.ShantenWork.KorituJihaiInfo korituInfo = Manager.GameParam.getMyKorituJihaiInfo();
            if (korituInfo == null)
            {
                goto FINISH;
            }

            MJM.PaiNum pn = korituInfo.GetKorituJihaiRefusedShantenDownOrUkeireUp();
            if (pn == MJM.PaiNum.PN_NULL)
            {
                goto FINISH;
            }

            // まずは、１枚持っているのか
            if (!IsHaveOne(pn))
            {
                goto FINISH;
            }

            // その牌が、鳴きで２枚以上晒されている
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            // Two or more copies qualify, so 2 and 3 are both handled here.
            if (player.bakyou.AI_GetPaiCntFromSarashi(pn) < 2)
            {
                goto FINISH;
            }

            switch (pn)
            {
                case PaiNum.PN_TON:
                    cvid = CVID.C_IJI_TON_ANPAI;
                    break;

                case PaiNum.PN_NAN:
                    cvid = CVID.C_IJI_NAN_ANPAI;
                    break;

                case PaiNum.PN_SHA:
                    cvid = CVID.C_IJI_SHA_ANPAI;
                    break;

                case PaiNum.PN_PEI:
                    cvid = CVID.C_IJI_PEI_ANPAI;
                    break;

                case PaiNum.PN_HAKU:
                    cvid = CVID.C_IJI_HAKU_ANPAI;
                    break;

                case PaiNum.PN_HATSU:
                    cvid = CVID.C_IJI_HATSU_ANPAI;
                    break;

                case PaiNum.PN_CHUN:
                    cvid = CVID.C_IJI_CHUN_ANPAI;
                    break;

                default:
                    break;
            }

        FINISH://解放処理
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 現時点で萬天国
        /// </summary>
        private CommentFuncResult func_197(CommentFuncArgs param)
        {
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 現時点で筒子天国
        /// </summary>
        private CommentFuncResult func_198(CommentFuncArgs param)
        {
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 現時点で索子天国
        /// </summary>
        private CommentFuncResult func_199(CommentFuncArgs param)
        {
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 萬子の受け入れがなくなった
        /// </summary>
        private CommentFuncResult func_105(CommentFuncArgs param)
        {
            // Wraps CheckManzuNobinai. func_141 delegates here as well, so the BAD_COMMENT entry
            // and this NO_CHANGE entry share the C_IJI_MANZU_NOBINAI per-kyoku count.
            CommentFuncResult result = CheckManzuNobinai(CVID.C_IJI_MANZU_NOBINAI);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_IJI_MANZU_NOBINAI, 0.0f, param.m_flag);
            }
            return result;
        }

        /// <summary>
        /// 筒子の受け入れがなくなった
        /// </summary>
        private CommentFuncResult func_106(CommentFuncArgs param)
        {
            // Pinzu version of func_105, also reached through func_142.
            CommentFuncResult result = CheckPinzuNobinai(CVID.C_IJI_PINZU_NOBINAI);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_IJI_PINZU_NOBINAI, 0.0f, param.m_flag);
            }
            return result;
        }

        /// <summary>
        /// 索子の受け入れがなくなった
        /// </summary>
        private CommentFuncResult func_107(CommentFuncArgs param)
        {
            // Souzu version of func_105, also reached through func_143.
            CommentFuncResult result = CheckSouzuNobinai(CVID.C_IJI_SOUZU_NOBINAI);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_IJI_SOUZU_NOBINAI, 0.0f, param.m_flag);
            }
            return result;
        }

        /// <summary>
        /// 萬子に賭ける
        /// </summary>
        private CommentFuncResult func_108(CommentFuncArgs param)
        {
            // Same condition as func_19 and func_59 with the IJI voice. It sits under
            // DAHAI_STATE_NO_CHANGE/DAHAI_UKEIRE, which TkcmUkeire triggers.
            CommentFuncResult result = CheckManzuKakeru(CVID.C_IJI_MANZU_KAKERU);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_IJI_MANZU_KAKERU, 0.0f, param.m_flag);
            }
            return result;
        }

        /// <summary>
        /// 筒子に賭ける
        /// </summary>
        private CommentFuncResult func_109(CommentFuncArgs param)
        {
            CommentFuncResult result = CheckPinzuKakeru(CVID.C_IJI_PINZU_KAKERU);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_IJI_PINZU_KAKERU, 0.0f, param.m_flag);
            }
            return result;
        }

        /// <summary>
        /// 索子に賭ける
        /// </summary>
        private CommentFuncResult func_110(CommentFuncArgs param)
        {
            CommentFuncResult result = CheckSouzuKakeru(CVID.C_IJI_SOUZU_KAKERU);
            if (result == CommentFuncResult.OK)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_IJI_SOUZU_KAKERU, 0.0f, param.m_flag);
            }
            return result;
        }

        /// <summary>
        /// 受け入れを減らしたとき
        /// </summary>
        private CommentFuncResult func_114(CommentFuncArgs param)
        {
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// シャンテン数が上がった時の共通チェック
        /// </summary>
        /// <param name="in_for_after_reach">
        /// True ： リーチ者がいる場合のBAD関数から呼び出されたもの
        /// False： 通常のBAD関数から呼び出されたもの
        /// </param>
        /// <returns></returns>
        private bool common_check_135_136(bool in_for_after_reach)
        {
            // リーチ者がいる場合の処理
            if (Manager.GameParam.getNumOfReach() > 0)
            {
                // とくに、なにもせず戻る
                if (!in_for_after_reach)
                {
                    // The argument has to match the reach state. A caller passing false is
                    // rejected while anyone is in reach, and a caller passing true is rejected
                    // while nobody is. func135 and func136 therefore never both pass on the same
                    // discard.
                    return false;
                }
            }
            else
            {
                // リーチ者がいない場合
                if (in_for_after_reach)
                {
                    return false;
                }
            }

            // 鳴いた後はダメ
            if (Manager.GameParam.IsAfterNaki)
            {
                // This reads GameParam.IsAfterNaki, while other judges in this class read
                // LatestDahaiInfo.IsAfterNaki.
                return false;
            }

            List<GameParameters.ShantenNumInfo> shantenInfo = Manager.GameParam.getJunmeShantenNumInfo();

            // 最低2つ以上のシャンテン情報を取っていなければ終了
            if (shantenInfo.Count < 2)
            {
                return false;
            }

            // The last two recorded entries are the current and previous shanten snapshots. At
            // least two are needed, so a first-turn discard always fails.
            GameParameters.ShantenNumInfo shantenInfoNow = shantenInfo[shantenInfo.Count - 1];
            GameParameters.ShantenNumInfo shantenInfoOld = shantenInfo[shantenInfo.Count - 2];

            // 前回も今回も面子手のシャンテン数で見ている
            if (shantenInfoNow.m_shanten == shantenInfoNow.m_mentsu_shanten &&
                shantenInfoOld.m_shanten == shantenInfoOld.m_mentsu_shanten
            )
            {
            }
            else
            {
                // Both snapshots must have their overall shanten equal to the regular-hand
                // shanten, so a rise measured through seven pairs or another form does not speak.
                return false;
            }

            return true;
        }

        /// <summary>
        /// シャンテン数が上がった（リーチ者なし）
        /// </summary>
        private CommentFuncResult func135(CommentFuncArgs param)
        {
            // No reach on the table, and the shanten rose. func136 requests the same
            // H_AKKA_IPPO_KOUTAI voice, so at most one of the two speaks per kyoku.
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_AKKA_IPPO_KOUTAI) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            if (!common_check_135_136(false))
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_AKKA_IPPO_KOUTAI, 0.0f, param.m_flag);
        }

        /// <summary>
        /// シャンテン数が上がった（リーチ者あり）、フラグを立てた後に発声
        /// </summary>
        private CommentFuncResult func136(CommentFuncArgs param)
        {
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_AKKA_IPPO_KOUTAI) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }

            // Reach is on the table. Once the shared check passes, BadDahaiIncreaseShanten is set
            // before the voice request, so the flag stays set even when the request does not
            // succeed.
            if (!common_check_135_136(true))
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // コメント発声フラグを立てる
            Manager.GameParam.BadDahaiIncreaseShanten = true;

            // CallCommentaryAfterMyDahai reads BadDahaiIncreaseShanten in its shanten-rose branch
            // to decide whether to go on to TkcmDahaiOtherPlayerReach. Nothing in this class
            // clears the flag.
            return Manager.RequestVoice_WithLoadCheck(CVID.H_AKKA_IPPO_KOUTAI, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 現時点で萬天国なのに！
        /// </summary>
        private CommentFuncResult func_141(CommentFuncArgs param)
        {
            // Delegates to func_105, so the result and the per-kyoku count are the same as for the
            // NO_CHANGE entry.
            return func_105(param);
        }

        /// <summary>
        /// 現時点で筒子天国なのに！
        /// </summary>
        private CommentFuncResult func_142(CommentFuncArgs param)
        {
            return func_106(param);
        }

        /// <summary>
        /// 現時点で索子天国なのに！
        /// </summary>
        private CommentFuncResult func_143(CommentFuncArgs param)
        {
            return func_107(param);
        }

        /// <summary>
        /// 複数の追いかけリーチのうちどれか
        /// </summary>
        private CommentFuncResult func_149(CommentFuncArgs param)
        {
            // With two or more other players in reach, comments on a discard that is safe against
            // all of them or against exactly one. The kanzen path covers the all-safe case and the
            // else branch names the single seat.
            CVID cvid = CVID.NULL;

            GameParameters gameParam = Manager.GameParam;

            // 自分がリーチしている場合は対象外
            if (gameParam.getSeatReachedJunme(0) != 0)
            {
                goto FINISH;
            }

            // 追っかけリーチ状態でない
            if (gameParam.getNumOfOplReach() < 2)
            {
                // Fewer than two other players in reach fails. The single-reach cases belong to
                // func_154, func_164 and func_165.
                goto FINISH;
            }

            // 切った牌
            PaiNum pn = gameParam.LatestDahaiInfo.Dahai.paiNum;

            // 全員安牌か、一部の確定安牌か調べる
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                goto FINISH;
            }
            // kanzen holds when bakyou flags the tile as safe against everyone, or when the
            // safe-seat list is as long as the number of reachers and this tile has not yet been
            // counted under the any-one counter. Example: two reachers with a list of two gives
            // kanzen.
            bool kanzen = false;
            if (player.bakyou.sute_is_kanzen_anpai)
            {
                kanzen = true;
            }
            else
            {
                if (player.bakyou.sute_anpai_list.Count == 0)
                {
                    goto FINISH;
                }
                // An empty list ends the function before this point. A list shorter than the
                // number of reachers goes to the single-seat branch.
                if (player.bakyou.sute_anpai_list.Count == gameParam.getNumOfOplReach())
                {
                    if (Manager.getNumOfVoicePlayedDahaiAnyOneReachAnpai(pn) == 0)
                    {
                        kanzen = true;
                    }
                }
            }
            // Both branches ask OplReachVoicePlayedCheck whether this mode and tile may still
            // speak, and a false return ends the function.
            if (kanzen)
            {
                // 他家全員安牌！

                // コメントを発声済みかどうかをチェックする
                if (!gameParam.OplReachVoicePlayedCheck(GameParameters.OplReachVoicePlayedMode.ALL_ANPAI, pn))
                {
                    goto FINISH;
                }
                Manager.addNumOfVoicePlayedDahaiAnyOneReachAnpai(pn);

                cvid = CVID.C_OPPREACH_KYOUTSUU_ANPAI;
            }
            else
            {
                // 誰か安牌を確認する
                if (player.bakyou.sute_anpai_list.Count != 1)
                {
                    // Exactly one seat must be covered. With a list of two that fails the kanzen
                    // test, nothing is said.
                    goto FINISH;
                }
                if (Manager.getNumOfVoicePlayedDahaiSomeOneReachAnpai(pn) != 0)
                {
                    goto FINISH;
                }
                // コメントを発声済みかどうかをチェックする
                if (!gameParam.OplReachVoicePlayedCheck(GameParameters.OplReachVoicePlayedMode.ONE_PLAYER_ANPAI, pn))
                {
                    goto FINISH;
                }
                // The list entry is cast to SeatType, and only SHIMOCHA, TOIMEN and KAMICHA have
                // voices. Any other value leaves cvid NULL.
                switch ((NORLATEC.MahjongDefine.SeatType)player.bakyou.sute_anpai_list[0])
                {
                    case NORLATEC.MahjongDefine.SeatType.SHIMOCHA:
                        cvid = CVID.C_OPPREACH_SHIMOCHA_TOORU;
                        break;

                    case NORLATEC.MahjongDefine.SeatType.TOIMEN:
                        cvid = CVID.C_OPPREACH_TOIMEN_TOORU;
                        break;

                    case NORLATEC.MahjongDefine.SeatType.KAMICHA:
                        cvid = CVID.C_OPPREACH_KAMICHA_TOORU;
                        break;

                    default:
                        break;
                }
                // The tile is counted even when the seat type matched no case, so this tile is not
                // tried again under the single-seat branch.
                Manager.addNumOfVoicePlayedDahaiSomeOneReachAnpai(pn);
            }

        FINISH://解放処理
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 上家と同じ牌を合わせ打ち
        /// </summary>
        private CommentFuncResult func_151(CommentFuncArgs param)
        {
            // Comments when seat 0 cuts by hand the same tile that the previous discarder, seat 3,
            // has just cut. A tsumogiri, a karagiri and a discard right after a call are excluded.
            bool result = false;

            GameParameters gameParam = Manager.GameParam;

            // 自分がリーチしている場合は対象外
            if (gameParam.getSeatReachedJunme(0) != 0)
            {
                goto FINISH;
            }

            // ツモ切りならダメ
            if (gameParam.LatestDahaiInfo.IsTsumogiri)
            {
                goto FINISH;
            }

            // 空切りならダメ
            if (gameParam.LatestDahaiInfo.IsKaragiri)
            {
                goto FINISH;
            }

            // 鳴き後の捨て牌ならダメ
            if (gameParam.LatestDahaiInfo.IsAfterNaki)
            {
                goto FINISH;
            }

            // 直前の打牌が上家で、同じ牌でなければだめ
            if (gameParam.LatestDahaiInfoOld.Seat != 3)
            {
                // LatestDahaiInfoOld describes the discard before seat 0's. Seat 3 is the one the
                // inline comment calls kamicha, and a different tile or seat fails.
                goto FINISH;
            }
            if (gameParam.LatestDahaiInfoOld.Dahai.paiNum != gameParam.LatestDahaiInfo.Dahai.paiNum)
            {
                goto FINISH;
            }

            // コメントを発声済みかどうかをチェックする
            if (!gameParam.OplReachVoicePlayedCheck(GameParameters.OplReachVoicePlayedMode.AWASEUCHI, gameParam.LatestDahaiInfo.Dahai.paiNum))
            {
                // The AWASEUCHI mode keeps its own record through OplReachVoicePlayedCheck, so a
                // repeat of the same tile can be refused here.
                goto FINISH;
            }

            result = true;

        FINISH://解放処理
            if (result == true)
            {
                 return Manager.RequestVoice_WithLoadCheck(CVID.H_OPPREACH_AWASEUCHI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 先ほど通した牌
        /// </summary>
        private CommentFuncResult func_153(CommentFuncArgs param)
        {
            // Comments on a tile that seat 0 had already passed safely past a reacher.
            // IsToshiOplReachCount must report a count from 2 to 10, and IsToshiOplReach names the
            // seat.
            CVID cvid = CVID.NULL;

            GameParameters gameParam = Manager.GameParam;
            PlayerBase user = gameParam.getRefPlayerBySeat(0);
            if (user == null)
            {
                // エラー
                goto FINISH;
            }

            // 自分がリーチしている場合は対象外
            if (gameParam.getSeatReachedJunme(0) != 0)
            {
                goto FINISH;
            }

            // 切った牌
            PaiNum pn = gameParam.LatestDahaiInfo.Dahai.paiNum;

            // 通した回数
            int tossi_cnt = user.bakyou.IsToshiOplReachCount(pn);
            // Counts of 0 and 1 fail, as do counts above 10. A count of 2 is the smallest that
            // speaks.
            if (tossi_cnt <= 1)
            {
                goto FINISH;
            }
            if (tossi_cnt > 10)
            {
                goto FINISH;
            }

            // 終了していないか確認する
            if (Manager.getNumOfVoicePlayedDahaiReachAnpai(pn) > 0)
            {
                // すでに、「誰かの安牌」系統が終了
                goto FINISH;
            }
            // This tile is marked in the reach-anpai counter before the GENBUTU played check, so
            // the marking holds even if that check then fails. func_154 marks the same counter, so
            // a tile announced there also blocks this function.
            Manager.addNumOfVoicePlayedDahaiReachAnpai(pn);
            Manager.addNumOfVoicePlayedDahaiReachAnpai(pn);

            // コメントを発声済みかどうかをチェックする
            if (!gameParam.OplReachVoicePlayedCheck(GameParameters.OplReachVoicePlayedMode.GENBUTU, pn))
            {
                // コメントはすでに終了済み
                goto FINISH;
            }

            // An unmapped seat type leaves cvid NULL and fails, but the counter marks above have
            // already been made.
            switch (user.bakyou.IsToshiOplReach(pn))
            {
                case NORLATEC.MahjongDefine.SeatType.SHIMOCHA:
                    cvid = CVID.C_OPPREACH_SHIMOCHA_SAKIHODO_TOOSHITA;
                    break;

                case NORLATEC.MahjongDefine.SeatType.TOIMEN:
                    cvid = CVID.C_OPPREACH_TOIMEN_SAKIHODO_TOOSHITA;
                    break;

                case NORLATEC.MahjongDefine.SeatType.KAMICHA:
                    cvid = CVID.C_OPPREACH_KAMICHA_SAKIHODO_TOOSHITA;
                    break;

                default:
                    break;
            }

        FINISH://解放処理
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 誰かの現物！
        /// </summary>
        private CommentFuncResult func_154(CommentFuncArgs param)
        {
            // With exactly one other player in reach, comments that the discard is a tile already
            // in that reacher's discards (genbutsu). After one seat-specific genbutsu voice has
            // played this kyoku, the generic "this one too" voice is used instead.
            CVID cvid = CVID.NULL;

            GameParameters gameParam = Manager.GameParam;

            // 自分がリーチしている場合は対象外
            if (gameParam.getSeatReachedJunme(0) != 0)
            {
                goto FINISH;
            }

            // リーチプレイヤーが１人である
            if (gameParam.getNumOfOplReach() != 1)
            {
                goto FINISH;
            }

            // 切った牌
            PaiNum pn = gameParam.LatestDahaiInfo.Dahai.paiNum;

            // 現物である
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                goto FINISH;
            }
            // The genbutsu seat list must hold exactly one entry, which names the seat for the
            // voice choice below.
            if (player.bakyou.sute_kawa_genbutu_list.Count != 1)
            {
                goto FINISH;
            }

            // コメントを発声済みかどうかをチェックする
            if (!gameParam.OplReachVoicePlayedCheck(GameParameters.OplReachVoicePlayedMode.GENBUTU, pn))
            {
                // コメントはすでに終了済み
                goto FINISH;
            }

            // 誰かが発声したかどうか調べる
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_OPPREACH_SHIMOCHA_GENBUTSU) > 0 ||
                Manager.getNumOfVoicePlayedInKyoku(CVID.C_OPPREACH_TOIMEN_GENBUTSU) > 0 ||
                Manager.getNumOfVoicePlayedInKyoku(CVID.C_OPPREACH_KAMICHA_GENBUTSU) > 0
            )
            {
                // これも現物？
                cvid = CVID.C_OPPREACH_KOREMO_GENBUTSU;
            }
            else
            {
                // Only the seat-specific path marks the reach-anpai counter. That marking makes
                // func_153 refuse this tile later, while the generic KOREMO path leaves the
                // counter untouched.
                switch ((NORLATEC.MahjongDefine.SeatType)player.bakyou.sute_kawa_genbutu_list[0])
                {
                    case NORLATEC.MahjongDefine.SeatType.SHIMOCHA:
                        cvid = CVID.C_OPPREACH_SHIMOCHA_GENBUTSU;
                        break;

                    case NORLATEC.MahjongDefine.SeatType.TOIMEN:
                        cvid = CVID.C_OPPREACH_TOIMEN_GENBUTSU;
                        break;

                    case NORLATEC.MahjongDefine.SeatType.KAMICHA:
                        cvid = CVID.C_OPPREACH_KAMICHA_GENBUTSU;
                        break;

                    default:
                        break;
                }
                // 「誰かの安牌」がもう言えない位置をマーク
                Manager.addNumOfVoicePlayedDahaiReachAnpai(pn);
            }

        FINISH://解放処理
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// スジ
        /// </summary>
        private CommentFuncResult func_164(CommentFuncArgs param)
        {
            // With exactly one other player in reach, announces a suji discard against the seat in
            // sute_suji_list. A per-tile suji counter and the SUJI played check each stop repeats.
            CVID cvid = CVID.NULL;

            GameParameters gameParam = Manager.GameParam;

            // 自分がリーチしている場合は対象外
            if (gameParam.getSeatReachedJunme(0) != 0)
            {
                goto FINISH;
            }

            // リーチプレイヤーが１人である
            if (gameParam.getNumOfOplReach() != 1)
            {
                goto FINISH;
            }

            // 切った牌
            PaiNum pn = gameParam.LatestDahaiInfo.Dahai.paiNum;

            // 終了していないか確認する
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                goto FINISH;
            }
            // A non-zero counter for this tile means its suji voice has already been dealt with,
            // and it fails before the list is inspected.
            if (Manager.getNumOfVoicePlayedDahaiReachSuji(pn) != 0)
            {
                // すでに、「スジ」系統が終了
                goto FINISH;
            }

            // スジである
            if (player.bakyou.sute_suji_list.Count != 1)
            {
                goto FINISH;
            }

            // コメントを発声済みかどうかをチェックする
            if (!gameParam.OplReachVoicePlayedCheck(GameParameters.OplReachVoicePlayedMode.SUJI, pn))
            {
                // コメントはすでに終了済み
                goto FINISH;
            }

            switch ((NORLATEC.MahjongDefine.SeatType)player.bakyou.sute_suji_list[0])
            {
                case NORLATEC.MahjongDefine.SeatType.SHIMOCHA:
                    cvid = CVID.C_OPPREACH_SHIMOCHA_SUJI;
                    break;

                case NORLATEC.MahjongDefine.SeatType.TOIMEN:
                    cvid = CVID.C_OPPREACH_TOIMEN_SUJI;
                    break;

                case NORLATEC.MahjongDefine.SeatType.KAMICHA:
                    cvid = CVID.C_OPPREACH_KAMICHA_SUJI;
                    break;

                default:
                    break;
            }
            // The counter is raised even when the seat type matched no voice, which ends suji
            // commentary for this tile either way.
            Manager.addNumOfVoicePlayedDahaiReachSuji(pn);

        FINISH://解放処理
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// ワンチャンス
        /// </summary>
        private CommentFuncResult func_165(CommentFuncArgs param)
        {
            // The one-chance counterpart of func_164. It uses one voice for every seat, needs
            // exactly one entry in sute_1chance_list and uses its own per-tile counter.
            CVID cvid = CVID.NULL;

            GameParameters gameParam = Manager.GameParam;

            // 自分がリーチしている場合は対象外
            if (gameParam.getSeatReachedJunme(0) != 0)
            {
                goto FINISH;
            }

            // リーチプレイヤーが１人である
            if (gameParam.getNumOfOplReach() != 1)
            {
                goto FINISH;
            }

            // 切った牌
            PaiNum pn = gameParam.LatestDahaiInfo.Dahai.paiNum;

            // 終了していないか確認する
            PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0);
            if (player == null)
            {
                // エラー
                goto FINISH;
            }
            if (Manager.getNumOfVoicePlayedDahaiReach1Chance(pn) != 0)
            {
                // すでに、「ワンチャンス」系統が終了
                goto FINISH;
            }

            // ワンチャンスである
            if (player.bakyou.sute_1chance_list.Count != 1)
            {
                goto FINISH;
            }
            // コメントを発声済みかどうかをチェックする
            if (!gameParam.OplReachVoicePlayedCheck(GameParameters.OplReachVoicePlayedMode.ONE_CHANCE, pn))
            {
                // コメントはすでに終了済み
                goto FINISH;
            }
            // The per-tile counter is raised only after all checks have passed, so a rejected
            // attempt does not use up this tile.
            cvid = CVID.C_OPPREACH_ONE_CHANCE;
            Manager.addNumOfVoicePlayedDahaiReach1Chance(pn);

        FINISH://解放処理
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }

        /// <summary>
        /// 危険な牌だぞーの一言
        /// </summary>
        private CommentFuncResult func_168(CommentFuncArgs param)
        {
            // Three escalating lines are tried in array order, and the first one not yet played
            // this kyoku is used. After all three have played, cvid stays NULL and the function
            // fails, which caps this comment at three per kyoku.
            CVID[] cvid_t = new CVID[] {
                CVID.H_OPPREACH_TSUPPATTEITTA,
                CVID.H_OPPREACH_ORIRUKIHA_NAIYOUDA,
                CVID.H_OPPREACH_SAA_SYOUBU,
            };
            CVID cvid = CVID.NULL;

            GameParameters gameParam = Manager.GameParam;

            // 自分がリーチしている場合は対象外
            if (gameParam.getSeatReachedJunme(0) != 0)
            {
                goto FINISH;
            }

            // リーチが起きている場合
            if (gameParam.getNumOfOplReach() == 0)
            {
                goto FINISH;
            }

            // Example: if TSUPPATTEITTA has played once, the loop skips it and picks
            // ORIRUKIHA_NAIYOUDA.
            for (int i = 0; i < cvid_t.Length; i++)
            {
                if (Manager.getNumOfVoicePlayedInKyoku(cvid_t[i]) == 0)
                {
                    cvid = cvid_t[i];
                    break;
                }
            }

        FINISH://解放処理
            if (cvid == CVID.NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0.0f, param.m_flag);
        }
        #endregion 音声関数群


        #region IJudgeBase メンバ

        /// <summary>
        /// Exposes the same array the constructor built, so CallSubFlowCommentary callers outside
        /// this class see exactly what this class uses.
        /// </summary>
        public CommentTalkList[] TalkList
        {
            get { return m_talk_list; }
        }

        /// <summary>
        /// 自分の捨て牌後の解説
        /// </summary>
        public void CallCommentaryAfterMyDahai()
        {
            // Entry point after seat 0 discards. A null GameParam returns at once, before the
            // FINISH label and its StartVoice call.
            GameParameters gameParam = Manager.GameParam;
            if (gameParam == null)
            {
                // エラー
                return;
            }

            // A shanten of 0 after the discard means tenpai. The tenpai branch uses only the
            // LIVELY group and the reach fallback.
            if (gameParam.isCorrectShanten_AfterDahai(0))
            {
                // テンパイしている
                int junme = gameParam.getMyJunme();
                int shanten_junme = gameParam.MyLastJunmeShanten;
                // Needs a recorded MyLastJunmeShanten of 0 or more and at least three turns since
                // then. Example: junme 10 and shanten_junme 6 give 4, so func7 can fire. Junme 8
                // with shanten_junme 6 gives 2 and stays silent.
                if (IsPlay_C01_1() && shanten_junme >= 0 && (junme - shanten_junme) >= 3)
                {
                    SubFlowResult result = Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_TENPAI, TalkCategorySub.DAHAI_LIVELY, true);

                    if (IsPlay_C01_2() && result != SubFlowResult.PLAYED_SUCCESS)
                    {
                        // Runs only when the LIVELY sub-flow did not end with PLAYED_SUCCESS.
                        TkcmDahaiOtherPlayerReach();
                    }

                    // Both tenpai exits return instead of jumping to FINISH, so Manager.StartVoice
                    // is not reached on this path.
                    return;
                }

                return;
            }

            // A negative value means the shanten fell, a positive value means it rose, and zero
            // means it did not change; each has its own branch below.
            int shiantenMove = gameParam.getMyLatestDahaiShantenMove();
            if (shiantenMove < 0)
            {
                // 1シャンテンになった
                if (IsPlay_C02_1() && gameParam.isCorrectShanten_AfterDahai(1) && (
                    Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_GOOD, TalkCategorySub.DAHAI_1SHANTEN, true) == SubFlowResult.PLAYED_SUCCESS)
                )
                {
                    // Because of the && the 1SHANTEN group is tried only when the hand is one
                    // shanten after the discard. At two shanten or more the next else-if is
                    // checked directly.
                    goto FINISH;
                }
                // 他家のリーチを受けている場合
                else if (IsPlay_C02_2() && gameParam.getNumOfOplReach() > 0)
                {
                    // While other players are in reach, a discard that lowered the shanten and
                    // failed to produce a one-shanten comment gets only the danger-tile group, and
                    // only when IsTuppa holds. The DAHAI_STATE_GOOD group below is then skipped
                    // even if nothing spoke.
                    if (IsTuppa())
                    {
                        Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_OPL_REACH, TalkCategorySub.DAHAI_DANGER_HAI, true);
                    }
                }
                else if (IsPlay_C02_3() && (
                    Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_GOOD, TalkCategorySub.DAHAI_STATE_GOOD, true) == SubFlowResult.PLAYED_SUCCESS)
                )
                {
                    // Reached only when nobody else is in reach and the one-shanten comment did
                    // not speak. Either way control then arrives at FINISH.
                    goto FINISH;
                }
            }
            else if (shiantenMove > 0)
            {
                // シャンテン数が悪くなったとき
                if (IsPlay_C04_1() && (
                    Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_BAD, TalkCategorySub.DAHAI_STATE_BAD, true) == SubFlowResult.PLAYED_SUCCESS)
                )
                {
                    // When the BAD group speaks, reach commentary is skipped.
                    goto FINISH;
                }

                if (IsPlay_C04_2())
                {
                    // The flag can be set by func136 during the BAD sub-flow just above, or left
                    // over from an earlier discard, because nothing here clears it.
                    if (gameParam.BadDahaiIncreaseShanten)
                    {
                        if (TkcmDahaiOtherPlayerReach())
                        {
                            // ここはフォールスルー
                        }
                    }
                }
            }
            else
            {
                // Shanten unchanged. The steps below run in a fixed order, and the first one that
                // speaks jumps to FINISH, so a successful safe-tile comment suppresses everything
                // after it.
                if (IsPlay_C03_1())
                {
					// 安牌切り
					if (TkcmAnpaiGiri())
                    {
						goto FINISH;
                    }
                }

                // At one shanten, a repeated tenpai refusal after the reach-version refusal voice
                // has played goes to reach commentary. Any other one-shanten discard goes to the
                // tenpai-refusal group.
                if (Manager.GameParam.isCorrectShanten_AfterDahai(1))
                {
                    // テンパイを取らずに１シャンテンのまま
                    if (gameParam.isTenpaiTorazu() &&
                        (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_IJI_TENPAI_TORIMASENDESHITA) > 0)
                    )
                    {
                        if (IsPlay_C03_3())
                        {
                            // The outer condition means H_SFX_IJI_TENPAI_TORIMASENDESHITA has
                            // already played this kyoku, so the refusal group would only repeat
                            // itself. Commentary on the discard against the reacher is tried
                            // instead.
                            if (TkcmDahaiOtherPlayerReach())
                            {
                                goto FINISH;
                            }
                        }
                    }
                    else if (IsPlay_C03_2())
                    {
						// 1シャンテンでのテンパイ取らず
                        if (TkcmDahai1Shanten())
                        {
                            // TkcmDahai1Shanten checks one shanten again itself before running the
                            // TENPAI_TORAZU group.
                            goto FINISH;
                        }
                    }
                }

                // TkcmUkeire runs the UKEIRE group only when ChkUkeire finds a notable acceptance
                // pattern.
                if (IsPlay_C03_4())
                {
					// 受け入れの変化
					if (TkcmUkeire())
					{
						goto FINISH;
					}
				}

                // The lone-honour group, func_115 to func_117, is tried next.
                if (IsPlay_C03_5() && (
                    Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_NO_CHANGE, TalkCategorySub.DAHAI_JIHAI_NOKOSHI, true) == SubFlowResult.PLAYED_SUCCESS)
                )
                {
                    goto FINISH;
                }

                // The stagnation group holds func_83, func_122, func123 and func124.
                if (IsPlay_C03_6() && (
                    Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_NO_CHANGE, TalkCategorySub.DAHAI_STAGNATION, true) == SubFlowResult.PLAYED_SUCCESS)
                )
                {
                    goto FINISH;
                }

                // Last resort for an unchanged shanten. Its result is ignored because FINISH
                // follows anyway.
                if (IsPlay_C03_7())
                {
					// 他家リーチ中の打牌
					if (TkcmDahaiOtherPlayerReach())
                    {
                        // ここはフォールスルー
                    }
                }
            }

        // Every path that reaches this label, including those where nothing qualified, ends with
        // Manager.StartVoice.
        FINISH: //　解放処理
            Manager.StartVoice();
        }

        /// <summary>
        /// 他家リーチ中に、安牌でも準安牌でもない牌を切ったかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsTuppa()
        {
            // True only when another player is in reach, the discard is in neither the safe nor
            // the semi-safe seat list, and bakyou reports have_anpai_for_opl_reach. A null player
            // gives false.
            bool result = false;

            GameParameters gameParam = Manager.GameParam;
            if (gameParam.getNumOfOplReach() == 0)
            {
                goto FINISH;
            }

            PlayerBase user = Manager.GameParam.getRefPlayerBySeat(0);
            if (user == null)
            {
                goto FINISH;
            }
            // A non-empty safe or semi-safe list means the tile was covered against some reacher,
            // which rules out the danger comment.
            if (user.bakyou.sute_anpai_list.Count > 0)
            {
                goto FINISH;
            }
            if (user.bakyou.sute_semi_anpai_list.Count > 0)
            {
                goto FINISH;
            }
            // With this bakyou flag false, an uncovered discard still returns false.
            if (!user.bakyou.have_anpai_for_opl_reach)
            {
                goto FINISH;
            }
            result = true;

        FINISH:
            return result;
        }

        /// <summary>
        /// 受け入れについてコメントする条件かどうか判定する.
        /// </summary>
        /// <returns>
        /// true : 字牌＋数牌１色の手牌、受け入れのある数牌が１色、または受け入れが3枚以上に増えた色がある.
        /// false: それ以外.
        /// </returns>
        public bool ChkUkeire()
        {
            // Three independent tests can each set result to true, and none resets it, so any one
            // of them is enough. A null player or tehai returns false.
            bool result = false;

            GameParameters gameParam = Manager.GameParam;
            PlayerBase user = gameParam.getRefPlayerBySeat(0);
            if (user == null)
            {
                goto FINISH; // エラー処理
            }

            if (user.tehai == null)
            {
                goto FINISH;
            }
            // numColJihai is set to 1 rather than counted, so the test below reads it as a
            // yes-or-no.
            int numColJihai = 0; 
            int numColOther = 0; 

            // 手牌に残っているのが字牌＋数牌１色であるかどうかを確認する．
            for (MJM.PaiCol col = MJM.PaiCol.PC_MANZU; col < MJM.PaiCol.PC_MAX; col++)
            {
                // Only the closed part of the hand is counted, so called melds do not add suits
                // here.
                int numMenzenHand = user.tehai.GetPaiColNumInMenzenTehai(col);
                if (numMenzenHand == 0)    // その色の牌が一枚も無い
                {
                    continue;
                }

                if (col == MJM.PaiCol.PC_JIHAI)
                {
                    numColJihai = 1;
                }
                else
                {
                    // 数字牌
                    ++numColOther;
                }
            }
            
            // 鳴きが2つ以下で、字牌＋数牌１色
            if (user.tehai.nb_naki <= 2 && numColJihai == 1 && numColOther == 1)
            {
                // Example: a closed hand of honours plus souzu only, with one call, sets result. A
                // third suit or a third call does not.
                result = true;
            }

            // 受け入れ確認
            NORLATEC.ShantenWork.UkeireInfo uki_old = gameParam.getMyUkeireInfoOld();    // 受け入れ : 以前
            NORLATEC.ShantenWork.UkeireInfo uki_now = gameParam.getMyUkeireInfo();       // 受け入れ : 現在
            // A null acceptance snapshot jumps to FINISH and returns whatever the
            // honour-and-one-suit test already set.
            if (uki_old == null)
            {
                goto FINISH; // エラー処理
            }
            if (uki_now == null)
            {
                goto FINISH; // エラー処理
            }

            // 受け入れのある数牌の色の数
            int numOpenNo0 = 0;
            // Counts the number suits, honours excluded, that still have acceptance after the
            // discard.
            for (MJM.PaiCol col = MJM.PaiCol.PC_MANZU; col < MJM.PaiCol.PC_MAX; col++)
            {
                if (col == MJM.PaiCol.PC_JIHAI)
                {
                    continue;
                }

                if (uki_now.IsNoUkeire(col))
                {
                    continue;
                }

                ++numOpenNo0;
            }

            // 受け入れのある数牌は1色のみか.
            if (numOpenNo0 == 1)
            {
                // Exactly one suit with acceptance qualifies. Zero or two suits do not.
                result = true;
            }

            // 受け入れが3枚未満から3枚以上に増えた色があるか
            for (MJM.PaiCol col = MJM.PaiCol.PC_MANZU; col < MJM.PaiCol.PC_MAX; col++)
            {
                if (col == MJM.PaiCol.PC_JIHAI)
                {
					continue;
                }

                // Example: souzu acceptance of 2 before and 4 after sets result. 3 before and 5
                // after does not, because the old value must be below 3.
                int numWaitNow = uki_now.GetUkeireNum(col);
                int numWaitOld = uki_old.GetUkeireNum(col);

                if (numWaitOld < 3 && numWaitNow >= 3)
                {
                    result = true;
                }
            }

        FINISH: //　解放処理
            return result;
        }

        /// <summary>
        /// 受け入れの変化についてのコメント
        /// </summary>
        /// <returns>
        /// True : コメントを発声した場合
        /// False: コメントを発声しなかった場合
        /// </returns>
        public bool TkcmUkeire()
        {
            // Returns true only when ChkUkeire passes and the UKEIRE sub-flow reports
            // PLAYED_SUCCESS.
            bool result = false;

            // 受け入れ条件チェック
            if (!ChkUkeire())
            {
                goto FINISH;
            }

            if (Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_NO_CHANGE, TalkCategorySub.DAHAI_UKEIRE, true) == SubFlowResult.PLAYED_SUCCESS)
            {
                result = true;
            }

        FINISH: //　解放処理
            return result;
		}

		/// <summary>
		/// 安牌切り
		/// </summary>
		/// <returns>
		/// True : コメントを発声した場合
		/// False: コメントを発声しなかった場合
		/// </returns>
		public bool TkcmAnpaiGiri()
		{
			// Applies the same count rules as func_66 and its companions. The run of safe discards
			// must be a positive multiple of three, the discard must not be a tsumogiri or
			// karagiri, and seat 0 must not be in reach. The SUTE_ANPAI_NO_CHANGE group then picks
			// which stage speaks.
			bool result = false;

			GameParameters gameParam = Manager.GameParam;

			// ツモ切りかどうか
			if (gameParam.LatestDahaiInfo.IsTsumogiri)
			{
                goto FINISH;
			}

			// 空切りかどうか
			if (gameParam.LatestDahaiInfo.IsKaragiri)
			{
				goto FINISH;
			}

			// 自分がリーチしている場合は対象外
			if (gameParam.getSeatReachedJunme(0) != 0)
			{
				goto FINISH;
			}

			// ３巡以上安牌切りを続けているかどうか
			if (gameParam.MyAnpaigiriCount / 3 == 0)
			{
				// Counts below 3 give 0 here and stop. The modulo test below then accepts only 3,
				// 6, 9 and so on.
				goto FINISH;
			}

			// ３の倍数回目のとき
			if (gameParam.MyAnpaigiriCount % 3 != 0)
			{
				goto FINISH;
            }

            // result is set early and cleared again if the sub-flow does not report
            // PLAYED_SUCCESS, so the return value means "a voice played".
            result = true;

            // 安牌切りのコメント
            if (Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_NO_CHANGE, TalkCategorySub.DAHAI_SUTE_ANPAI_NO_CHANGE, true) != SubFlowResult.PLAYED_SUCCESS)
            {
                result = false;
            }

        FINISH: //　解放処理
			return result;

		}

		/// <summary>
		/// １シャンテンでのテンパイ取らず
		/// </summary>
		/// <returns>
		/// True : コメントを発声した場合
		/// False: コメントを発声しなかった場合
		/// </returns>
		public bool TkcmDahai1Shanten()
		{
			// The one-shanten check repeats the caller's. The return value is true only if the
			// TENPAI_TORAZU group reports PLAYED_SUCCESS.
			bool result = false;

			GameParameters gameParam = Manager.GameParam;

			// １シャンテンかどうか
			if (!gameParam.isCorrectShanten_AfterDahai(1))
            {
                goto FINISH;
            }

            result = true;

            // テンパイ取らずのコメント
            if (Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_NO_CHANGE, TalkCategorySub.DAHAI_TENPAI_TORAZU, true) != SubFlowResult.PLAYED_SUCCESS)
            {
                result = false;
            }

        FINISH: //　解放処理
			return result;
		}

		/// <summary>
		/// 他家リーチ中の打牌
		/// </summary>
		/// <returns>
		/// True : コメントを発声した場合
		/// False: コメントを発声しなかった場合
		/// </returns>
		public bool TkcmDahaiOtherPlayerReach()
        {
            // Chooses the reach commentary group from how the discard relates to other players'
            // reaches: safe, semi-safe, or neither while IsTuppa holds. Nothing happens when no
            // other player is in reach or seat 0's player is null.
            bool result = false;

            GameParameters gameParam = Manager.GameParam;
            if (gameParam.getNumOfOplReach() == 0)
            {
                goto FINISH;
            }

            PlayerBase user = Manager.GameParam.getRefPlayerBySeat(0);
            if (user == null)
            {
                goto FINISH;
            }
            // A safe tile tries three groups in turn, multiple-reach, passed-before and genbutsu,
            // and stops at the first that reports PLAYED_SUCCESS.
            if (user.bakyou.sute_anpai_list.Count > 0)
            {
                result = true;

                // 複数リーチに対する安牌
                if (Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_OPL_REACH, TalkCategorySub.DAHAI_PLURAL_OPL_REACH, true) == SubFlowResult.PLAYED_SUCCESS)
                {
                    goto FINISH;
                }
                // 通した牌
                if (Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_OPL_REACH, TalkCategorySub.DAHAI_OPL_TOSHI, true) == SubFlowResult.PLAYED_SUCCESS)
                {
                    goto FINISH;
                }
                // 誰かの現物！
                if (Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_OPL_REACH, TalkCategorySub.DAHAI_GENBUTSU, true) == SubFlowResult.PLAYED_SUCCESS)
                {
                    goto FINISH;
                }
                // None of the three safe-tile groups spoke, so true is withdrawn and the caller
                // continues.
                result = false;
            }
            else if (user.bakyou.sute_semi_anpai_list.Count > 0)
            {
                // スジ・ワンチャンスなどの準安全牌
                if (Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_OPL_REACH, TalkCategorySub.DAHAI_JUN_ANZENPAI, true) == SubFlowResult.PLAYED_SUCCESS)
                {
                    // Semi-safe tiles such as suji or one-chance use the JUN_ANZENPAI group,
                    // func_164 and func_165.
                    result = true;
                }
            }
            else if (IsTuppa())
            {
                // 危険な牌だぞーの一言
                if (Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.DAHAI_STATE_OPL_REACH, TalkCategorySub.DAHAI_DANGER_HAI, true) == SubFlowResult.PLAYED_SUCCESS)
                {
                    // Reached only when both lists are empty. IsTuppa then adds the
                    // have_anpai_for_opl_reach test before the danger group runs.
                    result = true;
                }
            }

        FINISH: //　解放処理
            return result;
		}
		#endregion IJudgeBase メンバ

		#region 各判定の有効可否を返すBoolメソッド
        /// <summary>
        /// Each IsPlay_ method switches one step of CallCommentaryAfterMyDahai on or off: C01 steps
        /// belong to the tenpai branch, C02 to shanten fell, C03 to unchanged and C04 to shanten
        /// rose. All fourteen return true, and returning false from one skips only that step.
        /// </summary>
        private bool IsPlay_C01_1()
        {
            return true;
        }
        private bool IsPlay_C01_2()
        {
            return true;
        }
        private bool IsPlay_C02_1()
        {
            return true;
        }
        private bool IsPlay_C02_2()
        {
            return true;
        }
        private bool IsPlay_C02_3()
        {
            return true;
        }
        private bool IsPlay_C03_1()
        {
            return true;
        }
        private bool IsPlay_C03_2()
        {
            return true;
        }
        private bool IsPlay_C03_3()
        {
            return true;
        }
        private bool IsPlay_C03_4()
        {
            return true;
        }
        private bool IsPlay_C03_5()
        {
            return true;
        }
        private bool IsPlay_C03_6()
        {
            return true;
        }
        private bool IsPlay_C03_7()
        {
            return true;
        }
        private bool IsPlay_C04_1()
        {
            return true;
        }
        private bool IsPlay_C04_2() 
        {
            return true;
        }
        #endregion 各判定の有効可否を返すBoolメソッド
    }
}
