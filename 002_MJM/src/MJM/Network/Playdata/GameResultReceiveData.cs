/*
 * Holds the decoded reply to a game-result upload: a status code plus optional per-feature
 * sections (chips, Dani, HighDani, rating, border, league, tournament, bonuses, events), each a
 * nested type. The types only carry values; none of them parse or validate input, and a section
 * left null means the reply did not include it. Older sections use public mutable fields, while
 * newer ones take every value through a constructor into readonly fields and never change
 * afterwards. Most types override ToString to produce either readable lines or JSON-like text, and
 * the top-level ToString stitches a subset of the sections together for logging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Prj;

namespace MJM.Network.Playdata
{
	/// <summary>
	/// Top-level result object. StatusCode and the first five sections are plain fields with no
	/// initializer, while the later optional sections start as null so that an absent section can
	/// be detected with a null check.
	/// </summary>
	public class GameResultReceiveData
	{
		public UploadGameResultStatusCode StatusCode;

		public MJChipData	MJChip;
		public DaniData		Dani;
		public HighDaniData HighDani;
		public RatingData	Rating;
		public BorderData	Border;

		/// <summary>
		/// Declared with a nullable type, so it stays null when the reply carries no event result.
		/// </summary>
		public MJM.Event.EventSyumokuResult?	Event = null;
		public CardData				Card = null;
		public TicketData			Ticket = null;

		/// <summary>
		/// ToString joins these strings end to end with no separator.
		/// </summary>
		public string[]				Degree;
        public string ForceResultMessage; //強制Result案内メッセージ

        //宣伝ダイアログ表示
        public ReviewDialogData Review = null;

        public MessageData GenericMessage = null;

        /// <summary>
        /// 純位結果データ
        /// </summary>
        public MileageResultData MileageResult = null;


        /// <summary>
        /// 特別モード
        /// </summary>
        public SpecialModeResultData SpecialModeResult = null;

		// My League
		public LeagueData League = null;

        // ダブルアップ
        public DoubleupResultData DoubleupResult = null;

		// トーナメント
		public TournamentV2ResultData TournamentV2Result = null;

        // 一局決め
        public IkkyokuResultData IkkyokuResult = null;

        // 段位ボーナス
        public DaniBonusResultData DaniBonusResult = null;

        // 通貨イベント
        public CurrencyEventResultData CurrencyEventResult = null;

        // メダルイベント
        public MedalEventResultData MedalEventResult = null;

		/// <summary>
		/// Builds a multi-line dump covering only the status code, MJChip, Dani, HighDani, Rating,
		/// Border, Degree, DaniBonusResult, CurrencyEventResult and MedalEventResult; Event, Card,
		/// Ticket, League, tournament and the other sections are not printed here.
		/// </summary>
		public override string ToString ()
		{
			// Concatenates Degree without separators, e.g. {"A", "B"} gives "AB"; a null array
			// leaves the text empty.
			string degree = string.Empty;
			if ( Degree != null ) {
				foreach ( string element in Degree ) {
					degree += element;
				}
			}

			// Placeholder numbers do not follow argument order: StatusCode ({5}) is printed first,
			// then MJChip, Dani, HighDani ({6}), Rating, Border, degree, and the three bonus/event
			// sections. A null section becomes an empty line, whether passed as string.Empty or as
			// null, because string.Format writes null arguments as empty text.
			return string.Format ( "=====GameResultReceiveData Begin=====\n{5}\n{0}\n{1}\n{6}\n{2}\n{3}\ndegree:{4}\n{7}\n{8}\n{9}\n=====GameResultReceiveData End=====",
				MJChip != null ? MJChip.ToString() : string.Empty,
				Dani != null ? Dani.ToString () : string.Empty,
				Rating != null ? Rating.ToString () : string.Empty,
				Border != null ? Border.ToString () : string.Empty,
				degree, StatusCode, HighDani != null ? HighDani.ToString () : null,
                DaniBonusResult != null ? DaniBonusResult.ToString() : null,
                CurrencyEventResult != null ? CurrencyEventResult.ToString() : null,
                MedalEventResult != null ? MedalEventResult.ToString() : null
			);
		}

		/// <summary>
		/// Chip and gold totals before and after the game, with the chip gain split into per-game
		/// and border parts.
		/// </summary>
		public class MJChipData
		{
			public int		BeforeChipNum;
			public int		AfterChipNum;
			/// <summary>
			/// ToString reads indices 0 to 3 directly, so this array must be non-null and have at
			/// least four entries or ToString throws.
			/// </summary>
			public int[]	AddChipByGame;
			public int		AddChipByBorder;
			public int		BeforeGoldNum;
			public int		AfterGoldNum;

			public override string ToString ()
			{
				// Each added amount is preceded by a sign picked from its value: "+" for zero and
				// above, e.g. AddChipByBorder 0 prints as "+0".
				return string.Format ( "MJChip {0} -> {1} (byGame:[{2}{3}, {4}{5}, {6}{7}, {8}{9}], byBorder:{10}{11})\nGOLD {12} -> {13}",
					BeforeChipNum,
					AfterChipNum,
					AddChipByGame[0] >= 0 ? "+" : "-", AddChipByGame[0],
					AddChipByGame[1] >= 0 ? "+" : "-", AddChipByGame[1],
					AddChipByGame[2] >= 0 ? "+" : "-", AddChipByGame[2],
					AddChipByGame[3] >= 0 ? "+" : "-", AddChipByGame[3],
					AddChipByBorder   >= 0 ? "+" : "-", AddChipByBorder,
					BeforeGoldNum,
					AfterGoldNum
				);
			}
		}

		/// <summary>
		/// Dani state before and after the game with experience values and the border list used to
		/// show promotion and demotion points.
		/// </summary>
		public class DaniData
		{
			public DaniLevel BeforeDani;
			public DaniLevel AfterDani;

			public int BeforeExp;
			public int AfterExp;
			/// <summary>
			/// ToString calls Select on this array, so it must be non-null there; each border is
			/// printed on its own line.
			/// </summary>
			public Border[] Borders;
			public int AddExp;
			/// <summary>
			/// Two-dimensional table; ToString prints only its first-dimension length, e.g. a
			/// 4-by-3 array prints "RankExps : 4", and a null array makes ToString throw.
			/// </summary>
			public int[,] RankExps;
			public bool IsCap;
			public bool IsNoChangeExp;
			/// <summary>
			/// Refers to the HighDaniData.Border type through RankupHighDaniData, linking this
			/// section to the HighDani border layout; a null value prints as empty text.
			/// </summary>
			public RankupHighDaniData RankupHigh;

			public override string ToString ()
			{
				return string.Format ( "Dani {0} -> {1}, DaniExp {2} -> {3} ({4}{5})\n{6}\nRankExps : {7}\nIsCap : {8}\nIsNoChangeExp : {9}\nRankupHigh : {10}",
					BeforeDani, AfterDani,
					BeforeExp, AfterExp, AddExp >= 0 ? "+" : "-", AddExp,
					PrjStringUtil.ConcatWithDelimiter ( Borders.Select ( ( b ) => { return b.ToString(); } ), "\n" ),

					RankExps.GetLength ( 0 ),
					IsCap,
					IsNoChangeExp,
					RankupHigh
				);
			}

			/// <summary>
			/// Name with promotion and demotion values, printed as "Name : Promotion ~ Demotion".
			/// </summary>
			public class Border
			{
				public string Name;
				public int    Promotion;
				public int    Demotion;

				public override string ToString ()
				{
					return string.Format ( "{0} : {1} ~ {2}",
						Name, Promotion, Demotion
					);
				}
			}

			/// <summary>
			/// Holds a HighDaniData.Border plus two counts; its ToString writes JSON-like text
			/// where Border is inserted through that border's own ToString.
			/// </summary>
			public class RankupHighDaniData
			{
				public int StartGenkyuNum;
				public HighDaniData.Border Border;
				public int GenToExpRatio;

				public override string ToString ()
				{
					// Doubled braces in the verbatim string produce literal "{" and "}", and
					// doubled quotes produce literal quotes.
					return string.Format ( @"{{""StartGenkyuNum"" : {0}, ""Border"" : {1}, ""GenToExpRatio"" : {2}}}",
						StartGenkyuNum, Border, GenToExpRatio
					);
				}
			}
		}

		/// <summary>
		/// HighDani counterpart of DaniData, tracking Water and Gen values before and after the
		/// game plus optional sub-results chosen by ResultType.
		/// </summary>
		public class HighDaniData
		{
			public DaniLevel BeforeDani;
			public DaniLevel AfterDani;

			public int BeforeWater;
			public int AfterWater;
			public int AddWater;

			public int BeforeGen;
			public int AfterGen;
			public int AddGen;

			/// <summary>
			/// Result kind; the three nullable sub-result fields below are separate slots, and
			/// ToString prints every one of them whatever this value is.
			/// </summary>
			public Result.HighDaniEvent.ResultType ResultType;
			/// <summary>
			/// Each of these optional sub-results is null unless the reply included it; ToString
			/// writes the literal text null for a missing one.
			/// </summary>
			public HendoData DaniExpHendo = null;
			public SoudatsuData DaniExpSoudatsu = null;
			public SoudatsuSPData DaniExpSoudatsuSP = null;
			/// <summary>
			/// Joined with "," by PrjStringUtil.ConcatWithDelimiter and wrapped in square brackets
			/// in ToString.
			/// </summary>
			public Border[] Borders;

            public int SaikyouiInnerGen;
            public int SaikyouiOuterGen;

			/// <summary>
			/// Reuses DaniData.Border rather than this class's Border, so it carries the plainer
			/// border shape.
			/// </summary>
			public RankdownNormalDaniData RankdownNormal = null;

			public bool IsCap;
			public bool IsNoChangeExp;

			public override string ToString ()
			{
				// Produces JSON-like text: enum values and ResultType are inserted inside quotes,
				// nested sections through their own ToString, and the two flags go through
				// NetworkUtil.ToJsonBooleanString instead of bool's default formatting.
				return string.Format ( @"{{""BeforeDani"" : ""{0}"", ""AfterDani"" : ""{1}"", ""BeforeWater"" : {2}, ""AfterWater"" : {3}, ""AddWater"" : {4}, ""BeforeGen"" : {5}, ""AfterGen"" : {6}, ""AddGen"" : {7}, ""ResultType"" : ""{8}"", ""DaniExpHendo"" : {9}, ""DaniExpSoudatsu"" : {10}, ""DaniExpSoudatsuSP"" : {11}, ""Borders"" : [{12}], ""RankdownNormal"" : {13}, ""IsCap"" : {14}, ""IsNoChangeExp"" : {15}, ""SaikyouiInnerGen"" : {16}, ""SaikyouOuterGen"" : {17}}}",
					BeforeDani, AfterDani, BeforeWater, AfterWater, AddWater, BeforeGen, AfterGen, AddGen,
					ResultType, DaniExpHendo != null ? DaniExpHendo.ToString () : "null",
					DaniExpSoudatsu != null ? DaniExpSoudatsu.ToString () : "null",
					DaniExpSoudatsuSP != null ? DaniExpSoudatsuSP.ToString () : "null",
					PrjStringUtil.ConcatWithDelimiter ( Borders, "," ),
					RankdownNormal != null ? RankdownNormal.ToString () : "null",
					NetworkUtil.ToJsonBooleanString ( IsCap ),
					NetworkUtil.ToJsonBooleanString ( IsNoChangeExp ),
                    SaikyouiInnerGen,
                    SaikyouiOuterGen
				);
			}

			/// <summary>
			/// Wraps a single int array, printed inside square brackets under the key RankWater.
			/// </summary>
			public class HendoData
			{
				public int[] RankWater;
				public override string ToString ()
				{
					return string.Format ( @"{{""RankWater"" : [{0}]}}",
						PrjStringUtil.ConcatWithDelimiter ( RankWater, ",")
					);
				}
			}
			/// <summary>
			/// Groups a bool array, one int and an int array; ToString writes each into its own
			/// brace pair, in that order.
			/// </summary>
			public class SoudatsuData
			{
				public bool[] Flag;
				public int RankDiffGen;
				public int[] RankDiffWater;

				public override string ToString ()
				{
					return string.Format ( @"{{""Flag"" : [{0}]}},{{""RankDiffGen"" : [{1}]}},{{""RankDiffWater"" : [{2}]}} ",
						PrjStringUtil.ConcatWithDelimiter ( Flag, "," ),
						RankDiffGen,
						PrjStringUtil.ConcatWithDelimiter ( RankDiffWater, "," )
					);
				}
			}

			/// <summary>
			/// Wraps a single int array, printed inside square brackets under the key RankGen.
			/// </summary>
			public class SoudatsuSPData
			{
				public int[] RankGen;

				public override string ToString ()
				{
					return string.Format ( @"{{""RankGen"" : [{0}]}}",
						PrjStringUtil.ConcatWithDelimiter ( RankGen, "," )
					);
				}
			}

			/// <summary>
			/// Same first three members as DaniData.Border plus two extra counts; it is a separate
			/// type, not derived from that one, so the two cannot be used in place of each other.
			/// </summary>
			public class Border
			{
				public string Name;
				public int    Promotion;
				public int    Demotion;
				public int    InnerGenkyuNum; //キリ番の張り付いている下げる限界
				public int    OuterGenkyuNum; //ゲームの進む限界

				public override string ToString ()
				{
					return string.Format ( @"{{""Name"" : ""{0}"", ""Promotion"" : {1}, ""Demotion"" : {2}, ""InnerGenkyuNum"" : {3}, ""OuterGenkyuNum"" : {4}}}",
						Name, Promotion, Demotion, InnerGenkyuNum, OuterGenkyuNum
					);
				}
			}

			/// <summary>
			/// Experience change for the RankdownNormal case, reusing the DaniData.Border type for
			/// its border list.
			/// </summary>
			public class RankdownNormalDaniData
			{
				public DaniData.Border[] Borders;
				public int BeforeExp;
				public int AfterExp;
				public int AddExp;
				public int GenToExpRatio;

				public override string ToString ()
				{
					return string.Format ( @"{{""Borders"" : ""[{0}]"", ""BeforeExp"" : {1}, ""AfterExp"" : {2}, ""AddExp"" : {3}, ""GenToExpRatio"" : {4}}}",
						PrjStringUtil.ConcatWithDelimiter ( Borders, "," ),
						BeforeExp,
						AfterExp,
						AddExp,
						GenToExpRatio
					);
				}
			}
		}

		/// <summary>
		/// Rating before and after the game, printed as "Rating before -&gt; after".
		/// </summary>
		public class RatingData
		{
			public int BeforeRating;
			public int AfterRating;

			public override string ToString ()
			{
				return string.Format ( "Rating {0} -> {1}",
					BeforeRating, AfterRating
				);
			}
		}

		/// <summary>
		/// Progress toward a border over a fixed number of games, with score history, sums, bests,
		/// chip rewards and clear counts.
		/// </summary>
		public class BorderData
		{
			public int BorderGameNum;
			public int NowGameNum;
			public int BeforeSumScore;
			/// <summary>
			/// ToString calls Select on this array, so it must be non-null there; each entry gives
			/// one "History GameNum : Score" line.
			/// </summary>
			public ScoreHistory[] History;
			public int AfterSumScore;
			public int BeforeBestScore;
			public int AfterBestScore;
			public int AddChip;
			public int Border;
			public int NowClearNum;
			public int BorderClearLimit;
			public int BorderAddChip;
			public bool IsExceededClearLimit;
			public string ScoreCancelKey;

			public override string ToString ()
			{
				// Prints progress as "Now/Border", e.g. NowGameNum 3 and BorderGameNum 10 give
				// "Border 3/10", followed by the history lines and the remaining fields.
				return string.Format ( "Border {0}/{1}\n{2}\nSum {3} -> {4}\nBest {5} -> {6}\nAddChip {7}, Border {8}\nClear {9}/{10}\nReward {11}\nIsExceededClearLimit {12}\nScoreCancelKey {13}",
					NowGameNum, BorderGameNum,
					PrjStringUtil.ConcatWithDelimiter ( History.Select ( ( hist ) => { return hist.ToString(); } ), "\n" ),
					BeforeSumScore, AfterSumScore,
					BeforeBestScore, AfterBestScore,
					AddChip,
					Border,
					NowClearNum, BorderClearLimit, BorderAddChip,
					IsExceededClearLimit, ScoreCancelKey
				);
			}

			public class ScoreHistory
			{
				public int GameNum;
				public int Score;

				public override string ToString ()
				{
					return string.Format ( "History {0} : {1}",
						GameNum, Score
					);
				}
			}
		}

		/// <summary>
		/// Card section: the card header and the rewards granted with it.
		/// </summary>
		public class CardData
		{
			/// <summary>
			/// Shared shape for card rewards so one array can hold both reward kinds.
			/// </summary>
			public interface IRewardData
			{
				Item.RewardData RewardData { get; set; }
			}

			public class CommonRewardData : IRewardData
			{
				public Item.RewardData RewardData { get; set; }
			}

			/// <summary>
			/// Adds the bingo line number to the common reward payload.
			/// </summary>
			public class BingoRewardData : IRewardData
			{
				public Item.RewardData RewardData { get; set; }
				public int BingoLineNo { get; set; }
			}

			public MJM.CardItem.CardItemHeader	CardItem;
			/// <summary>
			/// Elements are typed by the interface; code that needs BingoLineNo must check for
			/// BingoRewardData first.
			/// </summary>
			public IRewardData[]			Rewards;
		}

		/// <summary>
		/// Ticket usage for the game, as auto-properties with no logic.
		/// </summary>
		public class TicketData
		{
			public bool					IsUseTicket				{ get; set; }
			public Item.TicketImageType	UseTicketImageType		{ get; set; }
			public int					UseTicketNum			{ get; set; }
		}

		/// <summary>
		/// Flag and text for the review dialog; there is no ToString, so the top-level dump leaves
		/// it out.
		/// </summary>
		public class ReviewDialogData
		{
			public bool ShowDialog;
			public string DialogMessage;
		}

		/// <summary>
		/// Messages paired with the result step after which each should be shown.
		/// </summary>
		public class MessageData
		{
			/// <summary>
			/// メッセージ出力タイミング
			/// </summary>
			public enum Sequence
			{
				/// <summary>
				/// Zero value, which is also the default of an unassigned Sequence.
				/// </summary>
				Unknown = 0,
				AfterRankResult,          // 順位結果処理後
				AfterGenkyuResult,        // 原点結果処理後
				AfterChipResult,          // チップ結果処理後
				AfterDaniResult,          // 段位結果処理後
				AfterScoreResult,         // スコア結果処理後
				AfterCardResult,          // カード結果処理後
				AfterEventResult,         // イベント結果処理後
				AfterEnemyChallengeResult,// 強敵挑戦結果処理後
				AfterMagStatusResult,     // マガジン表紙結果処理後
				AfterMileageResult,       // マイルリザルト処理後
				AfterSpModeResult,        // 特別モード結果処理後
				AfterLeagueResult,        // ランキングリーグ結果処理後
				AfterDoubleUpResult,      // ダブルアップリーグ結果処理後
				AfterTournamentResult,    // トーナメント結果処理後
				AfterIkkyokuResult,       // 一局決め結果処理後
				AfterTreasureChanceResult,// 宝箱チャンス結果処理後
				/// <summary>
				/// Members from AfterRankResult to here take implicit values 1 to 17 in declaration
				/// order; inserting a member between them renumbers every later one, while Finish
				/// stays pinned at 100.
				/// </summary>
				AfterDaniBonusResult,	  // 段位ボーナス結果処理後

				/// <summary>
				/// 終了通知
				/// </summary>
				Finish = 100,
			}

			/// <summary>
			/// Each tuple pairs a Sequence step with the message text for it; entries with the same
			/// step are allowed since a List does not enforce uniqueness.
			/// </summary>
			public List<Prj.Tuple<Sequence, string>> Messages;
		}


		/// <summary>
		/// ゲームの結果、加算される純位ポイント
		/// </summary>
		public class MileageResultData
		{
			/// <summary>
			/// Readonly fields, set only by the constructor, so an instance never changes after
			/// creation.
			/// </summary>
			public readonly int BeforeMileage;
			public readonly int AfterMileage;
			public readonly int TopMileageBonus;
			public readonly MemberRank BeforeMemberRank;
			public readonly MemberRank AfterMemberRank;
			/// <summary>
			/// Copies the five values straight into the readonly fields with no checking.
			/// </summary>
			public MileageResultData(int beforeMileage, int afterMileage, int topMileageBonus, MemberRank beforeMemberRank, MemberRank afterMemberRank)
			{
				this.BeforeMileage = beforeMileage;
				this.AfterMileage = afterMileage;
				this.TopMileageBonus = topMileageBonus;
				this.BeforeMemberRank = beforeMemberRank;
				this.AfterMemberRank = afterMemberRank;
			}

			/// <summary>
			/// Member ranks are cast to int, so the text shows their numeric enum values, not
			/// names.
			/// </summary>
			public override string ToString()
			{
				return string.Format(
					@"{{""before_mileage"":{0}, ""after_mileage"":{1}, ""top_mileage_bonus"":{2}, ""before_member_rank"":{3}, ""after_member_rank"":{4}}}",
					this.BeforeMileage,
					this.AfterMileage,
					this.TopMileageBonus,
					(int)this.BeforeMemberRank,
					(int)this.AfterMemberRank
				);
			}
		}


		/// <summary>
		/// 特別モード用の結果
		/// </summary>
		public class SpecialModeResultData
		{
			/// <summary>
			/// Fixed-at-construction result for the special mode: game count, user score, score
			/// spread data and two variation values.
			/// </summary>
			public readonly int RegulationGameNum;
			/// <summary>
			/// A struct, so it can never be null; ToString prints it directly without a null check,
			/// unlike Bunpu.
			/// </summary>
			public readonly UserScoreData UserScore;
			public readonly BunpuData Bunpu;
			public readonly int ScoreVariation;
			public readonly int BestScoreVariation;

			public SpecialModeResultData(int regulationGameNum, UserScoreData userScore, BunpuData bunpu, int scoreVariation, int bestScoreVariation)
			{
				this.RegulationGameNum = regulationGameNum;
				this.UserScore = userScore;
				this.Bunpu = bunpu;
				this.ScoreVariation = scoreVariation;
				this.BestScoreVariation = bestScoreVariation;
			}

			/// <summary>
			/// Bunpu prints as the literal text null when missing; UserScore is inserted through
			/// its own ToString.
			/// </summary>
			public override string ToString()
			{
				return string.Format(
					@"{{""regulation_game_num"":{0}, ""user_score"":{1}, ""bunpu"":{2}, ""score_variation"":{3}, ""best_score_variation"":{4}}}",
					this.RegulationGameNum,
					this.UserScore,
					this.Bunpu == null ? "null" : this.Bunpu.ToString(),
					this.ScoreVariation,
					this.BestScoreVariation
				);
			}

			/// <summary>
			/// Value type holding the user's totals and score history; copies of it share the same
			/// ScoreHistory array.
			/// </summary>
			public struct UserScoreData
			{
				public readonly int TotalGames;
				public readonly int CurrentScore;
				public readonly int BestScore;
				/// <summary>
				/// Stores the array reference passed in, so later changes to the caller's array
				/// show through here.
				/// </summary>
				public readonly int[] ScoreHistory;
				public readonly string UpdateTime;

				public UserScoreData(int totalGames, int currentScore, int bestScore, int[] scoreHistory, string updateTime)
				{
					this.TotalGames = totalGames;
					this.CurrentScore = currentScore;
					this.BestScore = bestScore;
					this.ScoreHistory = scoreHistory;
                    this.UpdateTime = updateTime;
				}

				/// <summary>
				/// Collects the fields into a Hashtable and encodes it with NewJSON.JsonEncode;
				/// Hashtable enumeration order is unspecified, so key order in the output is not
				/// fixed.
				/// </summary>
				public override string ToString()
				{
					var data = new System.Collections.Hashtable();
					data.Add("totalGames", this.TotalGames);
					data.Add("currentScore", this.CurrentScore);
					data.Add("bestScore", this.BestScore);
					data.Add("scoreHistory", this.ScoreHistory);
					data.Add("updateTime", this.UpdateTime);
					return NewJSON.JsonEncode(data);
				}
			}

			/// <summary>
			/// Score spread: range, counts per bucket, split points, named border scores and an
			/// update time.
			/// </summary>
			public class BunpuData
			{
				public readonly int MinScore;
				public readonly int MaxScore;
				public readonly int[] Distribution;
				public readonly int[] SplitScores;
				/// <summary>
				/// Inside BunpuData the name BorderData resolves to the nested struct below, not to
				/// GameResultReceiveData.BorderData, because the nearer nested type hides the outer
				/// one.
				/// </summary>
				public readonly BorderData[] Borders;
				public readonly string UpdateTime;

				public BunpuData(int minScore, int maxScore, int[] distribution, int[] splitScores, BorderData[] borders, string updateTime)
				{
					this.MinScore = minScore;
					this.MaxScore = maxScore;
					this.Distribution = distribution;
					this.SplitScores = splitScores;
					this.Borders = borders;
                    this.UpdateTime = updateTime;
				}

				/// <summary>
				/// Same Hashtable approach as UserScoreData.ToString, with Borders turned into an
				/// array of small name/score tables first.
				/// </summary>
				public override string ToString()
				{
					var data = new System.Collections.Hashtable();
					data.Add("minScore", this.MinScore);
					data.Add("maxScore", this.MaxScore);
					data.Add("distribution", this.Distribution);
					data.Add("splitScores", this.SplitScores);
					data.Add("updateTime", this.UpdateTime);
					// Select throws on a null source, so Borders must be non-null whenever
					// ToString is called.
					data.Add("borders", this.Borders.Select(b => {
						var hash = new System.Collections.Hashtable();
						hash.Add("name", b.Name);
						hash.Add("score", b.Score);
						return hash;
					}).ToArray());
					return NewJSON.JsonEncode(data);
				}

				/// <summary>
				/// Named score point in the spread; being a struct it is copied by value into
				/// arrays and projections.
				/// </summary>
				public struct BorderData
				{
					public readonly string Name;
					public readonly int Score;

					public BorderData(string name, int score)
					{
						this.Name = name;
						this.Score = score;
					}

					public override string ToString()
					{
						return string.Format(@"{{""name"":""{0}"", ""score"":{1}}}", this.Name, this.Score);
					}
				}
			}
		}


		/// <summary>
		/// ランキングリーグ用の結果
		/// </summary>
		public class LeagueData
		{
			/// <summary>
			/// League result with optional score and ranking parts, the grade, a time-limit message
			/// and a display-order flag.
			/// </summary>
			public GoodOrderScoreData GoodOrderScore;
			public RankingData Ranking;
			public LeagueGrade Grade;
			public string TimeLimitMessage;
			public bool IsShowRankingFirst;

			/// <summary>
			/// Missing parts print as the literal text null; Grade is cast to int so its numeric
			/// value appears.
			/// </summary>
			public override string ToString()
			{
				return string.Format(
					@"{{""good_order_score"":{0}, ""ranking"":{1}, ""grade"":{2}, ""time_limit_message"":""{3}"", ""is_show_ranking_first"":{4}}}",
					this.GoodOrderScore == null ? "null" : this.GoodOrderScore.ToString(),
					this.Ranking == null ? "null" : this.Ranking.ToString(),
					(int)this.Grade,
					this.TimeLimitMessage,
					this.IsShowRankingFirst
				);
			}
			
			/// <summary>
			/// Readonly score list for the league with the index of the current score and the
			/// best-score values.
			/// </summary>
			public class GoodOrderScoreData
			{
				public readonly int RegulationGameNum;
				public readonly int[] Scores;
				public readonly int CurrentScoreIndex;
				public readonly int BestScore;
				public readonly int BestScoreVariation;


				public GoodOrderScoreData(int regulationGameNum, int[] scores, int currentScoreIndex, int bestScore, int bestScoreVariation)
				{
					this.RegulationGameNum = regulationGameNum;
					this.Scores = scores;
					this.CurrentScoreIndex = currentScoreIndex;
					this.BestScore = bestScore;
					this.BestScoreVariation = bestScoreVariation;
				}

				/// <summary>
				/// BestScoreVariation is written under the key score_variation; Scores are joined
				/// with ", " inside square brackets.
				/// </summary>
				public override string ToString()
				{
					return string.Format(
						@"{{""regulation_game_num"":{0}, ""score_list"":[{1}], ""current_score_index"":{2}, ""best_score"":{3}, ""score_variation"":{4}}}",
						this.RegulationGameNum,
						PrjStringUtil.ConcatWithDelimiter(this.Scores, ", "),
						this.CurrentScoreIndex,
						this.BestScore,
						this.BestScoreVariation
					);
				}
			}

			/// <summary>
			/// Ranking snapshot with member info and the ranking lists before and after the game.
			/// </summary>
			public class RankingData
			{
				public readonly string BorderMessage;
				public readonly int LeftScoreForBorder;
				public readonly MemberData[] Members;
				public readonly RankingElement[] Before;
				public readonly RankingElement[] After;

				/// <summary>
				/// Stores the three arrays as given, without copying or null replacement, unlike
				/// V2RankingData which copies into new lists.
				/// </summary>
				public RankingData(string borderMessage, int leftScoreForBorder, MemberData[] members, RankingElement[] before, RankingElement[] after)
				{
					this.BorderMessage = borderMessage;
					this.LeftScoreForBorder = leftScoreForBorder;
					this.Members = members;
					this.Before = before;
					this.After = after;
				}

				public override string ToString()
				{
					return string.Format(
						@"{{""border_message"":""{0}"", ""left_score_for_border"":{1}, ""members"":[{2}], ""before"":[{3}], ""after"":[{4}]}}",
						this.BorderMessage,
						this.LeftScoreForBorder,
						PrjStringUtil.ConcatWithDelimiter(this.Members, ", "),
						PrjStringUtil.ConcatWithDelimiter(this.Before, ", "),
						PrjStringUtil.ConcatWithDelimiter(this.After, ", ")
					);
				}

				/// <summary>
				/// Member identity with a user id, a CPU id, a nickname and a Dani object.
				/// </summary>
				public class MemberData
				{
					public readonly int UserID;
					public readonly int CPUID;
					public readonly string Nickname;
					public readonly MJM.DaniData Dani;

					public MemberData(int userID, int cpuID, string nickname, MJM.DaniData dani)
					{
						this.UserID = userID;
						this.CPUID = cpuID;
						this.Nickname = nickname;
						this.Dani = dani;
					}

					/// <summary>
					/// Reads Dani.daniLevel, so Dani must be non-null here; the CPU id is written
					/// last under cpu_number.
					/// </summary>
					public override string ToString()
					{
						return string.Format(@"{{""user_id"":{0}, ""nickname"":""{1}"", ""dani"":{2}, ""cpu_number"":{3}}}", this.UserID, this.Nickname, (int)this.Dani.daniLevel, this.CPUID );
					}
				}

				/// <summary>
				/// One ranking row: ids, promotion and demotion flags, score and chip count.
				/// </summary>
				public class RankingElement
				{
					public readonly int UserID;
					public readonly int CPUID;
					public readonly bool Promotion;
					public readonly bool Demotion;
					public readonly int Score;
					public readonly int Chip;

					public RankingElement(int userID, int cpuID, bool promotion, bool demotion, int score, int chip)
					{
						this.UserID = userID;
						this.CPUID = cpuID;
						this.Promotion = promotion;
						this.Demotion = demotion;
						this.Score = score;
						this.Chip = chip;
					}

					/// <summary>
					/// Flags go through NetworkUtil.ToJsonBooleanString; the CPU id comes last as
					/// cpu_number.
					/// </summary>
					public override string ToString()
					{
						return string.Format(
							@"{{""user_id"":{0}, ""promotion"":{1}, ""demotion"":{2}, ""score"":{3}, ""chip"":{4}, ""cpu_number"":{5}}}",
							this.UserID,
							NetworkUtil.ToJsonBooleanString(this.Promotion),
							NetworkUtil.ToJsonBooleanString(this.Demotion),
							this.Score,
							this.Chip,
							this.CPUID
						);
					}
				}
			}
		}

        /// <summary>
        /// ダブルアップ用の結果
        /// </summary>
        public class DoubleupResultData
        {
            /// <summary>
            /// Readonly double-up outcome: streak count, score, chips added and whether the bet
            /// limit was reached.
            /// </summary>
            public readonly int StraightVictories;
            public readonly int Score;
            public readonly int AddChipByDoubleup;
            public readonly bool IsReachBetLimit;

            public DoubleupResultData(int straightVictories, int score, int addChipByDoubleup, bool isReachBetLimit)
            {
                this.StraightVictories = straightVictories;
                this.Score = score;
                this.AddChipByDoubleup = addChipByDoubleup;
                this.IsReachBetLimit = isReachBetLimit;
            }

            /// <summary>
            /// IsReachBetLimit is formatted through NetworkUtil.ToJsonBooleanString; the other
            /// values are plain integers.
            /// </summary>
            public override string ToString()
            {
                return string.Format(
					@"{{""straight_victories"":{0}, ""score"":{1}, ""add_chip_by_doubleup"":{2}, ""is_reach_bet_limit"":{3}}}",
                    this.StraightVictories,
                    this.Score,
                    this.AddChipByDoubleup,
                    NetworkUtil.ToJsonBooleanString(this.IsReachBetLimit)
                    );
            }
        }


		/// <summary>
		/// 二期トーナメント用の結果
		/// </summary>
		public class TournamentV2ResultData
		{
			/// <summary>
			/// Four optional parts fixed at construction; any of them may be null.
			/// </summary>
			public readonly V2ScheduleData Schedule;
			public readonly V2GoodOrderScoreData GoodOrderScore;
			public readonly V2RankingData Ranking;
			public readonly V2ProVsInfoData ProVsInfo;

			public TournamentV2ResultData( V2ScheduleData scheduleData, V2GoodOrderScoreData goodOrderScore, V2RankingData rankingData, V2ProVsInfoData proVsInfo )
			{
				this.Schedule = scheduleData;
				this.GoodOrderScore = goodOrderScore;
				this.Ranking = rankingData;
				this.ProVsInfo = proVsInfo;
			}

			/// <summary>
			/// Each part is inserted through its own ToJSONString, or as the literal text null when
			/// the part is missing.
			/// </summary>
			public string ToJSONString()
			{
				return string.Format ( @"{{""schedule"":{0}, ""good_order_score"":{1}, ""ranking_data"":{2}}}",
					Schedule != null ? Schedule.ToJSONString() : "null",
					GoodOrderScore != null ? GoodOrderScore.ToJSONString() : "null",
					Ranking != null ? Ranking.ToJSONString() : "null",
					ProVsInfo != null ? ProVsInfo.ToJSONString() : "null"
				);
			}
			/// <summary>
			/// Delegates to ToJSONString, which the nested tournament types also do, so both give
			/// the same text.
			/// </summary>
			public override string ToString()
			{
				return ToJSONString();
			}
			

			/// <summary>
			/// Tournament id, current stage and remaining-day text.
			/// </summary>
			public class V2ScheduleData
			{
				public readonly int TournamentID;
				public readonly  Tournament.StageID CurrentStageID;
				public readonly string RemainDay;

				public V2ScheduleData( int tournamentID, Tournament.StageID currentStageID, string remainDay )
				{
					this.TournamentID = tournamentID;
					this.CurrentStageID = currentStageID;
					this.RemainDay = remainDay;
				}
				/// <summary>
				/// Protected parameterless constructor lets derived types build an instance with
				/// all fields at their defaults.
				/// </summary>
				protected V2ScheduleData(){}

				/// <summary>
				/// CurrentStageID is cast to int and written under stage_num; RemainDay is written
				/// inside quotes.
				/// </summary>
				public string ToJSONString()
				{
					return string.Format ( @"{{""tournament_id"":{0}, ""stage_num"":{1}, ""remain_day"":""{2}}}",
						TournamentID, (int)CurrentStageID, RemainDay
					);
				}

				public override string ToString ()
				{
					return ToJSONString ();
				}
			}

			/// <summary>
			/// Same shape as LeagueData.GoodOrderScoreData without the game-count field.
			/// </summary>
			public class V2GoodOrderScoreData
			{
				public readonly int[] Scores;
				public readonly int CurrentScoreIndex;
				public readonly int BestScore;
				public readonly int BestScoreVariation;

				public V2GoodOrderScoreData( int[] scores, int currentScoreIndex, int bestScore, int bestScoreVariation )
				{
					this.Scores = scores;
					this.CurrentScoreIndex = currentScoreIndex;
					this.BestScore = bestScore;
					this.BestScoreVariation = bestScoreVariation;
				}

				public string ToJSONString()
				{
					return string.Format ( @"{{""score_list"":[{0}], ""current_score_index"":{1}, ""best_score"":{2}, ""score_variation"":{3}}}",
						PrjStringUtil.ConcatWithDelimiter ( Scores, ", "),
						CurrentScoreIndex,
						BestScore,
						BestScoreVariation
					);
				}

				public override string ToString ()
				{
					return ToJSONString();
				}
			}

			/// <summary>
			/// Ranking lists for the tournament, held privately and exposed only through read-only
			/// views.
			/// </summary>
			public class V2RankingData
			{
				/// <summary>
				/// Private lists filled by the constructor; nothing in this class adds to or
				/// removes from them afterwards.
				/// </summary>
				private readonly List<V2MemberData> members;
				private readonly List<V2RankingElement> before;
				private readonly List<V2RankingElement> after;
				private readonly List<int> rank_reward_list;

				/// <summary>
				/// Copies each array into a new list and replaces any null array with an empty
				/// list, so the properties and ToJSONString never see null and later changes to the
				/// caller's arrays do not show through.
				/// </summary>
				public V2RankingData( V2MemberData[] members, V2RankingElement[] before, V2RankingElement[] after, int[] rank_reward_list )
				{
					if ( members != null )
					{ this.members = new List<V2MemberData> ( members ); }
					else
					{ this.members = new List<V2MemberData> (); }

					if ( before != null )
					{ this.before = new List<V2RankingElement>( before ); }
					else
					{ this.before = new List<V2RankingElement>(); }
					
					if ( after != null )
					{ this.after = new List<V2RankingElement>( after ); }
					else
					{ this.after = new List<V2RankingElement>(); }

					if ( rank_reward_list != null )
					{ this.rank_reward_list = new List<int> ( rank_reward_list ); }
					else
					{ this.rank_reward_list = new List<int>(); }
				}

				/// <summary>
				/// Each get returns a new read-only wrapper over the same list, so callers can read
				/// but not add, remove or replace entries.
				/// </summary>
				public IList<V2MemberData> Members
				{ get{ return this.members.AsReadOnly(); } }
				public IList<V2RankingElement> Before
				{ get{ return this.before.AsReadOnly(); } }
				public IList<V2RankingElement> After
				{ get{ return this.after.AsReadOnly(); } }
				public IList<int> RankRewardList
				{ get{ return this.rank_reward_list.AsReadOnly(); } }

				/// <summary>
				/// Joins each list with ", " inside square brackets; an empty list from a null
				/// argument gives "[]" only if ConcatWithDelimiter returns empty text for no items.
				/// </summary>
				public string ToJSONString()
				{
					return string.Format (
						@"{{""members"":[{0}], ""before"":[{1}], ""after"":[{2}], ""rank_reward_list"":[{3}]}}",
						PrjStringUtil.ConcatWithDelimiter ( this.members, ", " ),
						PrjStringUtil.ConcatWithDelimiter ( this.before, ", " ),
						PrjStringUtil.ConcatWithDelimiter ( this.after, ", " ),
						PrjStringUtil.ConcatWithDelimiter ( this.rank_reward_list, ", " )
					);
				}
            
				public override string ToString()
				{
					return ToJSONString();
				}

				/// <summary>
				/// Tournament member with a nickname, a Dani object, a stage play count and a best
				/// score.
				/// </summary>
				public class V2MemberData
				{
					public readonly int UserID;
					public readonly string Nickname;
					public readonly MJM.DaniData Dani;
					public readonly int StagePlayCount;
					public readonly int BestScore;

					/// <summary>
					/// Takes a DaniLevel and wraps it in a new MJM.DaniData, unlike
					/// RankingData.MemberData which receives a DaniData directly.
					/// </summary>
					public V2MemberData( int userID, string nickname, DaniLevel dani, int stagePlayCount, int bestScore )
					{
						this.UserID = userID;
						this.Nickname = nickname;
						this.Dani = new MJM.DaniData ( dani );
						this.StagePlayCount = stagePlayCount;
						this.BestScore = bestScore;
					}

					public string ToJSONString()
					{
						return string.Format ( @"{{""user_id"":{0}, ""nickname"":""{1}"", ""dani"":{2}, ""stage_play_count"":{3}, ""best_score"":{4}}}",
							UserID, Nickname, (int)Dani.daniLevel, StagePlayCount, BestScore
						);
					}

					public override string ToString ()
					{
						return ToJSONString();
					}
				}

				/// <summary>
				/// One ranking entry: user id and whether that user won at the current rank.
				/// </summary>
				public class V2RankingElement
				{
					public readonly int UserID;
					public readonly bool IsCurrentRankWin;

					public V2RankingElement( int userID, bool isCurrentRankWin )
					{
						this.UserID = userID;
						this.IsCurrentRankWin = isCurrentRankWin;
					}

					public string ToJSONString()
					{
						return string.Format (
							@"{{""user_id"":{0}, ""is_current_rank_win"":{1}}}",
							UserID, NetworkUtil.ToJsonBooleanString( IsCurrentRankWin)
						);
					}

					public override string ToString ()
					{
						return ToJSONString();
					}
				}
			}

			/// <summary>
			/// Pro user id and the chip reward tied to that match.
			/// </summary>
			public class V2ProVsInfoData
			{
				public readonly int ProUserID;
				public readonly int RewardChip;

				public V2ProVsInfoData( int proUserID, int rewardChip )
				{
					this.ProUserID = proUserID;
					this.RewardChip = rewardChip;
				}

				public string ToJSONString()
				{
					// RewardChip is placed inside quotes, so it appears as a string value in the
					// text while ProUserID appears as a number.
					return string.Format ( @"{{""pro_user_id"":{0}, ""reward_chip"":""{1}}}",
						ProUserID, RewardChip
					);
				}

				public override string ToString ()
				{
					return ToJSONString();
				}
			}
		}

        /// <summary>
        /// 一局決め結果
        /// </summary>
        public class IkkyokuResultData
        {
            /// <summary>
            /// Reward kind from the special-mode Ikkyoku data; ToString maps it to text through
            /// IkkyokuData.ToJsonKey.
            /// </summary>
            public SpMode.SpecialModeData.IkkyokuData.RewardType RewardType;
            public int RewardChip;

            public override string ToString()
            {
                // The reward type is written as the key returned by ToJsonKey, inside quotes,
                // rather than as an enum name or number.
                return string.Format(
                    @"{{""reward_type"":""{0}"", ""reward_chip"":{1}}}",
                    SpMode.SpecialModeData.IkkyokuData.ToJsonKey(RewardType),
                    RewardChip
                );
            }
        }
        

        /// <summary>
        /// 段位ボーナス結果用
        /// </summary>
        public class DaniBonusResultData
        {
            // ボーナス情報
            private List<DaniBonus> _daniBonusList;
            /// <summary>
            /// Returns a read-only wrapper on each call, so callers cannot change the list held
            /// here.
            /// </summary>
            public IList<DaniBonus> daniBonusList
            {
                get
                {
                    return _daniBonusList.AsReadOnly();
                }
            }

            // ボーナスが続くかどうか
            public readonly bool next;

            /// <summary>
            /// Copies the array into a new list; a null array makes the List constructor throw
            /// ArgumentNullException, unlike V2RankingData which turns null into an empty list.
            /// </summary>
            public DaniBonusResultData(DaniBonus[] in_daniBonus, bool in_next)
            {
                _daniBonusList = new List<DaniBonus>(in_daniBonus);
                next = in_next;
            }

            /// <summary>
            /// Joins each bonus's own ToString with ", " inside square brackets, followed by the
            /// next flag.
            /// </summary>
            public override string ToString()
            {
                return string.Format(
                    @"{{""bonus_list"":[{0}], ""next"":{1}}}",
                    PrjStringUtil.ConcatWithDelimiter(_daniBonusList, ", "),
                    next
                );
            }

            /// <summary>
            /// The Dani type and level a bonus applies to; both values are fixed at construction.
            /// </summary>
            public class BonusParam
            {
                public readonly Result.ResultDaniBonus.DaniBonusDefines.DaniType type;
                public readonly DaniLevel dani;

                public BonusParam(Result.ResultDaniBonus.DaniBonusDefines.DaniType in_type, DaniLevel in_dani)
                {
                    type = in_type;
                    dani = in_dani;
                }

                public override string ToString()
                {
                    return string.Format(
                        @"{{""type"":{0}, ""dani"":{1}}}",
                        type,
                        dani
                    );
                }
            }

            /// <summary>
            /// One granted reward: where it goes, its item kind, whether it is wrapped in a TBox,
            /// the wrap kind, and the item details.
            /// </summary>
            public class Reward
            {
                // 報酬付与番地
                public readonly Item.ItemLocation location;
                // 報酬アイテム種別
                public readonly Item.TreasureItemType itemType;
                // TBoxラッピング可否
                public readonly bool showTBox;
                // TBoxのラッピングタイプ
                public readonly Item.TreasureBoxKind tBoxType;
                // アイテム詳細情報
                public readonly Item.ITreasureData itemData;

                public Reward(Item.ItemLocation in_location, Item.TreasureItemType in_itemType, bool in_showTBox, Item.TreasureBoxKind in_tBoxType, Item.ITreasureData in_itemData)
                {
                    location = in_location;
                    itemType = in_itemType;
                    showTBox = in_showTBox;
                    tBoxType = in_tBoxType;
                    itemData = in_itemData;
                }

                /// <summary>
                /// Reads location.ID and location.LocationType; the item data and the enum values
                /// are inserted through their default ToString.
                /// </summary>
                public override string ToString()
                {
                    return string.Format(
                        @"{{""location_id"":{0}, ""location_type"":{1}, ""item_type"":{2}, ""item_data"":{3}, ""show_tbox"":{4}, ""tbox_type"":{5}}}",
                        location.ID,
                        location.LocationType,
                        itemType,
                        itemData,
                        showTBox,
                        tBoxType
                    );
                }
            }

            /// <summary>
            /// One bonus entry pairing its BonusParam with the rewards it grants.
            /// </summary>
            public class DaniBonus
            {
                // ボーナスパラメータ
                public readonly BonusParam bonusParam;
                // 報酬情報
                private List<Reward> _rewardList;
                public IList<Reward> rewardList
                {
                    get
                    {
                        return _rewardList.AsReadOnly();
                    }
                }

                /// <summary>
                /// Copies the reward array into a private list, so a null array throws
                /// ArgumentNullException here and later changes to the caller's array do not show
                /// through.
                /// </summary>
                public DaniBonus(BonusParam in_bonusParam, Reward[] in_rewardList)
                {
                    bonusParam = in_bonusParam;
                    _rewardList = new List<Reward>(in_rewardList);
                }
                
                public override string ToString()
                {
                    return string.Format(
                        @"{{""bonus_param"":{0}, ""reward"":[{1}]}}",
                        bonusParam.ToString(),
                        PrjStringUtil.ConcatWithDelimiter(_rewardList, ", ")
                    );
                }
            }
        }


        /// <summary>
        /// 通貨イベント結果用
        /// </summary>
        public class CurrencyEventResultData
        {
            // ゲーム開始前の在庫チップ数
            public readonly int beforeChip;

            // ゲーム決着後の在庫チップ数
            public readonly int afterChip;

            // ゲーム開始前のゴールド数
            public readonly int beforeGold;

            // ゲーム決着後のゴールド数
            public readonly int afterGold;

            /// <summary>
            /// Chip and gold stock before the game and after it is decided; values are stored as
            /// given, with no check that they agree with MJChipData.
            /// </summary>
            public CurrencyEventResultData(int in_beforeChip, int in_afterChip, int in_beforeGold, int in_afterGold)
            {
                beforeChip = in_beforeChip;
                afterChip = in_afterChip;
                beforeGold = in_beforeGold;
                afterGold = in_afterGold;
            }

            /// <summary>
            /// Writes the four counts as plain integers under snake_case keys.
            /// </summary>
            public override string ToString()
            {
                return string.Format(
                    @"{{""before_chip"":{0}, ""after_chip"":{1}, ""before_gold"":{2}, ""after_gold"":{3}}}",
                    beforeChip,
                    afterChip,
                    beforeGold,
                    afterGold
                );
            }
        }


        /// <summary>
        /// メダルイベントリザルト用
        /// </summary>
        public class MedalEventResultData
        {
            // 獲得したブロンズメダル
            public readonly int bronzeMedal;

            // 獲得したシルバーメダル
            public readonly int silverMedal;

            // 獲得したゴールドメダル
            public readonly int goldMedal;

            /// <summary>
            /// Counts of the three medal kinds gained; each is stored as given and fixed
            /// afterwards.
            /// </summary>
            public MedalEventResultData(int in_bronzeMedal, int in_silverMedal, int in_goldMedal)
            {
                bronzeMedal = in_bronzeMedal;
                silverMedal = in_silverMedal;
                goldMedal = in_goldMedal;
            }

            /// <summary>
            /// Writes the three medal counts as plain integers under snake_case keys.
            /// </summary>
            public override string ToString()
            {
                return string.Format(
                    @"{{""bronze_medal"":{0}, ""silver_medal"":{1}, ""gold_medal"":{2}}}",
                    bronzeMedal,
                    silverMedal,
                    goldMedal
                );
            }
        }

    }
}
