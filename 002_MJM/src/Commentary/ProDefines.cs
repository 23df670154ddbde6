/*
 * Defines the numeric call IDs for the professional players that commentary can name. None is 0
 * and every other entry has a fixed value from 1 to 39.
 */
using UnityEngine;

using NORLATEC;
using MJM;

namespace Commentary
{
	public class ProDefines
	{
		/// <summary>
		/// The values are written out explicitly, so reordering or inserting entries does not shift
		/// existing numbers. Code that stores or compares these IDs relies on them staying fixed.
		/// </summary>
		public enum CallID
		{
			None			= 0,
			SuzukiTarou		= 1,
			SuzukiTatsuya	= 2,
			ShibukawaNanba	= 3,
			AiuchiYoshie	= 4,
			UnusedPro1		= 5,
			MurakamiJyun		= 6,
			SatouKiyomasa		= 7,
			AraiKeibun		= 8,
			IshiiKazuma		= 9,
			HinataAiko		= 10,
			KobayashiGou		= 11,
			OoiTakaharu		= 12,
			KiharaKouichi		= 13,
			MatsugaseTakaya	= 14,
			Mizumakiwataru	= 15,
			SakamotoMasashi	= 16,
			OshidaYukio		= 17,
			YajimaTooru		= 18,
			KoudouSeiichi	= 19,
			OosawaFumina		= 20,
			IshiiAya			= 21,
			IshibashiNobuhiro	= 22,
			KayamoriSayaka	= 23,
			OohiraAki		= 24,
			AgaHisanao		= 25,
			AsakuraYukari	= 26,
			TaniiShigefumi	= 27,
			ShimizuEiji		= 28,
			AsamiMaki		= 29,
			AshikiYuu		= 30,
			SuzukiYuu		= 31,
			SakaiHidetaka	= 32,
			UenoAimi		= 33,
			NakabayashiKei	= 34,
			ShirotaMio		= 35,
			NiitsuKiyoshi	= 36,
			KanekoMasateru	= 37,
			TsuchidaKousyou	= 38,
			IdeYousuke		= 39
		}
	}
}
