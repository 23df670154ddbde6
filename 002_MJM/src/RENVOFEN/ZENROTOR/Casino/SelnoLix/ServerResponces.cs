/*
 * Plain result holders filled by the matching Deserialize classes through their constructors.
 * spSessionData, YakuOdds, spYakuOddsList and spFinishGame have readonly fields, while spAction
 * and spDahai keep writable ones.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
	public class spSessionData
	{
		public readonly bool is_open;
		public readonly spUserData user;
		public spSessionData(bool o, spUserData u)
		{
			is_open = o;
			user = u;
		}
	}
		
	public class spAction
	{
		public bool tenhou;
		public bool ryukyoku;
		public bool agari;
		public spAction(bool t, bool r, bool a)
		{
			tenhou = t;
			ryukyoku = r;
			agari = a;
		}
	}
		
	public class spDahai
	{
		public bool richi;
		public int pos;
		public int sutehai;
		public spDahai(bool r, int p, int s)
		{
			richi = r;
			pos = p;
			sutehai = s;
		}
	}

	public class YakuOdds
	{
		public readonly YakuLevel level;
		public readonly int odds;
		public YakuOdds(YakuLevel y, int o)
		{
			level = y;
			odds = o;
		}
	}
		
	public class spYakuOddsList
	{
		/// <summary>
		/// Readonly fixes only the reference: the caller's list is stored, not copied, so later
		/// changes to that list show here.
		/// </summary>
		public readonly List<YakuOdds> oddsList;
		public spYakuOddsList(List<YakuOdds> o)
		{
			oddsList = o;
		}
	}
		
	public class spFinishGame
	{
		public readonly string authKey;
		public spFinishGame(string auth_key)
		{
			authKey = auth_key;
		}
	}
}
