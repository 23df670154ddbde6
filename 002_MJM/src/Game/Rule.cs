/*
 * Holds per-rule constants in static arrays indexed by (int)type, with one column each for tonpuu,
 * hanchan and three-player. SetRule must run first to choose type from the current game mode; type
 * starts at TONPUU otherwise. In network games where rule_server is set, start point, return
 * point, uma and chip rate come from BribeVex.SpAPI instead of the tables.
 */
using System;
namespace Game
{
	public static class Rule
	{
		public enum Type
		{
			TONPUU = 0,
			HANCHAN = 1,
			SANMA = 2,
            MAX = 3
		}

		public enum Length
		{
			TONPUU = 0,
			HANCHAN = 1,
		}

		public enum Renchan
		{
			AGARI = 0,
			TENPAI = 1,
		}

		/// <summary>
		/// Player counts per rule type: three-player uses 3, the others 4. GetUma and GetPackedUma
		/// rely on this count.
		/// </summary>
		private static int[] nb_player = new int[] {
			4, 4, 3
		};

		private static Length[] length = new Length[] {
			Rule.Length.TONPUU, Rule.Length.HANCHAN, Rule.Length.HANCHAN
		};

		private static int[] start_point = new int[] {
			25000, 25000, 35000
		};

		private static int[] return_point = new int[] {
			30000, 30000, 40000
		};

        //[rule, rank]
        private static int[,] uma = new int[,] {
			{ 20, 10, -10, -20 }
			,{ 20, 10, -10, -20 }
			,{ 20, 0, -20, -20 }
		};

        // M.LEAGUE ルール : https://m-league.jp/rule/
        // M-League rule
        private static int[] umaML = new int[] {
            30, 10, -10, -30
        };

        private static Renchan[] renchan = new Renchan[] {
			Rule.Renchan.AGARI, Rule.Renchan.TENPAI, Rule.Renchan.AGARI
		};

		private static int[] tsumibou = new int[] {
			300, 300, 1000
		};

        private static Type type = Type.TONPUU;

        private static void SetRule(Rule.Type rule) {
            if (rule >= Type.MAX)
            {
                type = Type.TONPUU;
            }
            type = rule;
        }
        public static void SetRule()
        {
            // Three-player is checked first, so a three-player hanchan maps to SANMA.
            if (MJM.GameModeUtil.IsSanma())
            {
                SetRule(Rule.Type.SANMA);   
            }
           else if (MJM.GameModeUtil.IsHanchan())
            {
                SetRule(Rule.Type.HANCHAN);   
            }
            else
            {
                SetRule(Rule.Type.TONPUU);   
            }
        }

        public static int GetPlayers()
        {
            return nb_player[(int)type];
        }

        public static Rule.Length GetLength()
        {
            return length[(int)type];
        }

        public static int GetStartPoint()
        {
            if (BribeVex.SpAPI.IsVsNetwork() && BribeVex.SpAPI.rule_server)
            {
                return BribeVex.SpAPI.start_point;
            }
            return start_point[(int)type];
        }

        public static int GetReturnPoint()
        {
            if (BribeVex.SpAPI.IsVsNetwork() && BribeVex.SpAPI.rule_server)
            {
                return BribeVex.SpAPI.return_point;
            }
            return return_point[(int)type];
        }

        public static int GetUma(uint rank)
        {
            // Out-of-range ranks are clamped to the last place. In three-player, rank 3 becomes 2
            // and returns -20.
            if (rank >= nb_player[(int)type])
            {
                rank = (uint)nb_player[(int)type] - 1;
            }

            if (BribeVex.SpAPI.IsVsNetwork() && BribeVex.SpAPI.rule_server)
            {
                return BribeVex.SpAPI.uma[rank];
            }
            
            // M-League rule
            if (MJM.GameModeUtil.IsMLeagueRule())
            {
                return umaML[rank];
            }
            
            return uma[(int)type, rank];
        }
		public static int GetPackedUma()
		{
            if (BribeVex.SpAPI.IsVsNetwork())
            {
            }
            // Each uma fills one byte, first place in the high byte. Negative values keep their
            // two's-complement low byte, so {20, 10, -10, -20} packs to 0x140AF6EC. In
            // three-player the low byte is 0.
            uint uma_0 = (uint)(GetUma(0) << 24 & 0xff000000);
			uint uma_1 = (uint)(GetUma(1) << 16 & 0x00ff0000);
			uint uma_2 = (uint)(GetUma(2) << 8 & 0x0000ff00);
			uint uma_3 = (uint)(nb_player[(int)type] == 3 ? 0 :  GetUma(3) << 0 & 0x000000ff );
			return (int)(uma_0 | uma_1 | uma_2 | uma_3);
		}

		public static int GetTobiPoint()
		{
			return 0;
		}

		public static int GetChipRate()
		{
			if( BribeVex.SpAPI.IsVsNetwork() && BribeVex.SpAPI.rule_server ) {
				return BribeVex.SpAPI.chip_rate;
			} else {
				return 0;
			}
		}

		public static Rule.Renchan GetRenchanRule()
		{
			return renchan[(int)type];
		}

		public static int GetTsumibou()
		{
			// Tsumibou per rule type: 300 for tonpuu and hanchan, 1000 for three-player.
			return tsumibou[(int)type];
		}
	}
}
