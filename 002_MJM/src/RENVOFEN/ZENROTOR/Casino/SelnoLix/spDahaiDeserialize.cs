/*
 * Decodes spDahai from args as richi (boolean), then pos and sutehai (Int32); a list is a count
 * then that many triples.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
	public class spDahaiDeserialize
	{
		public spDahaiDeserialize ()
		{
		}

		public static spDahai conv (DeserializeArgs args)
		{
			bool richi = BooleanDeserialize.conv (args);
			int pos = Int32Deserialize.conv (args);
			int sutehai = Int32Deserialize.conv (args);
			return new spDahai (richi, pos, sutehai);
		}

		public static List<spDahai> convList (DeserializeArgs args)
		{
			List<spDahai> ret = new List<spDahai> ();
			int len = 0;
			// With a count of 2, six values follow it: two triples.
			args.Get (out len);
			for (int i = 0; i < len; ++i) {
				spDahai data = conv (args);
				ret.Add (data);
			}
			return ret;
		}
	}

}
