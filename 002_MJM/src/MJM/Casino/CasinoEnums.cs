/*
 * Enumerates casino games and the rules for each game, and every enum starts at Unknown, which is
 * 0.
 */
namespace MJM.Casino
{
	public enum CasinoGame
	{
		Unknown,

		Slot,
		Poker,
		SelnoLix
	}

	public enum SlotRule
	{
		Unknown,

		TimeToSpinDouble,
		TimeToSpinWild,
		TimeToSpinRush,
		TimeToSpinExtreme
	}

	public enum PokerRule
	{
		Unknown,

		JokersWild,
		JokersDouble
	}

	public enum SelnoLixRule
	{
		Unknown,

		Default
    }
}
