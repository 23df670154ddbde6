/*
 * Defines readonly value types for event data: the schedule, per-syumoku settings, the event
 * itself, and result payloads such as scores, borders, experience, treasures and titles.
 * ScheduleSettings, SyumokuSettings and EventInfo convert to and from JSON through NewJSON and
 * JSONUtil, with Hashtables as the intermediate form. EventInfo nests the other two. Its
 * FromJSONString fills an EventInfoBuilder and calls ToEventInfo to produce the readonly struct.
 * Most result structs only hold data and implement IEquatable field by field. In them an array
 * field is equal when both sides are null or both hold equal sequences.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections;

namespace MJM
{
	namespace Event
	{
		/// <summary>
		/// スケジュール部分の定義
		/// </summary>
		public struct ScheduleSettings : IEquatable<ScheduleSettings>
		{
			public readonly DateTime StartDate;		// 開始日時
			public readonly DateTime EndDate;		// 終了日時
			
			public ScheduleSettings(DateTime startDate, DateTime endDate)
			{
				this.StartDate = startDate;
				this.EndDate = endDate;
			}

			public override string ToString ()
			{
				// Returns the same JSON text as ToJSONString, so logging or string formatting
				// shows the serialized form.
				return ToJSONString();
			}
			
			public string ToJSONString()
			{
				// The two date strings go into a Hashtable that NewJSON encodes, so the output is
				// an object with StartDate and EndDate keys.
				Hashtable dic = new Hashtable();
				// Round-trip date strings keep the time of day, so a round trip through JSON keeps
				// hours and minutes.
				dic.Add("StartDate", StartDate.ToString("o"));
				dic.Add("EndDate", EndDate.ToString("o"));
				
				return NewJSON.JsonEncode(dic);
			}
			
			/// <summary>
			/// Expects an object with StartDate and EndDate strings. Parsing with RoundtripKind
			/// restores the DateTimeKind written by the "o" format. For example, a UTC value ending
			/// in Z comes back as Utc instead of being shifted to local time.
			/// </summary>
			public static ScheduleSettings FromJSONString(string jsonString)
			{
				try
				{
					// If the text is not a JSON object, the as cast yields null and that null is
					// what JSONUtil receives.
					var dic = NewJSON.JsonDecode(jsonString) as Hashtable;

					return new ScheduleSettings(
							DateTime.Parse(JSONUtil.GetStringFromJSON(dic, "StartDate"), null, DateTimeStyles.RoundtripKind),
							DateTime.Parse(JSONUtil.GetStringFromJSON(dic, "EndDate"), null, DateTimeStyles.RoundtripKind));
				}
				catch (Exception e)
				{
					throw e;
				}
			}
			
			/// <summary>
			/// DateTime == compares ticks only, so two values with the same ticks but different
			/// DateTimeKind count as equal.
			/// </summary>
			public bool Equals(ScheduleSettings other)
			{
				return StartDate == other.StartDate && EndDate == other.EndDate;
			}
			
			public override bool Equals(object obj)
			{
				if (obj == null) return false;
				// The is test turns away boxed values of other types before the unboxing cast,
				// which would otherwise throw.
				if (!(obj is ScheduleSettings)) return false;
				
				return Equals((ScheduleSettings)obj);
			}
		}
		
		/// <summary>
		/// 四麻の設定部分の定義
		/// </summary>
		public struct SyumokuSettings : IEquatable<SyumokuSettings>
		{
			public readonly Game.Rule.Type GameRule;	// ゲームルール
			public readonly int Deposit;		// 供託
			public readonly int Rate;			// レート
			public readonly int Fee;			// 参加費です。
			public readonly string ConfigHash;	// 設定ハッシュ
			
			
			public SyumokuSettings(Game.Rule.Type gameRule, int deposit, int rate, int fee, string configHash)
			{
				this.GameRule = gameRule;
				this.Deposit = deposit;
				this.Rate = rate;
				this.Fee = fee;
				this.ConfigHash = configHash;
			}
			
			public override string ToString()
			{
				return ToJSONString();
			}
			
			/// <summary>
			/// Writes the JSON by hand; the doubled braces are format escapes for a literal { and
			/// }. GameRule is written by its enum name, and Deposit 100, Rate 5, Fee 0 come out as
			/// "Deposit":100, "Rate":5, "Fee":0. FromJSONString reads the name back with
			/// Enum.Parse.
			/// </summary>
			public string ToJSONString()
			{
				return string.Format("{{\"GameRule\":\"{0}\", \"Deposit\":{1}, \"Rate\":{2}, \"Fee\":{3}, \"ConfigHash\":\"{4}\"}}",
					GameRule, Deposit, Rate, Fee, ConfigHash);
			}
			
			/// <summary>
			/// Has no try block, so a decoding error, a failed lookup or an Enum.Parse failure on
			/// an unknown rule name goes straight to the caller.
			/// </summary>
			public static SyumokuSettings FromJSONString(string jsonString)
			{
				var dic = NewJSON.JsonDecode(jsonString) as Hashtable;
				
				return new SyumokuSettings(
						(Game.Rule.Type)Enum.Parse(typeof(Game.Rule.Type), JSONUtil.GetStringFromJSON(dic, "GameRule")),
						(int)JSONUtil.GetNumberFromJSON(dic, "Deposit"),
						(int)JSONUtil.GetNumberFromJSON(dic, "Rate"),
						(int)JSONUtil.GetNumberFromJSON(dic, "Fee"),
						JSONUtil.GetStringFromJSON(dic, "ConfigHash"));
			}
			
			public bool Equals(SyumokuSettings other)
			{
				// ConfigHash is compared with string ==, so by value; two null hashes are equal.
				return GameRule == other.GameRule && Deposit == other.Deposit && Rate == other.Rate
					 && Fee == other.Fee && ConfigHash == other.ConfigHash;
			}
			
			public override bool Equals(object obj)
			{
				if (obj == null) return false;
				// The GetType comparison turns away any object whose runtime type is not exactly
				// SyumokuSettings.
				if (GetType() != obj.GetType()) return false;
				
				return Equals((SyumokuSettings)obj);
			}
		}
		
		/// <summary>
		/// イベント情報の定義
		/// </summary>
		public struct EventInfo : IEquatable<EventInfo>
		{
			public readonly int ID;						// イベントID
			public readonly string Name;				// イベント名
			public readonly ScheduleSettings Schedule;	// スケジュール部分
			/// <summary>
			/// May be null. ToJSONString, FromJSONString and Equals each keep a null array apart
			/// from an empty one.
			/// </summary>
			public readonly SyumokuSettings[] SyumokuSettings;	// 四麻の設定部分
			public readonly int MinimumGameCount;		// 最低プレイ回数
			
			public readonly bool IsDantai;				// 団体戦フラグ
			public readonly int PackageID;				// パッケージID
			public readonly int NextEventID;			// 次回イベントID

			/// <summary>
			/// Each element pairs a start time (Item1) with an end time (Item2), serialized under
			/// the keys "start" and "end".
			/// </summary>
			public readonly Prj.Tuple<DateTime, DateTime>[] TreasureChanceSchedule;		// お宝チャンスの期間リスト

			public readonly int Stage;					// ステージ

			public readonly int EventNo;				// イベント番号

			public EventInfo(int id, string name, ScheduleSettings schedule, SyumokuSettings[] syumokuSettings,
				int minimumGameCount, bool isDantai, int packageID, int nextEventID, Prj.Tuple<DateTime, DateTime>[] treasureChanceSchedule,
				int stage, int eventNo)
			{
				this.ID = id;
				this.Name = name;
				this.Schedule = schedule;
				this.SyumokuSettings = syumokuSettings;
				this.MinimumGameCount = minimumGameCount;
				this.IsDantai = isDantai;
				this.PackageID = packageID;
				this.NextEventID = nextEventID;
				// Replacing null with an empty array lets code that reads this field enumerate it
				// without a null check.
				this.TreasureChanceSchedule = treasureChanceSchedule ?? new Prj.Tuple<DateTime, DateTime>[]{};
				this.Stage = stage;
				this.EventNo = eventNo;
			}
			
			public override string ToString ()
			{
				return ToJSONString();
			}
			
			public string ToJSONString()
			{
				// Stays null when SyumokuSettings is null, so the table holds null for the key and
				// not an empty list.
				ArrayList arrySyumokuSettings = null;
				if (SyumokuSettings != null)
				{
					// Each setting becomes a Hashtable with the same keys as
					// SyumokuSettings.ToJSONString. The array therefore nests as JSON objects that
					// the per-element parsing in FromJSONString can read.
					var mapped = SyumokuSettings.Select(x => 
						{
							var dic = new Hashtable();
							dic.Add("GameRule", x.GameRule.ToString());
							dic.Add("Deposit", x.Deposit);
							dic.Add("Rate", x.Rate);
							dic.Add("Fee", x.Fee);
							dic.Add("ConfigHash", x.ConfigHash);
							
							return dic;
						}).ToArray();
					arrySyumokuSettings = new ArrayList(mapped);
				}
				
				// The ?? still matters for default(EventInfo), which skips the constructor and
				// leaves this field null.
				var treasureChanceSchedule = new ArrayList((TreasureChanceSchedule ?? new Prj.Tuple<DateTime, DateTime>[]{}).Select(a =>
				{
					var dic = new Hashtable();
					// The DateTime values go into the table unconverted, so their text form is
					// left to NewJSON.JsonEncode.
					dic.Add("start", a.Item1);
					dic.Add("end", a.Item2);
					return dic;
				}).ToArray());

				var table = new Hashtable();
				table.Add("ID", ID);
				table.Add("Name", Name);
				// The schedule is encoded and then decoded again so that it nests as a JSON object
				// and not as a quoted string.
				table.Add("Schedule", NewJSON.JsonDecode(Schedule.ToJSONString()));
				table.Add("SyumokuSettings", arrySyumokuSettings);
				table.Add("MinimumGameCount", MinimumGameCount);
				table.Add("IsDantai", IsDantai);
				table.Add("PackageID", PackageID);
				table.Add("NextEventID", NextEventID);
				table.Add("TreasureChanceSchedule", treasureChanceSchedule);
				table.Add("Stage", Stage);
				table.Add("EventNo", EventNo);

				return NewJSON.JsonEncode(table);
			}
			
			/// <summary>
			/// Reads each key that ToJSONString writes and assembles the struct through
			/// EventInfoBuilder. Only SyumokuSettings goes through the NoExeption variant with a
			/// null check.
			/// </summary>
			public static EventInfo FromJSONString(string jsonString)
			{
				try
				{
					var dic = NewJSON.JsonDecode(jsonString) as Hashtable;
	
					var builder = new EventInfoBuilder();
					builder.ID = (int)JSONUtil.GetNumberFromJSON(dic, "ID");
					builder.Name = JSONUtil.GetStringFromJSON(dic, "Name");
					// The nested Schedule table is encoded back to text because
					// ScheduleSettings.FromJSONString takes only a string.
					builder.Schedule = ScheduleSettings.FromJSONString(NewJSON.JsonEncode(JSONUtil.GetTableFromJSON(dic, "Schedule")));
					
					// When this yields null, builder.SyumokuSettings keeps its default null, which
					// matches a null array on the writing side.
					var tmpSyumokuSettings = JSONUtil.NoExeption.GetArrayFromJSON(dic, "SyumokuSettings");
					if (tmpSyumokuSettings != null)
					{
						// Cast fails when the array is enumerated by ToArray if any element is not
						// a Hashtable, such as a bare number.
						var syumokuEnume = tmpSyumokuSettings.Cast<Hashtable>();
						
						builder.SyumokuSettings = syumokuEnume.Select(x =>
						{
							return new SyumokuSettings(
								(Game.Rule.Type)Enum.Parse(typeof(Game.Rule.Type), JSONUtil.GetStringFromJSON(x, "GameRule")),
								(int)JSONUtil.GetNumberFromJSON(x, "Deposit"),
								(int)JSONUtil.GetNumberFromJSON(x, "Rate"),
								(int)JSONUtil.GetNumberFromJSON(x, "Fee"),
								JSONUtil.GetStringFromJSON(x, "ConfigHash")
							);
						}).ToArray();
					}
					
					builder.MinimumGameCount = (int)JSONUtil.GetNumberFromJSON(dic, "MinimumGameCount");
					builder.IsDantai = JSONUtil.GetBooleanFromJSON(dic, "IsDantai");
					builder.PackageID = (int)JSONUtil.GetNumberFromJSON(dic, "PackageID");
					builder.NextEventID = (int)JSONUtil.GetNumberFromJSON(dic, "NextEventID");
					
					// These dates are parsed with plain DateTime.Parse, not with the RoundtripKind
					// style used for Schedule. The resulting kind depends on the text that NewJSON
					// wrote for each DateTime.
					builder.TreasureChanceSchedule = JSONUtil.GetArrayFromJSON(dic, "TreasureChanceSchedule").Cast<Hashtable>().Select(a =>
							{
								return Prj.TupleUtil.Make
								(
									DateTime.Parse(JSONUtil.GetStringFromJSON(a, "start")),
									DateTime.Parse(JSONUtil.GetStringFromJSON(a, "end"))
								);
							}).ToArray();

					builder.Stage = (int)JSONUtil.GetNumberFromJSON(dic, "Stage");
					builder.EventNo = (int)JSONUtil.GetNumberFromJSON(dic, "EventNo");

					return builder.ToEventInfo();
				}
				catch (Exception e)
				{
					throw e;
				}
			}
			
			/// <summary>
			/// Equality checks only ID, Name, Schedule, SyumokuSettings element by element, and
			/// MinimumGameCount. IsDantai, PackageID, NextEventID, TreasureChanceSchedule, Stage
			/// and EventNo do not affect it.
			/// </summary>
			public bool Equals(EventInfo other)
			{
				// A null array equals only another null array, so null and an empty array are
				// unequal.
				var syumokuSettingsEquals = (SyumokuSettings == null && other.SyumokuSettings == null) || 
											(SyumokuSettings != null && other.SyumokuSettings != null && SyumokuSettings.SequenceEqual(other.SyumokuSettings));
				
				return ID == other.ID && Name == other.Name && Schedule.Equals(other.Schedule)
					&& syumokuSettingsEquals && MinimumGameCount == other.MinimumGameCount;
			}
			
			public override bool Equals(object obj)
			{
				if (obj == null) return false;
				if (!(obj is EventInfo)) return false;
				
				return Equals((EventInfo)obj);
			}
		}

		/// <summary>
		/// EventInfoのビルダー
		/// </summary>
		public class EventInfoBuilder
		{
			public EventInfoBuilder()
			{
			}

			public int ID
			{
				get;
				set;
			}

			public string Name
			{
				get;
				set;
			}

			public ScheduleSettings Schedule
			{
				get;
				set;
			}

			/// <summary>
			/// Left null unless set, and ToEventInfo passes null through. A null
			/// TreasureChanceSchedule, by contrast, becomes an empty array in the EventInfo
			/// constructor.
			/// </summary>
			public SyumokuSettings[] SyumokuSettings
			{
				get;
				set;
			}

			public int MinimumGameCount
			{
				get;
				set;
			}

			public bool IsDantai
			{
				get;
				set;
			}

			public int PackageID
			{
				get;
				set;
			}

			public int NextEventID
			{
				get;
				set;
			}

			public Prj.Tuple<DateTime, DateTime>[] TreasureChanceSchedule
			{
				get;
				set;
			}

			public int Stage
			{
				get;
				set;
			}

			public int EventNo
			{
				get;
				set;
			}

			/// <summary>
			/// Each call builds a new EventInfo from the current property values. The arrays are
			/// handed over by reference, so the builder and the struct share them.
			/// </summary>
			public EventInfo ToEventInfo()
			{
				return new EventInfo(ID, Name, Schedule, SyumokuSettings, MinimumGameCount, IsDantai, PackageID, NextEventID, TreasureChanceSchedule, Stage, EventNo);
			}
		}

		/// <summary>
		/// プレイヤー得点の散布データを示す構造体
		/// </summary>
		public struct EventScoreDistribution : IEquatable<EventScoreDistribution>
		{
			public readonly int minScore;
			public readonly int maxScore;
			public readonly int[] userCount;
			public readonly int[] border;
			public readonly DateTime updateTime;

			public EventScoreDistribution(int minScore, int maxScore, int[] userCount, int[] border, DateTime updateTime)
			{
				this.minScore = minScore;
				this.maxScore = maxScore;
				this.userCount = userCount;
				this.border = border;
				this.updateTime = updateTime;
			}

			/// <summary>
			/// Arrays compare by content with SequenceEqual, and updateTime uses DateTime.Equals,
			/// which compares ticks.
			/// </summary>
			public bool Equals(EventScoreDistribution other)
			{
				var userCountEquals = (userCount == null && other.userCount == null) || 
										(userCount != null && other.userCount != null && userCount.SequenceEqual(other.userCount));
				var borderEquals = (border == null && other.border == null) || 
									(border != null && other.border != null && border.SequenceEqual(other.border));
				return minScore == other.minScore && maxScore == other.maxScore && userCountEquals && borderEquals && updateTime.Equals(other.updateTime);
			}
		}
		
		/// <summary>
		/// プレイヤーデータを示す構造体
		/// </summary>
		public struct PlayerData : IEquatable<PlayerData>
		{
			public readonly int eventId;
			public readonly int syumokuNo;
			public readonly int playId;
			public readonly int totalGames;
			public readonly int bestScore;
			public readonly int currentScore;
			public readonly int[] bestSeries;
			public readonly int[] currentSeries;
			public readonly int userRank;
			public readonly int? mochikoshiScore;
			
			public PlayerData(int eventId, int syumokuNo, int playId, int totalGames, int bestScore, int currentScore,
				int[] bestSeries, int[] currentSeries, int userRank, int? mochikoshiScore)
			{
				this.eventId = eventId;
				this.syumokuNo = syumokuNo;
				this.playId = playId;
				this.totalGames = totalGames;
				this.bestScore = bestScore;
				this.currentScore = currentScore;
				this.bestSeries = bestSeries;
				this.currentSeries = currentSeries;
				this.userRank = userRank;
				this.mochikoshiScore = mochikoshiScore;
			}

			/// <summary>
			/// mochikoshiScore is not compared, so two records that differ only there are equal.
			/// </summary>
			public bool Equals(PlayerData other)
			{
				var bestSeriesEquals = (bestSeries == null && other.bestSeries == null) || 
								(bestSeries != null && other.bestSeries != null && bestSeries.SequenceEqual(other.bestSeries));
				
				var currentSeriesEquals = (currentSeries == null && other.currentSeries == null) || 
								(currentSeries != null && other.currentSeries != null && currentSeries.SequenceEqual(other.currentSeries));
				return eventId == other.eventId && syumokuNo == other.syumokuNo
					&& playId == other.playId
					&& totalGames == other.totalGames && bestScore == other.bestScore && currentScore == other.currentScore
					&& bestSeriesEquals && currentSeriesEquals && userRank == other.userRank;
			}
		}
		
		/// <summary>
		/// 段位更新データを示す構造体
		/// </summary>
		public struct EventExpResult : IEquatable<EventExpResult>
		{
			public readonly int beforeDani;
			public readonly int beforeExp;
			public readonly int afterDani;
			public readonly int afterExp;
			public readonly int addExp;
			public readonly int dani4ma;
			public readonly int daniExp4ma;
			public readonly int dani3ma;
			public readonly int daniExp3ma;
			
			public EventExpResult(int beforeDani, int beforeExp, int afterDani, int afterExp, int addExp,
				int dani4ma, int daniExp4ma, int dani3ma, int daniExp3ma)
			{
				this.beforeDani = beforeDani;
				this.beforeExp = beforeExp;
				this.afterDani = afterDani;
				this.afterExp = afterExp;
				this.addExp = addExp;
				this.dani4ma = dani4ma;
				this.daniExp4ma = daniExp4ma;
				this.dani3ma = dani3ma;
				this.daniExp3ma = daniExp3ma;
			}

			public bool Equals(EventExpResult other)
			{
				// Compares all nine fields; they are listed in a different order from the
				// declarations, which does not change the result.
				return addExp == other.addExp && afterDani == other.afterDani && afterExp == other.afterExp && beforeDani == other.beforeDani && beforeExp == other.beforeExp && dani3ma == other.dani3ma && dani4ma == other.dani4ma && daniExp3ma == other.daniExp3ma && daniExp4ma == other.daniExp4ma;
			}
		}
		
		/// <summary>
		/// 報酬情報データを示す構造体
		/// </summary>
		public struct EventTreasureResult : IEquatable<EventTreasureResult>
		{
			public readonly Item.ITreasureData[] treasureData;

			public EventTreasureResult(Item.ITreasureData[] treasureData)
			{
				this.treasureData = treasureData;
			}

			public bool Equals(EventTreasureResult other)
			{
				// Elements are matched with SequenceEqual, so the result depends on how each
				// ITreasureData implementation defines Equals.
				return (treasureData == null && other.treasureData == null) ||
					(treasureData != null && other.treasureData != null && treasureData.SequenceEqual(other.treasureData));
			}
		}
		
		/// <summary>
		/// 称号情報データを示す構造体
		/// </summary>
		public struct EventTitleResult : IEquatable<EventTitleResult>
		{
			public readonly string titleName;

			public EventTitleResult(string titleName)
			{
				this.titleName = titleName;
			}

			public bool Equals(EventTitleResult other)
			{
				return titleName == other.titleName;
			}
		}
		
		/// <summary>
		/// イベント各ボーダーデータを示す構造体
		/// </summary>
		public struct EventBorder : IEquatable<EventBorder>
		{
			public readonly int rewardNo;
			public readonly string name;
			public readonly int borderScore;
			/// <summary>
			/// Being nullable, this keeps three states apart. The lifted == in Equals treats two
			/// nulls as equal, and null as unequal to true or false.
			/// </summary>
			public readonly bool? isDispBorderScore;

			public EventBorder(int rewardNo, string name, int borderScore, bool? isDispBorderScore)
			{
				this.rewardNo = rewardNo;
				this.name = name;
				this.borderScore = borderScore;
				this.isDispBorderScore = isDispBorderScore;
			}

			public bool Equals(EventBorder other)
			{
				return rewardNo == other.rewardNo && name == other.name && borderScore == other.borderScore
					&& isDispBorderScore == other.isDispBorderScore;
			}
		}
		
		/// <summary>
		/// スコア分布のデータを示す構造体
		/// </summary>
		public struct ResultData : IEquatable<ResultData>
		{
			public readonly int eventId;
			public readonly int syumokuNo;
			public readonly EventBorder[] eventBorder;
			public readonly EventScoreDistribution eventScoreDistribution;

			public ResultData(int eventId, int syumokuNo, EventBorder[] eventBorder, EventScoreDistribution eventScoreDistribution)
			{
				this.eventId = eventId;
				this.syumokuNo = syumokuNo;
				this.eventBorder = eventBorder;
				this.eventScoreDistribution = eventScoreDistribution;
			}

			public bool Equals(ResultData other)
			{
				// Uses the same null-versus-empty rule as the other array fields.
				// eventScoreDistribution is compared through its IEquatable Equals.
				var borderEquals = (eventBorder == null && other.eventBorder == null) || 
					(eventBorder != null && other.eventBorder != null && eventBorder.SequenceEqual(other.eventBorder));

				return eventId == other.eventId && syumokuNo == other.syumokuNo
					&& borderEquals && eventScoreDistribution.Equals(other.eventScoreDistribution);
			}
		}

		/// <summary>
		/// お宝チャンスの情報を示す構造体
		/// </summary>
		public struct TreasureChanceResult
		{
			public readonly MJM.Item.TreasureBoxKind RewardKind;
			public readonly MJM.Item.RewardData RewardData;

			public TreasureChanceResult(MJM.Item.TreasureBoxKind rewardKind, MJM.Item.RewardData rewardData)
			{
				this.RewardKind = rewardKind;
				this.RewardData = rewardData;
			}
		}
		
		/// <summary>
		/// スコアの詳細データを示す構造体
		/// </summary>
		public struct ScoreDetailData
		{
			public readonly int Tenbou;
			public readonly int BaseScore;
			public readonly int Rank;
			public readonly int RankScore;

			public ScoreDetailData(int tenbou, int baseScore, int rank, int rankScore)
			{
				this.Tenbou = tenbou;
				this.BaseScore = baseScore;
				this.Rank = rank;
				this.RankScore = rankScore;
			}

			/// <summary>
			/// Produces JSON with lowercase keys that differ from the field names; this struct has
			/// no FromJSONString to read it back.
			/// </summary>
			public override string ToString()
			{
				var table = new Hashtable();
				table.Add("tenbou", Tenbou);
                table.Add("baseScore", BaseScore);
                table.Add("rank", Rank);
                table.Add("rankScore", RankScore);
				
				return NewJSON.JsonEncode(table);
			}
		}
		
		/// <summary>
		/// 目毎のイベント結果データを示す構造体
		/// </summary>
		public struct EventSyumokuResult : IEquatable<EventSyumokuResult>
		{
			/// <summary>
			/// Unknown is 0, so a default ScoreAggregateType value reads as Unknown.
			/// </summary>
			public enum ScoreAggregateType
			{
				Unknown = 0,
				OldEvent = 1,
				NewEvent = 2
			}

			public readonly int eventId;
			public readonly int syumokuNo;
			public readonly PlayerData playerData;
			public readonly ResultData? resultData;
			public readonly int? scoreVariation;
			public readonly int? bestScoreVariation;
			public readonly TreasureChanceResult? treasureChanceResult;
			public readonly ScoreDetailData? scoreDetail;
			/// <summary>
			/// Nullable, so an absent type is distinct from Unknown.
			/// </summary>
			public readonly ScoreAggregateType? scoreType;
			
			public EventSyumokuResult(int eventId, int syumokuNo, PlayerData playerData, ResultData? resultData,
				int? scoreVariation, int? bestScoreVariation, TreasureChanceResult? treasureChanceResult, ScoreDetailData? scoreDetail,
				ScoreAggregateType? scoreType)
			{
				this.eventId = eventId;
				this.syumokuNo = syumokuNo;
				this.playerData = playerData;
				this.resultData = resultData;
				this.scoreVariation = scoreVariation;
				this.bestScoreVariation = bestScoreVariation;
				this.treasureChanceResult = treasureChanceResult;
				this.scoreDetail = scoreDetail;
				this.scoreType = scoreType;
			}

			public bool Equals(EventSyumokuResult other)
			{
				// resultData matches when both are empty, or when both are set with equal values.
				// bestScoreVariation and treasureChanceResult are not compared. scoreDetail is
				// compared through Nullable.Equals, which falls back to the default ValueType
				// equality of ScoreDetailData.
				return eventId == other.eventId && syumokuNo == other.syumokuNo
					&& playerData.Equals(other.playerData)
					&& (resultData.HasValue ? other.resultData.HasValue && resultData.Value.Equals(other.resultData.Value) : !other.resultData.HasValue)
					&& scoreVariation.Equals(other.scoreVariation) && scoreDetail.Equals(other.scoreDetail) && scoreType == other.scoreType;
			}
		}
		
		/// <summary>
		/// ダウンロードするデータを示す構造体
		/// </summary>
		public struct DownloadData
		{
			public readonly string Name;
			public readonly string URL;
			public readonly DateTime CacheLimit;
			
			public DownloadData(string name, string url, DateTime cacheLimit)
			{
				this.Name = name;
				this.URL = url;
				this.CacheLimit = cacheLimit;
			}
		}

		/// <summary>
		/// アナウンスデータを示す構造体
		/// </summary>
		public struct AnnounceData
		{
			public readonly string Name;

			public AnnounceData(string name)
			{
				this.Name = name;
			}
		}
	}
}
