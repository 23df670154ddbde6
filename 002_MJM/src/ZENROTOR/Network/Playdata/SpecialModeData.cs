/*
 * Immutable value type holding one special game mode's table settings. The constructor copies each
 * argument into a readonly field, and ToString writes them out as one JSON-style object whose keys
 * and order come from its format string, not the field names.
 */
using MJM;
using MJM.Network;
namespace ZENROTOR.Network.Playdata
{
public struct SpecialModeData
{
	public readonly int TableID;
	public readonly GameMode Mode;
	/// <summary>
	/// Kept as an enum, but ToString reduces it to the is_slow flag, which is true only for
	/// GameModeAttribute.SlowGame.
	/// </summary>
	public readonly GameModeAttribute Attribute;
	public readonly string Name;
	public readonly bool EnableSoudatsu;
	public readonly int DaniBorder;
	public readonly int MJChipRate;
	public readonly int MJChipCharge;
	public readonly int MJChipDeposit;
	public readonly string StartTime;
	public readonly string EndTime;
	public readonly string ConfigHash;
	public readonly int ScheduleID;

	public SpecialModeData(int tableID, GameMode mode, GameModeAttribute attribute, string name, bool enableSoudatsu, int daniBorder, int mjchipRate, int mjchipCharge, int mjchipDeposit, string startTime, string endTime, string configHash, int scheduleID) {
		this.TableID = tableID;
		this.Mode = mode;
		this.Attribute = attribute;
		this.Name = name;
		this.EnableSoudatsu = enableSoudatsu;
		this.DaniBorder = daniBorder;
		this.MJChipRate = mjchipRate;
		this.MJChipCharge = mjchipCharge;
		this.MJChipDeposit = mjchipDeposit;
		this.StartTime = startTime;
		this.EndTime = endTime;
		this.ConfigHash = configHash;
		this.ScheduleID = scheduleID;
	}
	
	public override string ToString() {
		// Doubled braces print as literal braces. Placeholders match arguments by position: Mode
		// becomes its number via GameModeUtil.ToModeNumber, TableID is written as table_config_id,
		// and only string values are quoted.
		return string.Format("{{" +
				"\"mode_no\":{0}, " +
				"\"name\":\"{1}\", " +
				"\"enable_soudatu\":{2}, " +
				"\"dani_border\":{3}, " +
				"\"mjchip_rate\":{4}, " +
				"\"mjchip_charge\":{5}, " +
				"\"mjchip_deposit\":{6}, " +
				"\"start_time\":\"{7}\", " +
				"\"end_time\":\"{8}\", " +
				"\"is_slow\":{9}, " +
				"\"table_config_id\":{10}, " +
				"\"config_hash\":\"{11}\", " +
				"\"schedule_id\":{12}" +
				"}}",
				GameModeUtil.ToModeNumber(this.Mode),
				this.Name,
				NetworkUtil.ToJsonBooleanString(this.EnableSoudatsu),
				this.DaniBorder,
				this.MJChipRate,
				this.MJChipCharge,
				this.MJChipDeposit,
				this.StartTime,
				this.EndTime,
				NetworkUtil.ToJsonBooleanString(this.Attribute == GameModeAttribute.SlowGame),
				this.TableID,
				this.ConfigHash,
				this.ScheduleID);
		}
}
}
