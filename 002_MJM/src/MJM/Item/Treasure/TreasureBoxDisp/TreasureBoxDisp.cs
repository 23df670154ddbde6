/*
 * Assembles one treasure reveal on the user AE screen from four display parts: the box, the
 * treasure, an effect and an explanation. The box owns the open sequence. SetTreasure builds the
 * other three parts, hands the treasure and the effect to the box, and subscribes their start
 * methods to the box's reveal and skip events, so the box decides when they show. Each part draws
 * at the caller's base priority plus an offset from DispPriory. Skip, LoopEnd and the status
 * queries forward to the box and treat a disposed box as finished.
 */
using MJM.Item.Treasure.TreasureBoxDisp.Impl;
using MJM.Item.Treasure.TreasureDisp;

namespace MJM.Item.Treasure.TreasureBoxDisp {
	public class TreasureBoxDisp {
		/// <summary>
		/// These offsets are added to the caller's priority. For example, a base of 100 gives box
		/// 100, effect 101, treasure 102 and explanation 202, so the explanation draws well apart
		/// from the other three.
		/// </summary>
		private enum DispPriory {
			TreasureBox = 0,
			TreasureEffect = 1,
			Treasure = 2,
			Explanation = 102,

		}

		private TreasureBox treasureBox;
		private TreasureDispWrapper treasureDisp;
		private TreasureEffect treasureEffect;
		private TreasureExplanation treasureExplanation;

		private int priority;
		private AEAuthScreenManager aeManager;

		/// <summary>
		/// The box is built first through the other constructor, because SetTreasure needs the box
		/// and the AE manager to exist already.
		/// </summary>
		public TreasureBoxDisp(TreasureBoxKind treasureBoxKind, ITreasureData treasureData, int priority, bool _isAutoEnd = false, ItemLocationType locationType = ItemLocationType.None) : this(treasureBoxKind, priority, _isAutoEnd) {
			this.SetTreasure(treasureData, locationType);
		}

		/// <summary>
		/// This creates only the box. Without a later SetTreasure call the other parts stay null,
		/// which Dispose tolerates.
		/// </summary>
		public TreasureBoxDisp(TreasureBoxKind treasureBoxKind, int priority, bool _isAutoEnd = false) {
			this.priority = priority;
			this.aeManager = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User);

			this.treasureBox = new TreasureBox(treasureBoxKind, this.priority, this.aeManager, _isAutoEnd);
		}

		public bool IsOpenReady {
			get {
				if (treasureBox == null) return false;
				return treasureBox.IsOpenReady;
			}
		}

		/// <summary>
		/// Each part is nulled after disposal, so a second call does nothing, and IsOpenReady and
		/// IsDispEnd then report the box as gone.
		/// </summary>
		public void Dispose() {
			if (treasureDisp != null) {
				treasureDisp.Dispose();
				treasureDisp = null;
			}
			if (treasureEffect != null) {
				treasureEffect.Dispose();
				treasureEffect = null;
			}
			if (treasureBox != null) {
				treasureBox.Dispose();
				treasureBox = null;
			}
			if (treasureExplanation != null) {
				treasureExplanation.Dispose();
				treasureExplanation = null;
			}
		}

		/// <summary>
		/// The effect snaps to the treasure sprite and to the explanation item, so both must be
		/// constructed before those two calls.
		/// </summary>
		public void SetTreasure(ITreasureData treasureData, ItemLocationType locationType = ItemLocationType.None) {
			this.treasureDisp = new TreasureDispWrapper(treasureData, this.priority + (int)DispPriory.Treasure, this.aeManager);
			this.treasureBox.SetTreasure(treasureDisp);
			this.treasureEffect = new TreasureEffect(treasureData, this.priority + (int)DispPriory.TreasureEffect, this.aeManager);
			this.treasureBox.SetEffect(treasureEffect);
			this.treasureExplanation = new TreasureExplanation(treasureData, this.priority + (int)DispPriory.Explanation, this.aeManager, locationType);

			this.treasureEffect.SetSnapTreasureDisp(treasureDisp.SpriteBase);
			this.treasureEffect.SetSnapExplanation(treasureExplanation.aeItem);

			// Both reveal and skip start all three parts, so a skip still shows them; the skip
			// event also ends the effect early.
			treasureBox.TreasureDispAction += this.treasureDisp.DispStart;
			treasureBox.TreasureDispAction += this.treasureEffect.DispStart;
			treasureBox.TreasureDispAction += this.treasureExplanation.DispStart;
			treasureBox.TreasureDispSkip += this.treasureDisp.DispStart;
			treasureBox.TreasureDispSkip += this.treasureEffect.DispStart;
			treasureBox.TreasureDispSkip += this.treasureExplanation.DispStart;
			// AEで処理しているエフェクトが終わらないとユーザーが入力できないので
			// スキップが呼ばれたらエフェクトを終了させる
			treasureBox.TreasureDispSkip += this.treasureEffect.EffectSkip;
		}

		public void Skip() {
			if (treasureBox != null) treasureBox.Skip();
		}

		public void LoopEnd() {
			if (treasureBox == null) return;
			treasureBox.LoopEnd();
		}

		/// <summary>
		/// This returns true once the box has been disposed, so a caller polling it moves on
		/// instead of waiting.
		/// </summary>
		public bool IsDispEnd() {
			if (treasureBox == null) return true;
			return this.treasureBox.IsDispSequenceEnd();
		}
	}
}
