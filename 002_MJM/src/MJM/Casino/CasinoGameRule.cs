/*
 * Pairs a casino game with its rule enum. Instances come only from the factories, so Slot holds a
 * SlotRule, Poker a PokerRule and SelnoLix SelnoLixRule.Default.
 */
using System;

namespace MJM.Casino
{
	/// <summary>
	/// カジノゲームのルールを表すクラス.
	/// </summary>
	public class CasinoGameRule
	{
		public readonly CasinoGame Game;
		public readonly Enum Rule;
		
		private CasinoGameRule(CasinoGame game, Enum rule)
		{
			Game = game;
			Rule = rule;
		}
		
		public static CasinoGameRule CreateSlotGameRule(SlotRule rule)
		{
			return new CasinoGameRule(CasinoGame.Slot, rule);
		}
		
		public static CasinoGameRule CreatePokerGameRule(PokerRule rule)
		{
			return new CasinoGameRule(CasinoGame.Poker, rule);
		}
		
		public static CasinoGameRule CreateSelnoLixGameRule()
		{
			return new CasinoGameRule(CasinoGame.SelnoLix, SelnoLixRule.Default);
		}
		
		/// <summary>
		/// ゲームのルール型を取得する.
		/// </summary>
		public Type GetRuleType()
		{
			switch(Game){
			case CasinoGame.Poker:return typeof(PokerRule);
			case CasinoGame.Slot:return typeof(SlotRule);
			case CasinoGame.SelnoLix:return typeof(SelnoLixRule);
			}
			// Reached only for a CasinoGame value with no case above.
			throw new InvalidOperationException("Unknown game: " + Game);
		}
	}
}
