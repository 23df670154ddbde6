/*
 * Decodes spYakuOddsList through YakuOddsDeserialize.convList, so each entry is its own count plus
 * level/odds pairs.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
	public class spYakuOddsListDeserialize
	{
		public spYakuOddsListDeserialize ()
		{
		}

		public static spYakuOddsList conv (DeserializeArgs args)
		{
			List<YakuOdds> oods = YakuOddsDeserialize.convList (args);
			return new spYakuOddsList (oods);
		}

		public static List<spYakuOddsList> convList (DeserializeArgs args)
		{
			List<spYakuOddsList> ret = new List<spYakuOddsList> ();
			int len = 0;
			// Counts nest: an outer 1 and an inner 3 yield one list holding three YakuOdds, six
			// Int32 values.
			args.Get (out len);
			for (int i = 0; i < len; ++i) {
				spYakuOddsList data = conv (args);
				ret.Add (data);
			}
			return ret;
		}
	}

}
