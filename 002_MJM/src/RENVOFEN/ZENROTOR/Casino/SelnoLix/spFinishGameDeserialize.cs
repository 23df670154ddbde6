/*
 * Decodes spFinishGame from args as one string, authKey; a list is a count then that many strings.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
	public class spFinishGameDeserialize
	{
		public spFinishGameDeserialize ()
		{
		}

		public static spFinishGame conv (DeserializeArgs args)
		{
			string auth_key = StringDeserialize.conv (args);
			spFinishGame ret = new spFinishGame (auth_key);
			return ret;
		}

		public static List<spFinishGame> convList (DeserializeArgs args)
		{
			List<spFinishGame> ret = new List<spFinishGame> ();
			int len = 0;
			// Zero or a negative count yields an empty list, not null.
			args.Get (out len);
			for (int i = 0; i < len; ++i) {
				spFinishGame data = conv (args);
				ret.Add (data);
			}
			return ret;
		}
	}

}
