/*
 * Reads YakuOdds from args as two Int32 values, level then odds; a list is a count then that many
 * pairs.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
	public class YakuOddsDeserialize
	{
		public YakuOddsDeserialize ()
		{
		}

		public static YakuOdds conv (DeserializeArgs args)
		{
			YakuLevel level = (YakuLevel)Int32Deserialize.conv (args);
			int odds = Int32Deserialize.conv (args);
			return new YakuOdds (level, odds);
		}

		public static List<YakuOdds> convList (DeserializeArgs args)
		{
			List<YakuOdds> ret = new List<YakuOdds> ();
			int len = 0;
			// A zero or negative count skips the loop and returns an empty list.
			args.Get (out len);
			for (int i = 0; i < len; ++i) {
				YakuOdds data = conv (args);
				ret.Add (data);
			}
			return ret;
		}
	}

}
