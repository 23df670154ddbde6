
/*
 * Chooses the game's main sequence from the manager's game rule, hands it the bet decided in
 * BetMenu and finishes once that sequence is chosen. Slot time-to-spin rules go to TTSMainSequence
 * and the two poker rules to PokerEntrySequence. SelnoLix goes to SelnolixSequence whatever its
 * rule.
 */
using MJM.Sequence;
using MJM.Casino;
using BribeVex;
using Casino;

namespace Casino
{
	/// <summary>
	/// カジノのシーンの初期化を行う
	/// </summary>
	class InitialSequence : SequenceBase<CasinoSequenceManager> {
		/// <summary>次のシーケンス</summary>
		SequenceBase<CasinoSequenceManager> next;
		/// <summary>
		/// Bet decided in BetMenu, passed unchanged to the chosen game sequence.
		/// </summary>
		int bet;

		public InitialSequence( int bet, CasinoSequenceManager parent ) : base( parent ) {
			this.bet = bet;
		}
        
        /// <summary>
        /// 次のシーケンスの作成
        /// </summary>
        /// <returns>次のシーケンス</returns>
        public override SequenceBase<CasinoSequenceManager> CreateNextSequence() {
            return this.next;
        }
		
        /// <summary>
        /// 終了するか
        /// </summary>
        /// <returns>終了する場合はtrue</returns>
        public override bool IsFinish() {
            // Finishes once OnEntry has chosen a sequence. A game or rule not listed there leaves
            // next null, so the sequence never finishes.
            return ( this.next != null );
        }

        /// <summary>
        /// 入場時
        /// </summary>
        public override void OnEntry() {
            base.OnEntry();
            
        	if ( this.parent.GameRule.Game == CasinoGame.Slot ) {
        		switch ( ( SlotRule ) this.parent.GameRule.Rule ) {
        			case SlotRule.TimeToSpinDouble:
        			case SlotRule.TimeToSpinWild:
        			case SlotRule.TimeToSpinRush:
        			case SlotRule.TimeToSpinExtreme:
        				this.next = TTSMainSequence.Create( this.bet, this.parent ); break;
        			default:
        				break;
        		}
			}
			else if ( this.parent.GameRule.Game == CasinoGame.Poker ) {
				switch ( ( PokerRule ) this.parent.GameRule.Rule ) {
			    	case PokerRule.JokersDouble:
			    	case PokerRule.JokersWild:
                		// The poker entry receives the manager through an as cast to
                		// PokerSequenceManager.
                		this.next = PokerEntrySequence.Create( this.bet, this.parent as PokerSequenceManager ); break;
			    	default:
						break;
				}
			}
			else if ( this.parent.GameRule.Game == CasinoGame.SelnoLix ) {
            	this.next = SelnolixSequence.Create( this.bet, this.parent ); 
            }
        }
    }
}
