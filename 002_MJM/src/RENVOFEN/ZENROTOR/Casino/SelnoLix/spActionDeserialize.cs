/*
 * Decodes spAction from args as three booleans in the order tenhou, ryukyoku, agari; a list is a
 * leading count then that many entries.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
	public class spActionDeserialize
	{
		public spActionDeserialize ()
		{
		}

		public static spAction conv (DeserializeArgs args)
		{
			// Swapping these reads would give each flag another's value.
			bool tenhou = BooleanDeserialize.conv (args);
			bool ryukyoku = BooleanDeserialize.conv (args);
			bool agari = BooleanDeserialize.conv (args);
			return new spAction (tenhou, ryukyoku, agari);
		}

		public static List<spAction> convList (DeserializeArgs args)
		{
			List<spAction> ret = new List<spAction> ();
			int len = 0;
			args.Get (out len);
			for (int i = 0; i < len; ++i) {
				spAction data = conv (args);
				ret.Add (data);
			}
			return ret;
		}
	}

}
