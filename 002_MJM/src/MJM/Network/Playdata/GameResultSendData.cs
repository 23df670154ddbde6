/*
 * Carries the results of a game as one PlayerInfo entry per player, with seat, identity, dani
 * level and experience, rating, ranks, score, Tenbou, Kyoutaku, nbKill and the random seed text.
 */
namespace MJM.Network.Playdata
{
    public class GameResultSendData
    {
        public class PlayerInfo
        {
            public int Seat;
            public int PlayID;
            public string Nickname;
            public int DaniExp;
            public DaniLevel Dani;
            public int Rating;
            public int Rank;
            public int Score;
            public int Tenbou;
            public int Kyoutaku;
            public int AbsRank;
            public int nbKill;
            public string RandomSeed;
        }

        /// <summary>
        /// Stays null until it is assigned. Nothing here fixes its length or ties an entry's index
        /// to its Seat.
        /// </summary>
        public GameResultSendData.PlayerInfo[] PlayerInfoArray;
    }
}
