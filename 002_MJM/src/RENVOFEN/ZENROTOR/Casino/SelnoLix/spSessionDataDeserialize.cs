/*
 * Decodes spSessionData from args as the is_open boolean, then a spUserData read by
 * spUserDataDeserialize from the same args, so the user's fields must follow the flag; a list is a
 * count then that many records.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
	public class spSessionDataDeserialize
	{
		public spSessionDataDeserialize ()
		{
		}

		public static spSessionData conv (DeserializeArgs args)
		{
			bool is_open = BooleanDeserialize.conv (args);
			spUserData user = spUserDataDeserialize.conv (args);
			return new spSessionData (is_open, user);
		}

		public static List<spSessionData> convList (DeserializeArgs args)
		{
			List<spSessionData> ret = new List<spSessionData> ();
			int len = 0;
			args.Get (out len);
			for (int i = 0; i < len; ++i) {
				spSessionData data = conv (args);
				ret.Add (data);
			}
			return ret;
		}
	}

}
