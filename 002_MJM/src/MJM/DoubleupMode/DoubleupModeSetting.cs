/*
 * Pairs a special mode's shared data with the doubleup-only settings. The initial bet, chip limit
 * and the weekday and holiday reception times are stored at construction, while every other
 * property reads through to the wrapped SpecialModeData on each access.
 */
namespace MJM.DoubleupMode
{
	public class DoubleupModeSetting
	{
		/// <summary>
		/// Source for each forwarding property below, such as TableID, Mode and the chip rate,
		/// charge and deposit values.
		/// </summary>
		private readonly SpMode.SpecialModeData modeData;

		public readonly int InitialBet;
		public readonly int ChipLimit;
		public readonly string WeekdayOpenTime;
		public readonly string WeekdayCloseTime;
		public readonly string HolidayOpenTime;
		public readonly string HolidayCloseTime;

		/// <summary>
		/// Stores each argument as given, with no validation or conversion.
		/// </summary>
		public DoubleupModeSetting(SpMode.SpecialModeData specialModeData, int initialBet, int chipLimit, string weekdayOpenTime, string weekdayCloseTime, string holidayOpenTime, string holidayCloseTime)
		{
			modeData = specialModeData;

			InitialBet = initialBet;
			ChipLimit = chipLimit;
			WeekdayOpenTime = weekdayOpenTime;
			WeekdayCloseTime = weekdayCloseTime;
			HolidayOpenTime = holidayOpenTime;
			HolidayCloseTime = holidayCloseTime;
		}

		public int TableID
		{
			get { return modeData.TableID; }
		}

		public GameMode Mode
		{
			get { return modeData.Mode; }
		}

		public GameModeAttribute Attribute
		{
			get { return modeData.Attribute; }
		}

		public int MJChipRate
		{
			get { return modeData.MJChipRate; }
		}

		public int MJChipCharge
		{
			get { return modeData.MJChipCharge; }
		}

		public int MJChipDeposit
		{
			get { return modeData.MJChipDeposit; }
		}

		public string StartTime
		{
			get { return modeData.StartTime; }
		}

		public string EndTime
		{
			get { return modeData.EndTime; }
		}

		public string ConfigHash
		{
			get { return modeData.ConfigHash; }
		}

		public int ScheduleID
		{
			get { return modeData.ScheduleID; }
		}

		public string RuleName
		{
			get { return modeData.RuleName; }
		}

		/// <summary>
		/// Builds a JSON-shaped line: the doubled braces in the format string produce literal
		/// braces, mode_data is inserted through the wrapped object's own ToString, and the four
		/// reception times are quoted.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{{\"mode_data\":{0}, \"initial_bet\":{1}, \"chip_limit\":{2}, \"weekday_open_time\":\"{3}\", \"weekday_close_time\":\"{4}\", \"holiday_open_time\":\"{5}\", \"holiday_close_time\":\"{6}\"}}", modeData,InitialBet, ChipLimit, WeekdayOpenTime, WeekdayCloseTime, HolidayOpenTime, HolidayCloseTime);
		}
	}
}
