/*
 * Immutable record of one mag's id, level, experience and level borders. It is built from a JSON
 * object, and ToString writes it back out with the same key names.
 */
using System.Collections;

namespace MJM.Network.Playdata
{
	public class MagData
	{
		public readonly int ID;
		public readonly int Level;
		public readonly int Exp;
		public readonly int LevelBorderLow;
		public readonly int LevelBorderHigh;


		public MagData(int id, int level, int exp, int lvBorderLow, int lvBorderHigh)
		{
			this.ID = id;
			this.Level = level;
			this.Exp = exp;
			this.LevelBorderLow = lvBorderLow;
			this.LevelBorderHigh = lvBorderHigh;
		}

		private MagData() { }


		public override string ToString()
		{
			return string.Format("{{\"mag_id\":{0}, \"lv\":{1}, \"exp\":{2}, \"lv_border_low\":{3}, \"lv_border_high\":{4}}}", this.ID, this.Level, this.Exp, this.LevelBorderLow, LevelBorderHigh);
		}


		/// <summary>
		/// Returns null for a null object or when any field lookup or cast throws, so callers check
		/// for null instead of catching.
		/// </summary>
		public static MagData CreateFromJSONObject(Hashtable json)
		{
			if ( json == null ) { return null; }

			try
			{
				return new MagData(
					id: (int)JSONUtil.GetNumberFromJSON(json, "mag_id"),
					level: (int)JSONUtil.GetNumberFromJSON(json, "lv"),
					exp: (int)JSONUtil.GetNumberFromJSON(json, "exp"),
					lvBorderLow: (int)JSONUtil.GetNumberFromJSON(json, "lv_border_low"),
					lvBorderHigh: (int)JSONUtil.GetNumberFromJSON(json, "lv_border_high")
				);
			}
			catch { return null; }
		}
	}
}
