/*
 * Builds the matching division key for the current game mode. It appends fixed two-letter codes
 * for the mode category, the rule, and the seat count and length, then the rule version, a speed
 * letter and a trailing "Pb". A non-multiplayer game gets the same fixed fallback string instead.
 * So does any official subtype or rule that none of the checks recognises.
 */
using UnityEngine;

namespace MJM
{
	public static partial class GameModeUtil
	{
		public static string MakeMatchinDivision()
		{
			if ( IsMultiPlay() == false) return "FrMuMj4TV01NPb";
			
			string retStr = string.Empty; 
			
			if( IsOfficial())
			{
				retStr = "Of";
				if( IsDani() ) retStr += "Da";
				else if( IsHighRank() ) retStr += "Hi";
				else if( IsEvent() )    retStr += "Ea";
				else if( IsSpecialMode()) retStr += "Eb";
				else if( IsEventC() )   retStr += "Ec";
				else if( IsEventD() )   retStr += "Ed";
				else  return "FrMuMj4TV01NPb";
			}
			else if( IsPV()) retStr = "FrPv";
			else   retStr = "FrMu";

			// Only the first matching rule adds a code, so the order of checks decides the result.
			// For example, inflation combined with chips skips "If" here and reaches the chip
			// branch as "Ci".
			if( IsKuitanNashiRule()) retStr+= "Tn";
			else if( IsDeflationRule()) retStr+= "Df";
			else if( IsInflationRule() && IsChipRule() == false) retStr+= "If";
			else if( IsWaremeRule()) retStr+= "Wr";
			else if( Is10ManmochiRule()) retStr+= "Ju";
			else if( IsChipRule())
			{
				if(IsDoraZoushokuRule()) retStr+= "Cz";
				else if(IsAka2MaiDoubleDoraRule()) retStr+= "Cb";
				else if(IsInflationRule())retStr+= "Ci";
				else                      retStr+= "Cp";
			}
			else if( Is4KyokuRule())  retStr+= "4k";
			else if( Is3KyokuRule())  retStr+= "3k";
			else if( Is1KyokuRule())
			{
				if( IsDoubleDoraRule()) retStr+= "Id";
				else if( IsAka2MaiRule()) retStr+= "Ir";
				else if( IsAka2MaiDoubleDoraRule()) retStr+= "Ib";
				else retStr+= "Ik";
			}
			else if( IsDoubleDoraRule()) retStr+= "Dd";
			else if( IsAka2MaiRule()) retStr+= "Rt";
			else if( IsAka2MaiDoubleDoraRule()) retStr+= "RD";
			else if( IsDoraZoushokuRule()) retStr+= "Dz";
			else if( IsMJRule()) retStr+= "Mj";
			else if( IsMLeagueRule()) retStr+= "ML";
			else if( IsPV()) retStr+= "Mj";
			else return "FrMuMj4TV01NPb";

			// Worked example: an official Dani game with the kuitan-nashi rule, four seats and
			// hanchan gives "OfDaTn4H". The rule version follows, then "N" at normal speed, then
			// "Pb".
			if( IsSanma())
			{
				if( IsHanchan()) retStr+= "3H";
				else retStr+= "3T";
			}
			else
			{
				if( IsHanchan()) retStr+= "4H";
				else retStr+= "4T";
			}
			retStr += getRuleVersion();
			if( CurrentGameModeAttribute == GameModeAttribute.SlowGame)
				retStr += "S";
			else
				retStr += "N";

			retStr += "Pb";
			return retStr;
		}
	}

}
