/*
 * Holds one special-mode table's settings as read-only fields and renders them as JSON text. The
 * shared settings are set by the base constructor. Four overloads chain to it and each sets one
 * mode payload (chip competition, genten koubou, ikkyoku or doubleup), so any instance built here
 * has at most one payload. The other payloads stay null. ToString writes every field and calls
 * each non-null payload's ToJSONString for the nested objects. A null payload is written as the
 * literal null.
 */
using System.Collections.Generic;
using System.Linq;

namespace MJM.SpMode {
	public class SpecialModeData {
		public readonly int TableID;
		public readonly GameMode Mode;
		public readonly GameModeAttribute Attribute;
		public readonly int MJChipRate;
		public readonly int MJChipCharge;
		public readonly int MJChipDeposit;
		public readonly string StartTime;
		public readonly string EndTime;
		public readonly string ConfigHash;
		public readonly int ScheduleID;
		public readonly string WeekdayOpenTime;
		public readonly string WeekdayCloseTime;
		public readonly string HolidayOpenTime;
		public readonly string HolidayCloseTime;
		public readonly ChipCompetitionData ChipCompetition;
		public readonly GentenKoubouData GentenKoubou;
		public readonly IkkyokuData Ikkyoku;
		public readonly DoubleupData Doubleup;
		public readonly string RuleName;


		/// <summary>
		/// Its JSON is the same shape as GentenKoubouData's: ChipVariation 3 gives
		/// {"variation_chip":3}.
		/// </summary>
		public class ChipCompetitionData {
			public readonly int ChipVariation;

			public ChipCompetitionData( int chipVariation ) {
				ChipVariation = chipVariation;
			}
			public string ToJSONString() {
				return string.Format(
					@"{{""variation_chip"":{0}}}",
					ChipVariation );
			}

			public override string ToString() {
				return ToJSONString();
			}
		}

		/// <summary>
		/// Serializes exactly like ChipCompetitionData, so only the payload slot it fills tells the
		/// two apart.
		/// </summary>
		public class GentenKoubouData
		{
			public readonly int ChipVariation;

			public GentenKoubouData( int chipVariation ) {
				ChipVariation = chipVariation;
			}
			public string ToJSONString() {
				return string.Format(
					@"{{""variation_chip"":{0}}}",
					ChipVariation );
			}

			public override string ToString() {
				return ToJSONString();
			}
		}

		public class IkkyokuData {
			/// <summary>
			/// Maps each reward type to an amount. ToJSONString writes the entries in the
			/// dictionary's enumeration order.
			/// </summary>
			public readonly Dictionary<RewardType, int> RewardTable;

			public static string ToJsonKey( RewardType type ) {
				// Both lookups scan jsonKeyTable linearly, and First throws
				// InvalidOperationException when nothing matches. JsonKeyToRewardType("mangan")
				// returns Mangan, and an unknown key such as "5han" throws.
				return jsonKeyTable.First( a => a.Item1 == type ).Item2;
			}
			public static RewardType JsonKeyToRewardType( string jsonKey ) {
				return jsonKeyTable.First( a => a.Item2 == jsonKey ).Item1;
			}

			/// <summary>
			/// 報酬タイプ
			/// </summary>
			public enum RewardType {
				Han1,
				Han2,
				Han3,
				Han4,
				Mangan,
				Haneman,
				Baiman,
				Sanbaiman,
				Jackpot,
				SuperJackpot,
			}
			/// <summary>
			/// Each enum value appears once and each key string once, so ToJsonKey and
			/// JsonKeyToRewardType are exact inverses of each other.
			/// </summary>
			private static readonly Prj.Tuple<RewardType, string>[] jsonKeyTable = new[] {
				Prj.TupleUtil.Make( RewardType.Han1, "1han" ),
				Prj.TupleUtil.Make( RewardType.Han2, "2han" ),
				Prj.TupleUtil.Make( RewardType.Han3, "3han" ),
				Prj.TupleUtil.Make( RewardType.Han4, "4han" ),
				Prj.TupleUtil.Make( RewardType.Mangan, "mangan" ),
				Prj.TupleUtil.Make( RewardType.Haneman, "haneman" ),
				Prj.TupleUtil.Make( RewardType.Baiman, "baiman" ),
				Prj.TupleUtil.Make( RewardType.Sanbaiman, "sanbaiman" ),
				Prj.TupleUtil.Make( RewardType.Jackpot, "jackpot" ),
				Prj.TupleUtil.Make( RewardType.SuperJackpot, "superjackpot" ),
			};

			public IkkyokuData( Dictionary<RewardType, int> rewardTable ) {
				RewardTable = rewardTable;
			}
			/// <summary>
			/// Keys are written through ToJsonKey, so Han1
			/// is written as "1han". For example {Han1:10, Mangan:50} gives {"1han":10,
			/// "mangan":50}. A null RewardTable throws.
			/// </summary>
			public string ToJSONString() {
				// Each pair becomes "key":value, and the pairs are joined with ", " inside one
				// pair of braces.
				return string.Format(
					@"{{{0}}}",
					PrjStringUtil.ConcatWithDelimiter(
						RewardTable.Select( kv => string.Format(
							@"""{0}"":{1}",
							ToJsonKey( kv.Key ),
							kv.Value ) ),
						", " ) );
			}

			public override string ToString() {
				return ToJSONString();
			}
		}

		public class DoubleupData {
			public readonly int InitialBet;
			public readonly int ChipLimit;

			public DoubleupData( int initialBet, int chipLimit ) {
				InitialBet = initialBet;
				ChipLimit = chipLimit;
			}
			/// <summary>
			/// InitialBet 100 and ChipLimit 800 give {"initial_bet":100, "chip_limit":800}.
			/// </summary>
			public string ToJSONString() {
				return string.Format(
					@"{{""initial_bet"":{0}, ""chip_limit"":{1}}}",
					InitialBet,
					ChipLimit );
			}

			public override string ToString() {
				return ToJSONString();
			}
		}

		/// <summary>
		/// Sets only the shared fields, so all four payload fields stay null and ToString writes
		/// null for each of them.
		/// </summary>
		public SpecialModeData(
			int tableID,
			GameMode mode,
			GameModeAttribute attribute,
			int mjchipRate,
			int mjchipCharge,
			int mjchipDeposit,
			string startTime,
			string endTime,
			string configHash,
			int scheduleID,
			string weekdayOpenTime,
			string weekdayCloseTime,
			string holidayOpenTime,
			string holidayCloseTime,
			string ruleName ) {
			TableID = tableID;
			Mode = mode;
			Attribute = attribute;
			MJChipRate = mjchipRate;
			MJChipCharge = mjchipCharge;
			MJChipDeposit = mjchipDeposit;
			StartTime = startTime;
			EndTime = endTime;
			ConfigHash = configHash;
			ScheduleID  = scheduleID;
			WeekdayOpenTime = weekdayOpenTime;
			WeekdayCloseTime = weekdayCloseTime;
			HolidayOpenTime = holidayOpenTime;
			HolidayCloseTime = holidayCloseTime;
			RuleName = ruleName;
		}
		
		/// <summary>
		/// The chained constructor runs first, then the one payload is set, so the object never
		/// holds more than this payload.
		/// </summary>
		public SpecialModeData( int tableID, GameMode mode, GameModeAttribute attribute, int mjchipRate,
		int mjchipCharge, int mjchipDeposit, string startTime, string endTime, string configHash, int scheduleID,
		string weekdayOpenTime, string weekdayCloseTime, string holidayOpenTime, string holidayCloseTime, string ruleName,
		ChipCompetitionData chipCompetition )
			: this( tableID, mode, attribute, mjchipRate, mjchipCharge, mjchipDeposit, startTime, endTime, configHash,
			scheduleID, weekdayOpenTime, weekdayCloseTime, holidayOpenTime, holidayCloseTime, ruleName ) {
			ChipCompetition = chipCompetition;
			RuleName = ruleName;
		}
		
		public SpecialModeData( int tableID, GameMode mode, GameModeAttribute attribute, int mjchipRate,
		int mjchipCharge, int mjchipDeposit, string startTime, string endTime, string configHash, int scheduleID,
		string weekdayOpenTime, string weekdayCloseTime, string holidayOpenTime, string holidayCloseTime, string ruleName,
		GentenKoubouData gentenKoubou )
			: this( tableID, mode, attribute, mjchipRate, mjchipCharge, mjchipDeposit, startTime, endTime, configHash,
			scheduleID, weekdayOpenTime, weekdayCloseTime, holidayOpenTime, holidayCloseTime, ruleName ) {
			GentenKoubou = gentenKoubou;
			RuleName = ruleName;
		}
		
		public SpecialModeData( int tableID, GameMode mode, GameModeAttribute attribute, int mjchipRate,
		int mjchipCharge, int mjchipDeposit, string startTime, string endTime, string configHash, int scheduleID,
		string weekdayOpenTime, string weekdayCloseTime, string holidayOpenTime, string holidayCloseTime, string ruleName,
		IkkyokuData ikkyoku )
			: this( tableID, mode, attribute, mjchipRate, mjchipCharge, mjchipDeposit, startTime, endTime, configHash,
			scheduleID, weekdayOpenTime, weekdayCloseTime, holidayOpenTime, holidayCloseTime, ruleName ) {
			Ikkyoku = ikkyoku;
			RuleName = ruleName;
		}

		public SpecialModeData( int tableID, GameMode mode, GameModeAttribute attribute, int mjchipRate,
		int mjchipCharge, int mjchipDeposit, string startTime, string endTime, string configHash, int scheduleID,
		string weekdayOpenTime, string weekdayCloseTime, string holidayOpenTime, string holidayCloseTime, string ruleName,
		DoubleupData doubleup )
			: this( tableID, mode, attribute, mjchipRate, mjchipCharge, mjchipDeposit, startTime, endTime, configHash,
			scheduleID, weekdayOpenTime, weekdayCloseTime, holidayOpenTime, holidayCloseTime, ruleName ) {
			Doubleup = doubleup;
			RuleName = ruleName;
		}

		/// <summary>
		/// mode_no is the value GameModeUtil.ToModeNumber returns for Mode, and table_config_id is
		/// TableID. is_slow is true only when Attribute is SlowGame, and NetworkUtil renders that
		/// bool. The string fields sit between the quotes in the format.
		/// </summary>
		public override string ToString() {
			return string.Format(
				@"{{""mode_no"":{0}, ""mjchip_rate"":{1}, ""mjchip_charge"":{2}, ""mjchip_deposit"":{3}, ""start_time"":""{4}"", ""end_time"":""{5}"", ""is_slow"":{6}, ""table_config_id"":{7}, ""config_hash"":""{8}"", ""schedule_id"":{9}, ""weekday_open_time"":""{10}"", ""weekday_close_time"":""{11}"", ""holiday_open_time"":""{12}"", ""holiday_close_time"":""{13}"", ""chip_competition"":{14}, ""genten_koubou"":{15}, ""ikkyoku"":{16}, ""doubleup"":{17}, ""name"":""{18}""}}",
				GameModeUtil.ToModeNumber( Mode ),
				MJChipRate,
				MJChipCharge,
				MJChipDeposit,
				StartTime,
				EndTime,
				Network.NetworkUtil.ToJsonBooleanString( Attribute == GameModeAttribute.SlowGame ),
				TableID,
				ConfigHash,
				ScheduleID,
				WeekdayOpenTime,
				WeekdayCloseTime,
				HolidayOpenTime,
				HolidayCloseTime,
				ChipCompetition != null ? ChipCompetition.ToJSONString() : "null",
				GentenKoubou != null ? GentenKoubou.ToJSONString() : "null",
				Ikkyoku != null ? Ikkyoku.ToJSONString() : "null",
				Doubleup != null ? Doubleup.ToJSONString() : "null",
				RuleName);
		}
	}
}
