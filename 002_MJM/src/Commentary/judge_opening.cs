/*
 * Picks the commentator's spoken lines for the opening of a mahjong hand by running the talk table
 * built in the constructor through Manager. Each private check reads Manager.GameParam (rank,
 * scores, shanten, seat 0's hand, round and wind, the stored agari data) and either returns
 * Failed_InCheck or requests a voice through Manager.RequestVoice_WithLoadCheck.
 * CallCommentaryOpening drives the categories in a fixed order and calls Manager.StartVoice last.
 * Play counters held by Manager are shared state: several checks read one and then call its
 * setter, so those entries are meant to fire one after another across calls. The two gyakuten
 * tables turn a GyakutenInfo condition into voice IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NORLATEC;
using MJM;
using Game;
using Game.Player;
using BribeVex;
using Kaze = NORLATEC.MahjongDefine.Kaze;

//*******************************************************
//Commentary:Commentary:オープニングで使用するコメンタリー
//*******************************************************
namespace Commentary
{
	/// <summary>
	/// Holds the opening talk table and the checks it points to. An instance is needed because
	/// every table entry is a delegate bound to one of this object's methods; all game state is
	/// read through Manager, so besides the table the instance keeps only the fixed interval used
	/// for gyakuten voice sequences.
	/// </summary>
	public class Judge_Opening : IJudgeBase
	{
		//コメンタリーコメントリスト
		private CommentTalkList[] m_talk_list;

		//逆転条件の音声を発声する間隔
		private readonly float GYAKUTEN_VOICE_INTERVAL = (1.0f / 15f);

                /// <summary>
                /// One row of a gyakuten table: a tsumo voice with the detail wording, a plain
                /// tsumo voice, and the ron voice for the same GC condition. getCvidFromGC reads
                /// one of the three, chosen by its is_tumo and is_detail arguments.
                /// </summary>
                public class GyakutenVoiceData
                {
                        /// <summary>
                        /// Read only when is_tumo and is_detail are both true;
                        /// setVoiceFromGyakutenInfo sets is_detail only when Rule.GetPlayers()
                        /// returns 4.
                        /// </summary>
                        public CVID tumo_detail;
                        /// <summary>
                        /// Read for tsumo when is_detail is false, which in
                        /// setVoiceFromGyakutenInfo means the player count is not four.
                        /// </summary>
                        public CVID tumo;
                        /// <summary>
                        /// Read for every ron lookup; getCvidFromGC does not look at is_detail on
                        /// the ron side, so this column has no detail variant.
                        /// </summary>
                        public CVID ron;

                        /// <summary>
                        /// Goes through clear, so a row built without arguments holds CVID.NULL in
                        /// all three columns.
                        /// </summary>
                        public GyakutenVoiceData()
                        {
                                clear();
                        }

                        /// <summary>
                        /// Stores the three IDs as given; every row in both tables is built through
                        /// this constructor with all three filled.
                        /// </summary>
                        public GyakutenVoiceData(CVID in_tumo_detail, CVID in_tumo, CVID in_ron)
                        {
                                tumo_detail = in_tumo_detail;
                                tumo = in_tumo;
                                ron = in_ron;
                        }

                        /// <summary>
                        /// Private, so outside code cannot reset a row; only the parameterless
                        /// constructor calls it.
                        /// </summary>
                        private void clear()
                        {
                                tumo_detail = CVID.NULL;
                                tumo = CVID.NULL;
                                ron = CVID.NULL;
                        }
                }
                //gc_tumo_detail, gc_tumo, gc_ron
                public readonly static GyakutenVoiceData[] gyakuten_voice_tbl_ko = {
                                new GyakutenVoiceData(CVID.C_HANEMAN,   CVID.C_HANEMAN, CVID.C_HANEMAN_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_MANGAN,    CVID.C_MANGAN, CVID.C_MANGAN_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_1300_2600, CVID.C_5200TEN_IJOU, CVID.C_5200TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_1300_2600, CVID.C_5200TEN_IJOU, CVID.C_5200TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_1000_2000, CVID.C_3900TEN_IJOU, CVID.C_3900TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_700_1300, CVID.C_2600TEN_IJOU, CVID.C_2600TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_700_1300, CVID.C_2600TEN_IJOU, CVID.C_2600TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_500_1000, CVID.C_2000TEN_IJOU, CVID.C_2000TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_400_700, CVID.C_1300TEN_IJOU, CVID.C_1300TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_400_700, CVID.C_1300TEN_IJOU, CVID.C_1300TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_300_500, CVID.C_1000TEN_IJOU, CVID.C_1000TEN_IJOU_WO_AGAREBA_TOP_DESU),
                };

                /// <summary>
                /// Oya counterpart of gyakuten_voice_tbl_ko with the same column layout;
                /// setVoiceFromGyakutenInfo picks it when its is_oya argument is true (func_188).
                /// Both tables have 11 rows and getCvidFromGC indexes them with (int)gc - 7, so
                /// only GC values 7 through 17 reach a row. Rows 0 and 1 are the same in both
                /// tables; from row 2 on the IDs differ. Some adjacent rows repeat (2 and 3, 5 and
                /// 6, 8 and 9), so two neighbouring GC values give the same voices.
                /// </summary>
                public readonly static GyakutenVoiceData[] gyakuten_voice_tbl_oya = {
                                new GyakutenVoiceData(CVID.C_HANEMAN,   CVID.C_HANEMAN, CVID.C_HANEMAN_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_MANGAN,    CVID.C_MANGAN, CVID.C_MANGAN_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_2600_ALL, CVID.C_7700TEN_IJOU, CVID.C_7700TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_2600_ALL, CVID.C_7700TEN_IJOU, CVID.C_7700TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_2000_ALL, CVID.C_5800TEN_IJOU, CVID.C_5800TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_1300_ALL, CVID.C_3900TEN_IJOU, CVID.C_3900TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_1300_ALL, CVID.C_3900TEN_IJOU, CVID.C_3900TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_1000_ALL, CVID.C_2900TEN_IJOU, CVID.C_2900TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_700_ALL, CVID.C_2000TEN_IJOU, CVID.C_2000TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_700_ALL, CVID.C_2000TEN_IJOU, CVID.C_2000TEN_IJOU_WO_AGAREBA_TOP_DESU),
                                new GyakutenVoiceData(CVID.C_POINT_500_ALL, CVID.C_1500TEN_IJOU, CVID.C_1500TEN_IJOU_WO_AGAREBA_TOP_DESU),
                };

                //------------------------------------------
                //public method and property
                //------------------------------------------
                //------------------------------------------
                //コンストラクタ
		//------------------------------------------
		public Judge_Opening()
		{
			// Each entry binds a check to a main category and a sub category. The fourth argument
			// pairs every starting or header category with its follow-up category (for example
			// GOOD_HAIPAI_START with GOOD_HAIPAI_START_COMMENT), and the follow-up entries carry
			// END. Several entries share a category, such as the nine under
			// GOOD_HAIPAI_START_COMMENT; which of them speaks is left to
			// Manager.CallSubFlowCommentary. Every entry sets b8, b3 and b1. b5 appears on the
			// LAST_KYOKU_POSSITIVE_START entries and on func_h_genzai_top_jicha, and b7 on
			// func_175, func_177, func_188 and func_187. func_4 is listed twice, under
			// SPECIAL_HAIPAI and GOOD_HAIPAI_START_COMMENT.
			m_talk_list = new CommentTalkList[] {

				new CommentTalkList( this.func_1,     TalkCategoryMain.KAIMAKU_KYOKU,       TalkCategorySub.MAX,   TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b1 ),

				new CommentTalkList( this.func_1000,TalkCategoryMain.SELF_INTRODUCTION_START, TalkCategorySub.MAX, TalkCategoryMain.SELF_INTRODUCTION, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_1001,TalkCategoryMain.SELF_INTRODUCTION,       TalkCategorySub.MAX,   TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

				new CommentTalkList( this.func_3,     TalkCategoryMain.SPECIAL_HAIPAI_START, TalkCategorySub.MAX, TalkCategoryMain.SPECIAL_HAIPAI,TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_4,     TalkCategoryMain.SPECIAL_HAIPAI,       TalkCategorySub.MAX,   TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

				new CommentTalkList( this.func_172,   TalkCategoryMain.TENBOU_OUTRANCE, TalkCategorySub.MAX, TalkCategoryMain.TENBOU_OUTRANCE_COMMENT,TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_173,   TalkCategoryMain.TENBOU_OUTRANCE, TalkCategorySub.MAX, TalkCategoryMain.TENBOU_OUTRANCE_COMMENT,TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_174,   TalkCategoryMain.TENBOU_OUTRANCE_COMMENT,  TalkCategorySub.MAX,   TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_175,   TalkCategoryMain.TENBOU_OUTRANCE_COMMENT,  TalkCategorySub.MAX,   TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b7 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_177,   TalkCategoryMain.TENBOU_OUTRANCE_COMMENT,  TalkCategorySub.MAX,   TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b7 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_188,       TalkCategoryMain.TENBOU_OUTRANCE_COMMENT,  TalkCategorySub.MAX,   TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b7 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_187,       TalkCategoryMain.TENBOU_OUTRANCE_COMMENT,  TalkCategorySub.MAX,   TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b7 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

				new CommentTalkList( this.func_h_good_haipai,   TalkCategoryMain.GOOD_HAIPAI_START, TalkCategorySub.MAX, TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_4,               TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_c_haipai_yaochu, TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_1002,            TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_c_haipai_good,   TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_c_haipai_takaite,TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_c_haipai_yaku_kakutei,TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_c_haipai_syoubu_dokoro,TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_c_haipai_dora,   TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_c_haipai_hayai,TalkCategoryMain.GOOD_HAIPAI_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

				new CommentTalkList( this.func104,    TalkCategoryMain.LAST_KYOKU_POSSITIVE_START, TalkCategorySub.MAX, TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkEntryFlag.b8 | TalkEntryFlag.b5 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func_h_zenkyoku_sokkou, TalkCategoryMain.LAST_KYOKU_POSSITIVE_START, TalkCategorySub.MAX, TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkEntryFlag.b8 | TalkEntryFlag.b5 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func109,    TalkCategoryMain.LAST_KYOKU_POSSITIVE_START, TalkCategorySub.MAX, TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkEntryFlag.b8 | TalkEntryFlag.b5 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
				new CommentTalkList( this.func110,    TalkCategoryMain.LAST_KYOKU_POSSITIVE_START, TalkCategorySub.MAX, TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkEntryFlag.b8 | TalkEntryFlag.b5 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_111,   TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_112,   TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_113,   TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_114,   TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_115,   TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_117,   TalkCategoryMain.LAST_KYOKU_POSSITIVE_START_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

                                new CommentTalkList( this.func_h_genzai_top_jicha,      TalkCategoryMain.TENBOU_PROVISIONAL_TOP,        TalkCategorySub.MAX, TalkCategoryMain.TENBOU_PROVISIONAL_TOP_COMMENT, TalkEntryFlag.b8 | TalkEntryFlag.b5 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_c_kyoku_nokotteru,      TalkCategoryMain.TENBOU_PROVISIONAL_TOP_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_c_nigekiritai,   TalkCategoryMain.TENBOU_PROVISIONAL_TOP_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

                                new CommentTalkList( this.func_h_genzai_top_tacha,      TalkCategoryMain.TENBOU_PROVISIONAL_2ND3RD4TH,        TalkCategorySub.MAX, TalkCategoryMain.TENBOU_PROVISIONAL_2ND3RD4TH_COMMENT, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_c_top_chokugeki, TalkCategoryMain.TENBOU_PROVISIONAL_2ND3RD4TH_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_c_top_neraeru,   TalkCategoryMain.TENBOU_PROVISIONAL_2ND3RD4TH_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_c_yukue_wakarimasen,   TalkCategoryMain.TENBOU_PROVISIONAL_2ND3RD4TH_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_c_kinisuru_tensa,   TalkCategoryMain.TENBOU_PROVISIONAL_2ND3RD4TH_COMMENT, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

                                new CommentTalkList( this.func_194,   TalkCategoryMain.COMMON, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_195,   TalkCategoryMain.COMMON, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_196,   TalkCategoryMain.COMMON, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_197,   TalkCategoryMain.COMMON, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_198,   TalkCategoryMain.COMMON, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

                                new CommentTalkList( this.func_199,   TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_OUTRANCE, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_200,   TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_OUTRANCE, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_206,   TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_OUTRANCE, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_207,   TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_OUTRANCE, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

                                new CommentTalkList( this.func_201,   TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_COMMON, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_202,   TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_COMMON, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_203,   TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_COMMON, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_204,   TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_COMMON, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),
                                new CommentTalkList( this.func_205,   TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_COMMON, TalkCategoryMain.END, TalkEntryFlag.b8 | TalkEntryFlag.b3 | TalkEntryFlag.b1 ),

                        };
                }

                //ここから各メンバ関数-------関数名からコメントの内容は考えない----------

                private CommentFuncResult func_1(CommentFuncArgs param)
                {
                        // Failed_Other marks a missing GameParam, a result kept apart from
                        // Failed_InCheck, which the other checks return when a game condition is
                        // not met.
                        if (Manager.GameParam == null)
                        {
                                return CommentFuncResult.Failed_Other;
                        }

                        return CommentFuncResult.Failed_UnderConstruction;
                }

                private CommentFuncResult func_1000(CommentFuncArgs param)
                {
                        bool introduce = false;
                        GameParameters gParam = Manager.GameParam;
                        //演出オフ
                        if (gParam.IsIntoroductionOff)
                        {
                                //コメントしない
                        }
                        else
                        {
                                //とびとびの場合にコメントされてしまうので、
                                //if文で抜けたら初めからはじめるようにする
                                if (Manager.IsFinishedIntroduction())
                                {
                                        //コメントしない
                                }
                                else
                                {
                                        // UpdateIntroduction runs before the voice is requested,
                                        // so the introduction state moves on even if
                                        // RequestVoice_WithLoadCheck then reports a failure. Once
                                        // IsFinishedIntroduction returns true, later calls end in
                                        // Failed_InCheck.
                                        Manager.UpdateIntroduction();

                                        introduce = true;
                                }
                        }

                        if (introduce)
                        {
                                // Delay 0.0f with the entry's own flags, the pattern nearly every
                                // check here follows; only setVoiceFromGyakutenInfo uses a nonzero
                                // interval.
                                return Manager.RequestVoice_WithLoadCheck(CVID.H_SELF_INTRODUCTION, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }
                private CommentFuncResult func_1001(CommentFuncArgs param)
                {
                        // No condition of its own: it sits under SELF_INTRODUCTION, the follow-up
                        // category named in func_1000's table entry.
                        return Manager.RequestVoice_WithLoadCheck(CVID.C_SELF_INTRODUCTION, 0.0f, param.m_flag);
                }


                private CommentFuncResult func_3(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        // getMyLatestShantenInfo can return null; a null result counts as no match
                        // rather than as an error.
                        GameParameters.ShantenNumInfo sInfo = gParam.getMyLatestShantenInfo();
                        if (sInfo != null)
                        {
                                // Exactly 1 only, so a tenpai hand (0) does not pass here;
                                // func_h_good_haipai accepts shanten 0 under GOOD_HAIPAI_START.
                                if (sInfo.m_shanten == 1)
                                {
                                        return Manager.RequestVoice_WithLoadCheck(CVID.H_HAIPAI_1SHANTEN, 0.0f, param.m_flag);
                                }
                        }

                        return CommentFuncResult.Failed_InCheck;
                }

                private CommentFuncResult func_4(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        GameParameters.ShantenNumInfo sInfo = gParam.getMyLatestShantenInfo();
                        // Accepts any value up to 1, so tenpai and 1-shanten both pass; the same
                        // method serves as the follow-up under SPECIAL_HAIPAI and under
                        // GOOD_HAIPAI_START_COMMENT.
                        if (sInfo != null && sInfo.m_shanten <= 1)
                        {
                                return Manager.RequestVoice_WithLoadCheck(CVID.C_HAIPAI_KAMINO, 0.0f, param.m_flag);
                        }

                        return CommentFuncResult.Failed_InCheck;
                }


                private CommentFuncResult func_172(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        // The first three gates match IsPlay_A03, which must already be true for
                        // CallCommentaryOpening to enter TENBOU_OUTRANCE.
                        if (!gParam.IsAllLastCheckEnable())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (!gParam.IsAllLast())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // A one-kyoku rule shuts out every TENBOU_OUTRANCE and TSUNAGI_OUTRANCE
                        // line, even when IsAllLast is true.
                        if (GameModeUtil.Is1KyokuRule())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // The one test func_173 lacks: only the first hand of all-last passes. So
                        // whenever func_172 passes, func_173 passes as well, and the choice
                        // between the two is made by Manager.
                        if (!gParam.IsFirstKyokuOfAllLast())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.H_TENBOU_IYOIYO_OORASU, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_173(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        if (!gParam.IsAllLastCheckEnable())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (!gParam.IsAllLast())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        if (GameModeUtil.Is1KyokuRule())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Same gates as func_172 without IsFirstKyokuOfAllLast, so it also covers
                        // later hands of all-last.
                        return Manager.RequestVoice_WithLoadCheck(CVID.H_TENBOU_OORASU_JYOUKYOU, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_174(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        // Rank 0 is the leader and Rule.GetPlayers() - 1 the last rank: 3 with
                        // four players, 2 with three.
                        int lastRank = Rule.GetPlayers() - 1;

                        int diff_scr = gParam.GetSeatInfoByRank(0).Score - gParam.GetSeatInfoByRank(lastRank).Score;
                        // Passes when the spread between leader and last place is 8000 or less;
                        // the empty then-branch falls through to the request. Example: 33000
                        // against 25000 gives 8000 and speaks, while 34000 against 25000 gives
                        // 9000 and returns Failed_InCheck.
                        if (diff_scr <= 8000)
                        {
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_TENBOU_ZENIN_TOP_NERAERU, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_175(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        // Leader only; the same follow-up category holds func_177 and func_188 for
                        // every other rank.
                        if (gParam.getMyRank() != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_SUF_TENBOU_TOP_SPEED_JYUUSHI, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_177(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        // func_177 and func_188 share the same rank and wareme gates and differ
                        // only in the IsOya test, so for one game state at most one of them
                        // reaches setVoiceFromGyakutenInfo, and it is this one that reads
                        // gyakuten_voice_tbl_ko.
                        if (gParam.getMyRank() == 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        if (gParam.IsOya())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Under a wareme rule neither gyakuten check speaks; func_187 needs no
                        // condition and still passes in that case.
                        if (DispUtil.IsRuleWithWareme())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        // false selects gyakuten_voice_tbl_ko inside setVoiceFromGyakutenInfo.
                        return setVoiceFromGyakutenInfo(false, param);
                }

                private CommentFuncResult func_188(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        if (gParam.getMyRank() == 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Oya mirror of func_177: rank and wareme gates are the same, but IsOya
                        // must be true.
                        if (!gParam.IsOya())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        if (DispUtil.IsRuleWithWareme())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // true selects gyakuten_voice_tbl_oya inside setVoiceFromGyakutenInfo.
                        return setVoiceFromGyakutenInfo(true, param);
                }

                /// <summary>
                /// Unconditional, so it is the one TENBOU_OUTRANCE_COMMENT entry that passes in
                /// every game state.
                /// </summary>
                private CommentFuncResult func_187(CommentFuncArgs param)
                {
                        //オーラス最終盤面に見所があるかどうかの判定は不要
                        return Manager.RequestVoice_WithLoadCheck(CVID.C_SUF_TENBOU_SAIGONI_MISEBA, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_h_good_haipai(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        // Header test for GOOD_HAIPAI_START. Each condition below is the same test
                        // that one GOOD_HAIPAI_START_COMMENT check uses (yaochu count, shanten 0
                        // to 2, takaite, yakuhai kakutei, syoubu dokoro, three or more dora). So
                        // whenever this passes, at least one follow-up's condition also holds.
                        // func_1002's four-pair test is the only follow-up condition that is not
                        // part of this gate.
                        GameParameters.ShantenNumInfo sInfo = gParam.getMyLatestShantenInfo();

                        bool is_appli = false;

                        if (sInfo != null && sInfo.m_shanten == 0)
                        {
                                is_appli = true;
                        }

                        // Every branch sets the same flag, so the result is a plain OR. The
                        // else-if order only means the later helpers are not evaluated once an
                        // earlier one matches. The equality is exact: nine distinct yaochu kinds
                        // do not pass this branch.
                        if (getYaochuPaiNumListInTehai(gParam).Count == 8)
                        {
                                is_appli = true;
                        }
                        else if (sInfo != null && sInfo.m_shanten == 1)
                        {
                                is_appli = true;
                        }
                        else if (checkForHaipaiTakaite())
                        {
                                is_appli = true;
                        }
                        else if (isYakuhaiKakutei(gParam))
                        {
                                is_appli = true;
                        }
                        else if (checkForSyoubuDokoro())
                        {
                                is_appli = true;
                        }
                        else if (getDoraNumInTehai(gParam) >= 3)
                        {
                                is_appli = true;
                        }
                        else if (sInfo != null && sInfo.m_shanten == 2)
                        {
                                is_appli = true;
                        }

                        // A hand that matched nothing returns Failed_InCheck without touching the
                        // voice system.
                        if (!is_appli)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.H_PLAYER_HAIPAI, 0.0f, param.m_flag);

                }

                private CommentFuncResult func_c_haipai_yaochu(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        // Needs exactly eight distinct PaiNum kinds for which
                        // Utility.IS_YAOCHU_HAI holds; duplicate tiles of a kind count once, and
                        // nine or more kinds fail this equality, as in the header test.
                        if (getYaochuPaiNumListInTehai(gParam).Count != 8)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_HAIPAI_YAOCHU, 0.0f, param.m_flag);

                }

                private CommentFuncResult func_1002(CommentFuncArgs param)
                {
                        // The load state is checked first, and failure gives Failed_NoVoiceFile, a
                        // result separate from Failed_InCheck, before any hand analysis is done.
                        if (!Manager.IsVoiceLoaded(CVID.C_TSUCHIDA_CHITOITSU_NERAUKANA))
                        {
                                return CommentFuncResult.Failed_NoVoiceFile;
                        }

                        bool is_appli = false;
                        GameParameters gParam = Manager.GameParam;
                        GameParameters.ShantenNumInfo sInfo = gParam.getMyLatestShantenInfo();

                        if (sInfo == null)
                        {
                        }
                        else
                        {
                                // Only hands whose m_mentsu_shanten is 2 or more go on to the pair
                                // count; a null info or a lower value leaves is_appli false.
                                if (sInfo.m_mentsu_shanten < 2)
                                {
                                }
                                else
                                {
                                        // A missing seat-0 player or a null tehai also leaves
                                        // is_appli false through the empty branches.
                                        PlayerBase pData = Manager.GameParam.getRefPlayerBySeat(0u);
                                        if (pData == null)
                                        {
                                        }
                                        else if (pData.tehai == null)
                                        {
                                        }
                                        else
                                        {
                                                // Hmap supplies per-kind counts for the hand; the
                                                // loop walks every PaiNum from PN_NULL up to
                                                // PN_PAI_MAX and skips any value CHK_PN rejects.
                                                Hmap hmap = new Hmap(pData.tehai, false);

                                                int countPair = 0;
                                                for (PaiNum paiNum = PaiNum.PN_NULL; paiNum < PaiNum.PN_PAI_MAX; paiNum++)
                                                {
                                                        if (!Utility.CHK_PN(paiNum))
                                                        {
                                                                continue;
                                                        }
                                                        // Only kinds held exactly twice count, so a triplet
                                                        // adds nothing. Example: pairs of four kinds plus
                                                        // single tiles gives countPair 4 and passes; five
                                                        // pairs gives 5 and fails the exact test below.
                                                        if (hmap.GetHave(paiNum) == 2)
                                                        {
                                                                countPair++;
                                                        }
                                                }

                                                if (countPair == 4)
                                                {
                                                        is_appli = true;
                                                }
                                        }
                                }
                        }

                        if (is_appli)
                        {
                                return Manager.RequestVoice_WithLoadCheck(CVID.C_TSUCHIDA_CHITOITSU_NERAUKANA, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                private CommentFuncResult func_c_haipai_good(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        GameParameters.ShantenNumInfo sInfo = gParam.getMyLatestShantenInfo();

                        if (sInfo == null)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        // Exactly 1; func_4 in the same category also accepts 1, so both can pass
                        // for one hand.
                        if (sInfo.m_shanten != 1)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        return Manager.RequestVoice_WithLoadCheck(CVID.C_HAIPAI_KOUHAIPAI, 0.0f, param.m_flag);

                }

                private CommentFuncResult func_c_haipai_takaite(CommentFuncArgs param)
                {
                        // Same helper the header uses, so this passes in exactly the cases where
                        // that branch of func_h_good_haipai was true.
                        if (!checkForHaipaiTakaite())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_HAIPAI_TAKAITE, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_c_haipai_yaku_kakutei(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        // Delegates to the same helper as the header test; the result depends only
                        // on seat 0's bakyou and tehai.
                        if (!isYakuhaiKakutei(gParam))
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_HAIPAI_YAKU_KAKUTEI, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_c_haipai_syoubu_dokoro(CommentFuncArgs param)
                {
                        // Same helper as the header branch: shanten of 3 or less and at least two
                        // tiles that are both yakuhai and dora.
                        if (!checkForSyoubuDokoro())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        return Manager.RequestVoice_WithLoadCheck(CVID.C_RANK_SYOUBU_DOKORO, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_c_haipai_dora(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        // Three or more dora tiles, counting each copy, matching the header's
                        // threshold.
                        if (getDoraNumInTehai(gParam) < 3)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_HAIPAI_DORA_UMAKU, 0.0f, param.m_flag);

                }

                private CommentFuncResult func_c_haipai_hayai(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        GameParameters.ShantenNumInfo sInfo = gParam.getMyLatestShantenInfo();

                        if (sInfo == null)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        // Exactly 2, the highest shanten the header accepts through its own
                        // shanten tests.
                        if (sInfo.m_shanten != 2)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_HAIPAI_HAYAI_JYUNME, 0.0f, param.m_flag);

                }

                private CommentFuncResult func104(CommentFuncArgs param)
                {
                        if (Manager.GameParam == null)
                        {
                                return CommentFuncResult.Failed_Other;
                        }

                        // StepOverMyAgariInfo holds the player's agari data that every
                        // LAST_KYOKU_POSSITIVE check reads; IsMyAgari false ends each of them with
                        // Failed_InCheck.
                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;
                        if (!myAgariInfo.IsMyAgari)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        //3翻満貫あがり
                        if (myAgariInfo.Info.UanAgariInfo.getAgariManganNum() < ManganNum.MN_BAIMAN)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Reached only when getAgariManganNum is MN_BAIMAN or above. func110
                        // accepts any own agari, so it passes whenever this check,
                        // func_h_zenkyoku_sokkou or func109 does; which header speaks is left to
                        // Manager.
                        return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_LAST_KYOURETSU_AGARI, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_h_zenkyoku_sokkou(CommentFuncArgs param)
                {
                        // Reads Manager.GameParam directly, without the null test that func104,
                        // func109 and func110 make first.
                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;

                        if (!myAgariInfo.IsMyAgari)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        //7順目までのあがり
                        if (myAgariInfo.Info.Junme > 7)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // A win on junme 7 still arrives here; junme 8 or later returned
                        // Failed_InCheck just above.
                        return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_LAST_MIGOTO_SOKKOU, 0.0f, param.m_flag);
                }

                private CommentFuncResult func109(CommentFuncArgs param)
                {
                        if (Manager.GameParam == null)
                        {
                                return CommentFuncResult.Failed_Other;
                        }

                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;
                        if (!myAgariInfo.IsMyAgari)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        //1翻以上の満貫あがり
                        if (myAgariInfo.Info.UanAgariInfo.getAgariManganNum() < ManganNum.MN_MANGAN)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Reached for MN_MANGAN or any ManganNum value ordered above it, so every
                        // win func104 accepts passes here too.
                        return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_LAST_AZAYAKA_AGARI, 0.0f, param.m_flag);
                }

                private CommentFuncResult func110(CommentFuncArgs param)
                {
                        if (Manager.GameParam == null)
                        {
                                return CommentFuncResult.Failed_Other;
                        }

                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;
                        if (!myAgariInfo.IsMyAgari)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Only condition is an own agari; there is no value or junme threshold.
                        return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_LAST_KARUKU_AGARI, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_111(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        // All six follow-up checks in LAST_KYOKU_POSSITIVE_START_COMMENT read the
                        // current rank and round from gParam, while the win itself comes from
                        // StepOverMyAgariInfo.
                        if (gParam.getMyRank() != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // GetScore takes a rank index, so this is the leader's margin over second
                        // place. Example: 47000 against 27000 gives 20000 and continues; 46000
                        // against 27000 gives 19000 and fails.
                        if (gParam.GetScore(0) - gParam.GetScore(1) < 20000)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Rejects Kaze.Ton hands with kyoku below 3, that is kyoku 1 and 2 when
                        // kyoku counts from 1 as func_113's test assumes; later Ton hands and
                        // every hand of another round wind pass.
                        if (gParam.getBaKaze() == Kaze.Ton && gParam.getBaKyoku() < 3)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;
                        if (myAgariInfo.IsMyAgari)
                        {
                                //2翻以上の満貫あがり
                                if (myAgariInfo.Info.UanAgariInfo.getAgariManganNum() >= ManganNum.MN_HANEMAN)
                                {
                                }
                                else
                                {
                                        return CommentFuncResult.Failed_InCheck;
                                }
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_LAST_KETTEI_AGARI, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_112(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        if (gParam.getMyRank() != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Needs a 30000 margin but only MN_MANGAN, so a hand with a 30000 margin
                        // and a haneman win passes both func_111 and func_112.
                        if (gParam.GetScore(0) - gParam.GetScore(1) < 30000)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        if (gParam.getBaKaze() == Kaze.Ton && gParam.getBaKyoku() < 3)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;
                        if (myAgariInfo.IsMyAgari)
                        {
                                //1翻以上の満貫あがり
                                if (myAgariInfo.Info.UanAgariInfo.getAgariManganNum() >= ManganNum.MN_MANGAN)
                                {
                                }
                                else
                                {
                                        return CommentFuncResult.Failed_InCheck;
                                }
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        return Manager.RequestVoice_WithLoadCheck(CVID.C_LAST_SYOURI_MOKUZEN, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_113(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        if (gParam.getMyRank() != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;
                        if (!myAgariInfo.IsMyAgari)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        //東1局0本場であがっている場合
                        if (myAgariInfo.BaKaze == Kaze.Ton && myAgariInfo.BaKyoku == 1 && myAgariInfo.BaHonba == 0)
                        {

                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_LAST_IPPO_LEAD, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_114(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        if (gParam.getMyRank() != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        //自分が連続で3回以上あがっている場合
                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;
                        // The && tests IsMyAgari first, so StraightAgariNum is read only when the
                        // stored win is the player's own.
                        if (myAgariInfo.IsMyAgari && Manager.GameParam.StraightAgariNum >= 3)
                        {

                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_LAST_IKIOI_TOMARANAI, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_115(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        // Same round cut as func_111: Kaze.Ton with kyoku below 3 is rejected.
                        if (gParam.getBaKaze() == (Kaze.Ton) && gParam.getBaKyoku() < 3)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;
                        if (!myAgariInfo.IsMyAgari)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        GameParameters.SeatInfo seat;
                        // Seat 0's SeatInfo must exist. Rank and OldRank both 0 pass here;
                        // func_117 takes the case where Rank is 0 but OldRank is not.
                        if (!gParam.TryGetSeatInfo(0u, out seat))
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (seat.Rank != 0 || seat.OldRank != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        CVID voice = CVID.NULL;
                        // The value returned by addNumOfVoicePlayedFunc115 alternates the two
                        // voices: even gives C_RANK_NIGEKIRITAI, odd gives C_LAST_TOP_IJI. A
                        // negative value would give -1 under C#'s remainder and leave voice NULL,
                        // which the following test turns into Failed_InCheck.
                        switch (Manager.addNumOfVoicePlayedFunc115() % 2)
                        {
                                case 0: voice = CVID.C_RANK_NIGEKIRITAI; break;
                                case 1: voice = CVID.C_LAST_TOP_IJI; break;
                        }
                        if (voice == CVID.NULL)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(voice, 0.0f, param.m_flag);
                }
                private CommentFuncResult func_117(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        // Cuts only Kaze.Ton kyoku 1 (below 2), one hand earlier than func_115's
                        // cutoff.
                        if (gParam.getBaKaze() == (Kaze.Ton) && gParam.getBaKyoku() < 2)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        GameParameters.MyAgariInfo myAgariInfo = Manager.GameParam.StepOverMyAgariInfo;
                        if (!myAgariInfo.IsMyAgari)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        GameParameters.SeatInfo seat;
                        if (!gParam.TryGetSeatInfo(0u, out seat))
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (seat.Rank != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        // OldRank 0 fails here, so this check and func_115 never both pass for the
                        // same SeatInfo.
                        if (seat.OldRank == 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        CVID voice = CVID.NULL;
                        // Same alternation as func_115, on a separate Manager counter: even picks
                        // C_LAST_FUTATABI_TOP, odd C_LAST_ZANTEI_TOP.
                        switch (Manager.addNumOfVoicePlayedFunc117() % 2)
                        {
                                case 0: voice = CVID.C_LAST_FUTATABI_TOP; break;
                                case 1: voice = CVID.C_LAST_ZANTEI_TOP; break;
                        }
                        if (voice == CVID.NULL)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(voice, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_h_genzai_top_jicha(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        if (gParam.getMyRank() != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        // A replay never gets this header, even for the leader.
                        if (SpAPI.IsReplayGSE())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        //対象局が東場でないこと
                        if (Rule.GetLength() == Rule.Length.HANCHAN)
                        {
                                // For a hanchan every Kaze.Ton hand is rejected; for any other
                                // length the wind is ignored and only kyoku 1 is rejected.
                                if (gParam.getBaKaze() == Kaze.Ton)
                                {
                                        return CommentFuncResult.Failed_InCheck;
                                }
                        }
                        else
                        {
                                if (gParam.getBaKyoku() < 2)
                                {
                                        return CommentFuncResult.Failed_InCheck;
                                }
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_TENBOU_TOP, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_c_kyoku_nokotteru(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        if (gParam.getMyRank() != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        // The leader gets this line only outside all-last and only when all-last
                        // checking is enabled.
                        if (!gParam.IsAllLastCheckEnable())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (gParam.IsAllLast())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (SpAPI.IsReplayGSE())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Hanchan rejects only Kaze.Nan hands after kyoku 1, so every Ton hand and
                        // Nan kyoku 1 pass; other lengths pass for kyoku 1 and 2 only. Example:
                        // hanchan Nan 1 passes, Nan 2 fails.
                        if (Rule.GetLength() == Rule.Length.HANCHAN)
                        {
                            if (gParam.getBaKaze() == (Kaze.Nan) && gParam.getBaKyoku() > 1)
                              {
                                 return CommentFuncResult.Failed_InCheck;
                              }
                        }
                        else
                        {
                                if (gParam.getBaKyoku() > 2)
                                {
                                        return CommentFuncResult.Failed_InCheck;
                                }
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_RANK_KYOKU_NOKOTTERU, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_c_nigekiritai(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        if (gParam.getMyRank() != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        // Leader-only with no round or replay test, so it passes in the hands
                        // where func_c_kyoku_nokotteru's round tests fail.
                        return Manager.RequestVoice_WithLoadCheck(CVID.C_RANK_NIGEKIRITAI, 0.0f, param.m_flag);
                }
                //ここまで最終局から現テンボードの扱いまでの関数-------------------------------------

                private CommentFuncResult func_h_genzai_top_tacha(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        if (!gParam.IsAllLastCheckEnable())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (gParam.IsAllLast())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        //オープニングはスルー
                        if (gParam.getBaKaze() == Kaze.Ton && gParam.getBaKyoku() == 1 && gParam.getBaHonba() == 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        CVID voice = CVID.NULL;
                        // The leader's seat picks the voice: seats 1, 2 and 3 map to the shimocha,
                        // toimen and kamicha voices. Seat 0, which is the player leading, or any
                        // other value returns Failed_InCheck.
                        switch (gParam.GetSeatInfoByRank(0).m_ref_player_base.seat)
                        {
                                case 1: voice = CVID.H_GENZAI_TOP_SHIMOCHA; break;
                                case 2: voice = CVID.H_GENZAI_TOP_TOIMEN; break;
                                case 3: voice = CVID.H_GENZAI_TOP_KAMICHA; break;
                                default: return CommentFuncResult.Failed_InCheck;
                        }

                        // A voice already played in the previous kyoku is not played again, so a
                        // leader who stays on the same seat is announced once rather than every
                        // hand.
                        if (Manager.getNumOfVoicePlayedInLastKyoku(voice) != 0)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(voice, 0.0f, param.m_flag);
                }
                //ここから、この局を終えた見込みの次局の開始時の状況(自家がTOPじゃない場合)------------------------

                private CommentFuncResult func_c_top_chokugeki(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        // Shared gate for the four gap checks: all-last checking enabled, not
                        // all-last, and the player not ranked 0.
                        if (!checkNotAllLastAndPlayerIsNotTop())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        // GetScore takes a rank, so this is the leader's score minus the player's
                        // own score.
                        int diff_scr = gParam.GetScore(0) - gParam.GetScore(gParam.getMyRank());
                        // The four follow-up checks split the gap into under 4000, 4000 to under
                        // 10000, 10000 to under 20000, and 20000 or more, so for any gap exactly
                        // one of them passes the score test. Example: leader 38000, player 30000
                        // gives 8000, which only func_c_yukue_wakarimasen accepts.
                        if (diff_scr < 20000)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_TENBOU_TOP_CHOKUGEKI, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_c_top_neraeru(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        if (!checkNotAllLastAndPlayerIsNotTop())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        int diff_scr = gParam.GetScore(0) - gParam.GetScore(gParam.getMyRank());
                        // Half-open band: 10000 passes, 20000 goes to func_c_top_chokugeki
                        // instead.
                        if (diff_scr < 10000 || diff_scr >= 20000)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_TENBOU_TOP_NERAERU, 0.0f, param.m_flag);
                }

                private CommentFuncResult func_c_yukue_wakarimasen(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        if (!checkNotAllLastAndPlayerIsNotTop())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        int diff_scr = gParam.GetScore(0) - gParam.GetScore(gParam.getMyRank());
                        // Half-open band: 4000 passes, 10000 goes to func_c_top_neraeru instead.
                        if (diff_scr < 4000 || diff_scr >= 10000)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_TENBOU_YUKUE_WAKARIMASEN, 0.0f, param.m_flag);

                }

                private CommentFuncResult func_c_kinisuru_tensa(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;
                        if (!checkNotAllLastAndPlayerIsNotTop())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        int diff_scr = gParam.GetScore(0) - gParam.GetScore(gParam.getMyRank());
                        // Any gap under 4000 passes, including a negative one should the rank and
                        // score order ever disagree.
                        if (diff_scr >= 4000)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        return Manager.RequestVoice_WithLoadCheck(CVID.C_TENBOU_TOP_KINISURU_TENSA, 0.0f, param.m_flag);

                }
                //ここまで、この局を終えた見込みの次局の開始時の状況(自家がTOPじゃない場合)------------------------

                //ここから、通常のコモンボイス発声---------------------------------

                private CommentFuncResult func_194(CommentFuncArgs param)
                {
                        // func_194 to func_198 form one sequence on a shared Manager counter: each
                        // passes only when the counter equals its own slot, 0 through 4 in that
                        // order, and calls setNumOfVoicePlayedCommon before requesting, so that
                        // call happens even if the request then fails.
                        if (Manager.getNumOfVoicePlayedCommon() == 0)
                        {
                                Manager.setNumOfVoicePlayedCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.C_COMMON_PLAYER_HIKI, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                private CommentFuncResult func_195(CommentFuncArgs param)
                {
                        // Slot 1 of the COMMON sequence.
                        if (Manager.getNumOfVoicePlayedCommon() == 1)
                        {
                                Manager.setNumOfVoicePlayedCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.C_COMMON_KOKOKARA_DONOYOUNA, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                private CommentFuncResult func_196(CommentFuncArgs param)
                {
                        // Slot 2 of the COMMON sequence.
                        if (Manager.getNumOfVoicePlayedCommon() == 2)
                        {
                                Manager.setNumOfVoicePlayedCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.C_COMMON_UDEWO_TAMESARERU, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                private CommentFuncResult func_197(CommentFuncArgs param)
                {
                        // Slot 3 of the COMMON sequence.
                        if (Manager.getNumOfVoicePlayedCommon() == 3)
                        {
                                Manager.setNumOfVoicePlayedCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.C_COMMON_KOKOHA_SHINCHOUNI, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                private CommentFuncResult func_198(CommentFuncArgs param)
                {
                        // Slot 4, the last of the COMMON sequence; no check here tests a slot
                        // above 4.
                        if (Manager.getNumOfVoicePlayedCommon() == 4)
                        {
                                Manager.setNumOfVoicePlayedCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.C_COMMON_KOKOHA_TENSAWO_ISHIKI, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                //ここから、つなぎ(なんの試合から先を見たいか)の発声リスト-------------------

                private CommentFuncResult func_199(CommentFuncArgs param)
                {
                        // The four TSUNAGI_OUTRANCE checks share a second counter: func_199
                        // (leader) and func_200 (not leader) need it at 0, func_206 (leader) and
                        // func_207 (not leader) at 1. The rank test sends each state down one of
                        // the two pairs. All four stay silent under a one-kyoku rule or outside
                        // all-last; unlike IsPlay_A03, they do not call IsAllLastCheckEnable.
                        GameParameters gParam = Manager.GameParam;

                        //一局のみの場合は発声しない
                        if (GameModeUtil.Is1KyokuRule())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (!gParam.IsAllLast())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (gParam.getMyRank() == 0)
                        {
                                if (Manager.getNumOfVoicePlayedTsunagiOutrance() == 0)
                                {
                                        // The setter runs before the request, as in every
                                        // counter-driven check in this class.
                                        Manager.setNumOfVoicePlayedTsunagiOutrance();
                                        return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUNAGI_HATASHITE_TOP, 0.0f, param.m_flag);
                                }
                        }
                        return CommentFuncResult.Failed_InCheck;
                }

                private CommentFuncResult func_200(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        //一局のみの場合は発声しない
                        if (GameModeUtil.Is1KyokuRule())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (!gParam.IsAllLast())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        if (gParam.getMyRank() != 0)
                        {
                                if (Manager.getNumOfVoicePlayedTsunagiOutrance() == 0)
                                {
                                        Manager.setNumOfVoicePlayedTsunagiOutrance();
                                        // Non-leader counterpart of func_199 on the same counter
                                        // slot 0.
                                        return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUNAGI_DONOYOUNA_KETSUMATSU, 0.0f, param.m_flag);
                                }
                        }
                        return CommentFuncResult.Failed_InCheck;
                }

                private CommentFuncResult func_206(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        //一局のみの場合は発声しない
                        if (GameModeUtil.Is1KyokuRule())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (!gParam.IsAllLast())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (gParam.getMyRank() == 0)
                        {
                                //2つ目とかだったらこの分岐に入らないので不要だが、
                                //別のつなぎコメントがこの試合で流されていたら喋らないようにする。
                                if (Manager.getNumOfVoicePlayedTsunagiOutrance() == 1)
                                {
                                        // Leader line for counter slot 1; it can pass only after
                                        // one of the slot-0 lines has called the setter.
                                        Manager.setNumOfVoicePlayedTsunagiOutrance();
                                        return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUNAGI_KYOKU_KIMERU, 0.0f, param.m_flag);
                                }
                        }
                        return CommentFuncResult.Failed_InCheck;
                }

                private CommentFuncResult func_207(CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        //一局のみの場合は発声しない
                        if (GameModeUtil.Is1KyokuRule())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        if (!gParam.IsAllLast())
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }

                        if (gParam.getMyRank() != 0)
                        {
                                //2つ目とかだったらこの分岐に入らないので不要だが、
                                //別のつなぎコメントがこの試合で流されていたら喋らないようにする。
                                if (Manager.getNumOfVoicePlayedTsunagiOutrance() == 1)
                                {
                                        Manager.setNumOfVoicePlayedTsunagiOutrance();
                                        // Non-leader line for counter slot 1.
                                        return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUNAGI_SYOURI_TSUMKAMU, 0.0f, param.m_flag);
                                }
                        }
                        return CommentFuncResult.Failed_InCheck;
                }

                private CommentFuncResult func_201(CommentFuncArgs param)
                {
                        // func_201 to func_205 form a third sequence on their own Manager counter,
                        // slots 0 through 4, with no game-state test at all.
                        if (Manager.getNumOfVoicePlayedTsunagiCommon() == 0)
                        {
                                Manager.setNumOfVoicePlayedTsunagiCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUNAGI_DONNA_TATAKAI, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                private CommentFuncResult func_202(CommentFuncArgs param)
                {
                        // Slot 1 of the TSUNAGI_COMMON sequence.
                        if (Manager.getNumOfVoicePlayedTsunagiCommon() == 1)
                        {
                                Manager.setNumOfVoicePlayedTsunagiCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUNAGI_DOU_UCHIMAWASHITE, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                private CommentFuncResult func_203(CommentFuncArgs param)
                {
                        // Slot 2 of the TSUNAGI_COMMON sequence.
                        if (Manager.getNumOfVoicePlayedTsunagiCommon() == 2)
                        {
                                Manager.setNumOfVoicePlayedTsunagiCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUNAGI_DONNA_DRAMA, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                private CommentFuncResult func_204(CommentFuncArgs param)
                {
                        // Slot 3 of the TSUNAGI_COMMON sequence.
                        if (Manager.getNumOfVoicePlayedTsunagiCommon() == 3)
                        {
                                Manager.setNumOfVoicePlayedTsunagiCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUNAGI_TAIKYOKU_MOYOU, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                private CommentFuncResult func_205(CommentFuncArgs param)
                {
                        // Slot 4, the last of the TSUNAGI_COMMON sequence.
                        if (Manager.getNumOfVoicePlayedTsunagiCommon() == 4)
                        {
                                Manager.setNumOfVoicePlayedTsunagiCommon();
                                return Manager.RequestVoice_WithLoadCheck(CVID.H_TSUNAGI_KYOKU_SEISURU, 0.0f, param.m_flag);
                        }
                        else
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                }

                //------------------------------------------
                //判定用の関数
                //------------------------------------------
                //自家がオーラス以外かつトップでない場合
                private bool checkNotAllLastAndPlayerIsNotTop()
                {
                        GameParameters gParam = Manager.GameParam;
                        // With all-last checking disabled this returns false, so none of the four
                        // gap checks can pass in that state.
                        if (!gParam.IsAllLastCheckEnable())
                        {
                                return false;
                        }
                        if (gParam.IsAllLast())
                        {
                                return false;
                        }
                        if (gParam.getMyRank() == 0)
                        {
                                return false;
                        }
                        return true;
                }

                //自家の手牌から、ヤオチュー牌の牌種のリストを作成する関数
                private List<PaiNum> getYaochuPaiNumListInTehai(GameParameters param)
                {
                        // Contains keeps each PaiNum once, so the list counts kinds, not tiles. It
                        // iterates tehai directly, whereas checkForHaipaiTakaite and
                        // checkForSyoubuDokoro go through tehai.GetTehai().
                        List<PaiNum> myPaiNumList = new List<PaiNum>();

                        foreach (PaiData p in param.getRefPlayerBySeat(0u).tehai)
                        {
                                if (Utility.IS_YAOCHU_HAI(p.paiNum))
                                {
                                        if (!myPaiNumList.Contains(p.paiNum))
                                        {
                                                myPaiNumList.Add(p.paiNum);
                                        }
                                }
                        }

                        return myPaiNumList;
                }

                //自家の雀情報から、役牌がいずれか1つでも確定しているかどうかを判定する関数
                private bool isYakuhaiKakutei(GameParameters param)
                {
                        // Builds a new MahjongAnalyze on every call; the answer comes entirely
                        // from its yakuhai-kakutei method given seat 0's bakyou and tehai.
                        PlayerBase pData = param.getRefPlayerBySeat(0u);

                        MahjongAnalyze analyze = new MahjongAnalyze();
                        return analyze.NorlatecYakuhaiKakutei(pData.bakyou, pData.tehai);
                }

                //自家の手牌のうちのドラの枚数を返す関数
                private int getDoraNumInTehai(GameParameters param)
                {
                        // Counts tiles, not kinds: two copies of a dora tile add 2. The second
                        // isDora argument is false in every call in this class.
                        int dora_num = 0;

                        foreach (PaiData p in param.getRefPlayerBySeat(0u).tehai)
                        {
                                if (param.isDora(p, false))
                                {
                                        dora_num ++;
                                }
                        }

                        return dora_num;
                }

                //手高の判定
                //3シャンテン以下。
                private bool checkForHaipaiTakaite()
                {
                        GameParameters gParam = Manager.GameParam;
                        GameParameters.ShantenNumInfo sInfo = gParam.getMyLatestShantenInfo();
                        // An unknown shanten or one above 3 rules the hand out before any tiles
                        // are counted.
                        if (sInfo == null || sInfo.m_shanten > 3)
                        {
                                return false;
                        }

                        PlayerBase pData = gParam.getRefPlayerBySeat(0u);
                        if (pData == null)
                        {
                                return false;
                        }

                        int manzu = 0;
                        int souzu = 0;
                        int pinzu = 0;
                        // Only the three number suits are tallied; a tile that is none of manzu,
                        // souzu or pinzu adds to no count.
                        foreach (PaiData p in pData.tehai.GetTehai())
                        {
                                if (Utility.IS_MANZU(p.paiNum))
                                {
                                        manzu++;
                                }
                                else if (Utility.IS_SOUZU(p.paiNum))
                                {
                                        souzu++;
                                }
                                else if (Utility.IS_PINZU(p.paiNum))
                                {
                                        pinzu++;
                                }
                        }

                        // Sorted largest first by the comparison b - a, then the top two counts
                        // are compared. Example: 8 manzu, 3 souzu, 2 pinzu sorts to 8, 3, 2 and 8
                        // - 3 = 5 passes; 7, 4, 1 gives 3 and fails.
                        List<int> numList = new List<int>() { manzu, souzu, pinzu };
                        numList.Sort((a, b) =>
                        {
                                return b - a;
                        });

                        //5以上差をつける必要がある
                        if (numList[0] - numList[1] < 5)
                        {
                                return false;
                        }

                        return true;
                }
                //役牌かつドラ牌の出現判定
                private bool checkForSyoubuDokoro()
                {
                        GameParameters gParam = Manager.GameParam;
                        GameParameters.ShantenNumInfo sInfo = gParam.getMyLatestShantenInfo();

                        // Same shanten ceiling of 3 as checkForHaipaiTakaite; a null info fails.
                        if (sInfo != null && sInfo.m_shanten <= 3)
                        {
                        }
                        else
                        {
                                return false;
                        }

                        PlayerBase pData = gParam.getRefPlayerBySeat(0u); ;
                        if (pData == null)
                        {
                                return false;
                        }

                        int yakuhaiDoraCount = 0;
                        Kaze baKaze = gParam.getBaKaze();
                        // Seat 0's own wind and the current round wind are both handed to
                        // isYakuhai for each tile.
                        Kaze kaze = pData.kaze;

                        // A tile must pass both isYakuhai and isDora; copies count separately, so
                        // two copies of one such tile already reach the threshold of 2.
                        foreach (PaiData p in pData.tehai.GetTehai())
                        {
                                //役牌かつドラ牌かどうか
                                if (!gParam.isYakuhai(p, baKaze, kaze))
                                {
                                        continue;
                                }
                                if (!gParam.isDora(p, false))
                                {
                                        continue;
                                }
                                yakuhaiDoraCount++;
                        }

                        if (yakuhaiDoraCount < 2)
                        {
                                return false;
                        }

                        return true;
                }
                //4,3シャンテンの判定
                private bool checkShanten34()
                {
                        GameParameters gParam = Manager.GameParam;
                        GameParameters.ShantenNumInfo sInfo = gParam.getMyLatestShantenInfo();

                        // True only for a shanten of exactly 3 or 4; null gives false.
                        if (sInfo == null || (sInfo.m_shanten != 3 && sInfo.m_shanten != 4))
                        {
                                return false;
                        }

                        return true;
                }
                //自分の風の条件判定
                private bool checkMyKaze(Kaze check_kaze)
                {
                        GameParameters gParam = Manager.GameParam;

                        GameParameters.SeatInfo myParam;
                        // Looks up seat 0's SeatInfo and compares its Kaze with the argument; a
                        // failed lookup returns false.
                        if (!gParam.TryGetSeatInfo(0u, out myParam))
                        {
                                //ありえませんね。。
                                return false;
                        }

                        if (myParam.Kaze != check_kaze)
                        {
                                return false;
                        }

                        return true;
                }
                //逆転条件から発声IDを取得
                private CVID getCvidFromGC(Game.GyakutenInfo.GC gc, bool is_oya, bool is_tumo, bool is_detail)
                {
                        // Stays CVID.NULL unless the index is inside both tables.
                        CVID ret_voice = CVID.NULL;

                        GyakutenVoiceData data;
                        // Row 0 corresponds to GC value 7, so (int)gc of 9 gives index 2, the
                        // third row. A value below 7, or 7 plus the table length or more, leaves
                        // ret_voice as CVID.NULL; both tables are length-checked because either
                        // may be read.
                        int index = (int)gc - 7;

                        if (index < 0)
                        {
                        }
                        else if (index >= gyakuten_voice_tbl_ko.Length)
                        {
                        }
                        else if (index >= gyakuten_voice_tbl_oya.Length)
                        {
                        }
                        else
                        {
                                if (is_oya)
                                {
                                        data = gyakuten_voice_tbl_oya[index];
                                }
                                else
                                {
                                        data = gyakuten_voice_tbl_ko[index];
                                }

                                // Tsumo picks tumo_detail or tumo by is_detail; ron always takes
                                // the ron column.
                                if (is_tumo)
                                {
                                        if (is_detail)
                                        {
                                                ret_voice = data.tumo_detail;
                                        }
                                        else
                                        {
                                                ret_voice = data.tumo;
                                        }
                                }
                                else
                                {
                                        ret_voice = data.ron;
                                }
                        }
                        return ret_voice;
                }

                //逆転条件の発声を出力するメンバ関数
                private CommentFuncResult setVoiceFromGyakutenInfo(bool is_oya, CommentFuncArgs param)
                {
                        GameParameters gParam = Manager.GameParam;

                        // A null GyakutenInfo gives no voice and no fallback.
                        Game.GyakutenInfo gyakuten_info = gParam.GetGyakutenInfo();

                        if (gyakuten_info == null)
                        {
                                return CommentFuncResult.Failed_InCheck;
                        }
                        
                        // The player's own tsumo condition is read once; the ron conditions are
                        // gathered per opponent type below.
                        Game.GyakutenInfo.GC tumo_gc = gyakuten_info.GetGyakutenCondition(GyakutenType.TUMO);
                        // Both bounds start at the opposite extremes of the GC values: the minimum
                        // at the largest value (GC_1HAN_30FU) and the maximum at the smallest
                        // (GC_4_YAKUMAN), so the scan below keeps the lowest and the highest
                        // value among the opponents' conditions.
                        Game.GyakutenInfo.GC ron_gc_min = Game.GyakutenInfo.GC.GC_1HAN_30FU;
                        Game.GyakutenInfo.GC ron_gc_max = Game.GyakutenInfo.GC.GC_4_YAKUMAN;
                        GyakutenType ron_max_gt = GyakutenType.MAX;
                        // Types for which isNoneData is true are skipped. If all are, ron_gc_min
                        // stays GC_1HAN_30FU, ron_gc_max stays GC_4_YAKUMAN and ron_max_gt stays
                        // MAX. The comparisons are strict, so on a tie ron_max_gt keeps the
                        // earlier type, starting from SHIMOCHA_RON.
                        for (GyakutenType i = GyakutenType.SHIMOCHA_RON; i < GyakutenType.MAX; ++i)
                        {
                                if (gyakuten_info.isNoneData(i))
                                {
                                        continue;
                                }

                                Game.GyakutenInfo.GC gc = gyakuten_info.GetGyakutenCondition(i);

                                if (gc < ron_gc_min)
                                {
                                        ron_gc_min = gc;
                                }
                                if (gc > ron_gc_max)
                                {
                                        ron_gc_max = gc;
                                        ron_max_gt = i;
                                }
                        }

                        // True only with four players; it picks the tumo_detail column and also
                        // changes the single-voice test in getVoiceListFromGyakutenInfo.
                        bool is_detail = false;

                        if (Rule.GetPlayers() == 4)
                        {
                                is_detail = true;
                        }

                        // ron_gc_min, the smallest GC value among the opponents, is what
                        // getVoiceListFromGyakutenInfo receives as its gc_ron_max parameter.
                        List<CVID> voice_list = getVoiceListFromGyakutenInfo(is_oya, tumo_gc, ron_gc_min, is_detail);

                        if (voice_list.Count > 0)
                        {
                                for (int i = 0; i < voice_list.Count; i++)
                                {
                                        // Each voice must be loaded just before its own request. A
                                        // failure at the second or a later voice returns
                                        // Failed_InCheck after the earlier voices in the list were
                                        // already requested.
                                        if (!Manager.IsVoiceLoaded(voice_list[i]))
                                        {
                                                return CommentFuncResult.Failed_InCheck;
                                        }
                                        // GYAKUTEN_VOICE_INTERVAL, 1/15 or about 0.0667, is passed
                                        // as both the second and the fourth argument, where the
                                        // other checks pass 0.0f through
                                        // RequestVoice_WithLoadCheck.
                                        if (!Manager.RequestVoice(voice_list[i], GYAKUTEN_VOICE_INTERVAL, param.m_flag, GYAKUTEN_VOICE_INTERVAL))
                                        {
                                                return CommentFuncResult.Failed_InCheck;
                                        }

                                        // b7 is cleared after the first request, so only the first
                                        // voice of the list goes out with b7 if the entry carried
                                        // it (func_177 and func_188 both do); later voices are
                                        // requested without it.
                                        param.m_flag &= ~TalkEntryFlag.b7;
                                }

                                // Returns OK directly once every voice in the list has been
                                // requested.
                                return CommentFuncResult.OK;
                        }


                        //逆転条件から発声を決定

                        if (ron_gc_max == Game.GyakutenInfo.GC.GC_1_MANGAN)
                        {//これだけ特殊
                                // Reached only when the list is empty. If the largest GC among the
                                // opponents is exactly GC_1_MANGAN, the voice names the opponent
                                // type that first reached it: shimocha, toimen or kamicha. Any
                                // other ron_max_gt, including MAX, leaves NULL and falls through
                                // to the tsumo test.
                                CVID ret_voice = CVID.NULL;
                                switch (ron_max_gt)
                                {
                                        case GyakutenType.SHIMOCHA_RON: ret_voice = CVID.C_SUF_TENBOU_TOP_MANGAN_CHOKUGEKI_SHIMOCHA; break;
                                        case GyakutenType.TOIMEN_RON: ret_voice = CVID.C_SUF_TENBOU_TOP_MANGAN_CHOKUGEKI_TOIMEN; break;
                                        case GyakutenType.KAMICHA_RON: ret_voice = CVID.C_SUF_TENBOU_TOP_MANGAN_CHOKUGEKI_KAMICHA; break;
                                }
                                
                                if (ret_voice != CVID.NULL)
                                {
                                        return Manager.RequestVoice_WithLoadCheck(ret_voice, 0.0f, param.m_flag);
                                }
                        }
                        // Last fallback: a tsumo condition of exactly GC_HANEMAN gives the haneman
                        // tsumo voice; anything else ends in Failed_InCheck.
                        if (tumo_gc == Game.GyakutenInfo.GC.GC_HANEMAN)
                        {
                                return Manager.RequestVoice_WithLoadCheck(CVID.C_SUF_TENBOU_TOP_HANEMAN_TSUMO, 0.0f, param.m_flag);
                        }

                        return CommentFuncResult.Failed_InCheck;
                }


                //逆転条件の発声IDのリスト作成
                private List<CVID> getVoiceListFromGyakutenInfo(bool is_oya, Game.GyakutenInfo.GC gc_tumo, Game.GyakutenInfo.GC gc_ron_max, bool is_detail)
                {
                        // Three cases give an empty list: gc_tumo below GC_HANEMAN, gc_ron_max
                        // below GC_HANEMAN, or gc_tumo equal to GC_HANEMAN while gc_ron_max is
                        // not. Example: tsumo at GC_HANEMAN and ron above it takes the third case,
                        // so the caller goes on to its direct-hit and haneman tsumo fallbacks.
                        List<CVID> cvid_list = new List<CVID>();

                        if (gc_tumo < Game.GyakutenInfo.GC.GC_HANEMAN)
                        {
                        }
                        else if (gc_ron_max < Game.GyakutenInfo.GC.GC_HANEMAN)
                        {
                        }
                        else if (gc_tumo == Game.GyakutenInfo.GC.GC_HANEMAN && gc_ron_max != Game.GyakutenInfo.GC.GC_HANEMAN)
                        {
                        }
                        else
                        {
                                // A single voice is used when the tsumo and ron conditions are
                                // equal and, with is_detail, the condition is not above
                                // GC_1_MANGAN; otherwise four voices are built: tsumo lead-in,
                                // tsumo voice, ron lead-in, ron voice.
                                bool is_include_tumo_only = true;
                                if (gc_tumo != gc_ron_max)
                                {
                                        is_include_tumo_only = false;
                                }
                                if (is_detail && (gc_tumo > Game.GyakutenInfo.GC.GC_1_MANGAN))
                                {
                                        is_include_tumo_only = false;
                                }

                                if (is_include_tumo_only)
                                {
                                        // Example: both conditions at GC_1_MANGAN with four
                                        // players gives one voice, the ron column of that GC's
                                        // row. Both at a value above GC_1_MANGAN with four players
                                        // gives the four-voice form, with the tumo_detail column
                                        // supplying the second voice.
                                        cvid_list.Add(getCvidFromGC(gc_ron_max, is_oya, false, false));
                                }
                                else
                                {
                                        cvid_list.Add(CVID.C_SUF_TUMO_NARA);
                                        cvid_list.Add(getCvidFromGC(gc_tumo, is_oya, true, is_detail));
                                        cvid_list.Add(CVID.C_SUF_RON_NARA);
                                        cvid_list.Add(getCvidFromGC(gc_ron_max, is_oya, false, is_detail));
                                }

                        }

                        return cvid_list;
                }



                //------------------------------------------
                //IJudgeBase継承メソッド
                //------------------------------------------

                public CommentTalkList[] TalkList
		{
			// Returns the array this instance holds, so changes made through it are seen by later
			// calls on the same instance.
			get { return m_talk_list; }
		}

                /// <summary>
                /// Runs one opening pass: KAIMAKU_KYOKU first, then at most one main flow from the
                /// else-if chain, then TSUNAGI, then StartVoice.
                /// </summary>
                public void CallCommentaryOpening()
                {
                        //最初は常にコメントする
                        Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.KAIMAKU_KYOKU, TalkCategorySub.MAX, true);

                        // The chain tries SELF_INTRODUCTION_START, SPECIAL_HAIPAI_START,
                        // TENBOU_OUTRANCE, GOOD_HAIPAI_START, LAST_KYOKU_POSSITIVE_START,
                        // TENBOU_PROVISIONAL_TOP, TENBOU_PROVISIONAL_2ND3RD4TH and COMMON in that
                        // order. A flow is called only if its IsPlay gate is true, and the chain
                        // stops at the first call that does not return SubFlowResult.Failed.
                        // Example: in a replay IsPlay_A01 is false, so SELF_INTRODUCTION_START is
                        // skipped and SPECIAL_HAIPAI_START, whose gate is always true, is tried
                        // next.
                        if (IsPlay_A01() && Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.SELF_INTRODUCTION_START, TalkCategorySub.MAX, true) != SubFlowResult.Failed)
                        {
                        }
                        else if (IsPlay_A02() && Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.SPECIAL_HAIPAI_START, TalkCategorySub.MAX, true) != SubFlowResult.Failed)
                        {
                        }
                        else if (IsPlay_A03() && Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.TENBOU_OUTRANCE, TalkCategorySub.MAX, true) != SubFlowResult.Failed)
                        {
                        }
                        else if (IsPlay_A04() && Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.GOOD_HAIPAI_START, TalkCategorySub.MAX, true) != SubFlowResult.Failed)
                        {
                        }
                        else if (IsPlay_A05() && Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.LAST_KYOKU_POSSITIVE_START, TalkCategorySub.MAX, true) != SubFlowResult.Failed)
                        {
                        }
                        else if (IsPlay_A06() && Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.TENBOU_PROVISIONAL_TOP, TalkCategorySub.MAX, true) != SubFlowResult.Failed)
                        {
                        }
                        else if (IsPlay_A07() && Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.TENBOU_PROVISIONAL_2ND3RD4TH, TalkCategorySub.MAX, true) != SubFlowResult.Failed)
                        {
                        }
                        else if (IsPlay_A08() && Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.COMMON, TalkCategorySub.MAX, true) != SubFlowResult.Failed)
                        {
                        }

                        // TSUNAGI is called after the chain whatever its outcome, and its result
                        // is ignored.
                        Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.TSUNAGI, TalkCategorySub.MAX, true);


                        // Comes after every CallSubFlowCommentary of this pass, so it follows
                        // every voice request the checks made.
                        Manager.StartVoice();
                }

                //------------------------
                //サブフローAの各条件判定
                //------------------------
                //主人公がリプレイ映像でないか
                private bool IsPlay_A01()
                {
                        // False in a replay as reported by SpAPI.IsReplayGSE; IsPlay_A05,
                        // IsPlay_A06 and IsPlay_A07 use the same test.
                        bool ret = true;

                        //リプレイ映像ではない
                        if (SpAPI.IsReplayGSE())
                        {
                                ret = false;
                        }
                        return ret;
                }

                //サブフローA-条件なし
                private bool IsPlay_A02()
                {
                        // Always true, so SPECIAL_HAIPAI_START is tried whenever
                        // SELF_INTRODUCTION_START was skipped or returned Failed.
                        return true;
                }

                //オーラスの場合
                private bool IsPlay_A03()
                {
                        // Each test can only clear ret and none returns early, so all three
                        // conditions must hold: all-last checking enabled, all-last, and not a
                        // one-kyoku rule.
                        bool ret = true;

                        GameParameters gParam = Manager.GameParam;

                        if (!gParam.IsAllLastCheckEnable())
                        {
                                ret = false;
                        }
                        if (!gParam.IsAllLast())
                        {
                                ret = false;
                        }

                        //一局のみであれば、流さない
                        if (GameModeUtil.Is1KyokuRule())
                        {
                                ret = false;
                        }

                        return ret;
                }

                private bool IsPlay_A04()
                {
                        // Always true; whether GOOD_HAIPAI_START speaks is decided by
                        // func_h_good_haipai's own hand tests.
                        return true;
                }
        
                //--サブフローC

                //主人公がリプレイ映像でないか
                private bool IsPlay_A05()
                {
                        // Not-replay gate for LAST_KYOKU_POSSITIVE_START.
                        bool ret = true;

                        if (SpAPI.IsReplayGSE())
                        {
                                ret = false;
                        }
                        return ret;
                }

                //主人公がリプレイ映像でないか
                private bool IsPlay_A06()
                {
                        // Not-replay gate for TENBOU_PROVISIONAL_TOP; func_h_genzai_top_jicha
                        // repeats the replay test itself.
                        bool ret = true;

                        if (SpAPI.IsReplayGSE())
                        {
                                ret = false;
                        }
                        return ret;
                }

                //主人公がリプレイ映像でないか
                private bool IsPlay_A07()
                {
                        // Not-replay gate for TENBOU_PROVISIONAL_2ND3RD4TH.
                        bool ret = true;

                        if (SpAPI.IsReplayGSE())
                        {
                                ret = false;
                        }
                        return ret;
                }

                //サブフローA-条件なし
                private bool IsPlay_A08()
                {
                        // Always true, so COMMON is the last flow tried when every earlier one was
                        // skipped or returned Failed.
                        return true;
                }

	}

}
