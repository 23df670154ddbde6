/*
 * Converts a poker main-game result from BribeVex.PokerAPI into display data: player status with
 * the three funds, level and win count, the hand name, the jackpot flag, each card with its
 * matching pieces entry, and the next poker mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CasinoDisp.Card.Poker
{
    public class MainGameResult
    {
        public readonly Defines.CasinoPlayerStatus PlayerStatus;
        public readonly BribeVex.PokerAPI.PokerHandName HandName;
        public readonly bool IsJackpot;
        public readonly List<PlayerCardInfo> PlayerCardInfoList;
        public readonly BribeVex.PokerAPI.PokerMode NextMode;

        public MainGameResult(BribeVex.PokerAPI.spPokerMainGameResult result)
        {
            // The Fundage arguments are given in the order mjchip, gold, cchip, matching
            // Defines.Fundage.
            this.PlayerStatus = new Defines.CasinoPlayerStatus(
                    new Defines.Fundage(result.mjchip, result.gold, result.cchip),
                    result.level,
                    result.win
                );
            this.HandName = result.hand;
            this.IsJackpot = result.jackpot;

            this.PlayerCardInfoList = new List<PlayerCardInfo>();
            // Each card is paired with its index so that pieces[i] goes with cards[i]. This
            // requires pieces to have at least as many entries as cards.
            foreach(var set in result.cards.Select((v, i) => new { v, i }))
                this.PlayerCardInfoList.Add(
                    new PlayerCardInfo(
                        PokerUtil.CreateCardInfoFromPokerAPIParam(
                            BribeVex.PokerAPI.GetPokerSuit(set.v),
                            BribeVex.PokerAPI.GetPokerSymbol(set.v)
                        ),
                        result.pieces[set.i]
                    )
                );

            this.NextMode = result.next_mode;
        }
    }
}
