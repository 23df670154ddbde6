/*
 * Defines card suits, card symbols and face-down/face-up posture as enums; Suit and Symbol both
 * reserve zero for Unknown.
 */
using UnityEngine;

namespace CasinoDisp.Card
{
	public class CardDefines
	{
		public enum Suit {
			Unknown = 0,
			SPADE,
			HEART,
			DIAMOND,
			CLUB
		}
		
		/**
		 * カード記号
		 */
		public enum Symbol
		{
			Unknown = 0,
			/// <summary>
			/// Symbol values equal card ranks: ACE is 1, NUM_10 is 10, KING is 13 and JOKER is 14.
			/// </summary>
			ACE = 1,	// A
			NUM_2,		// 2
			NUM_3,		// 3
			NUM_4,		// 4
			NUM_5,		// 5
			NUM_6,		// 6
			NUM_7,		// 7
			NUM_8,		// 8
			NUM_9,		// 9
			NUM_10,		// 10
			JACK,		// J
			QUEEN,		// Q
			KING,		// K
			JOKER
		}
		
		public enum Posture {
			CLOSE = 0,
			OPEN = 1
		}
	}
}
