/*
 * Assembles a treasure-box reveal from four parts: the box, the treasure display, the effect and
 * the explanation, each given a priority offset from the base value. SetTreasure creates the last
 * three, hands the display and effect to the box, snaps the display and explanation to the
 * effect's position layers, and hooks their DispStart methods to the box's open and skip
 * delegates. Skip, LoopEnd and the end checks forward to the box.
 */
using System;
using DraveBex;

namespace MJM.Item.Treasure.TreasureBoxDisp
{
	internal class InvisibleTreasureBoxDisp
	{
		/// <summary>
		/// Positions match the offsets used below: box +1, effect +2, treasure +3, explanation +4.
		/// </summary>
		private enum DispPriory
		{
			BG,
			TreasureBox,
			TreasureEffect,
			Treasure,
			Explanation
		}

		private Impl.InvisibleTreasureBox treasureBox;

		private Impl.TreasureDispWrapper treasureDisp;

		private Impl.GachaEffect treasureEffect;

		private Impl.GachaExplanation treasureExplanation;

		private AEAuthScreenManager aeManager;

		private int priority;

		public bool IsOpenReady
		{
			get
			{
				return this.treasureBox != null && this.treasureBox.IsOpenReady;
			}
		}

		public Action SequenceIsEnded
		{
			get;
			set;
		}

		/// <summary>
		/// Builds the box and sets the treasure in one step.
		/// </summary>
		public InvisibleTreasureBoxDisp(TreasureBoxKind treasureBoxKind, ITreasureData treasureData, int priority, bool _isAutoEnd = false) : this(treasureBoxKind, priority, _isAutoEnd)
		{
			this.SetTreasure(treasureData);
		}

		public InvisibleTreasureBoxDisp(TreasureBoxKind treasureBoxKind, int priority, bool _isAutoEnd = false)
		{
			this.priority = priority;
			this.aeManager = AEFunctions.GetAEManager(AEScreens.User);
			this.treasureBox = new Impl.InvisibleTreasureBox(treasureBoxKind, this.priority + 1, this.aeManager, _isAutoEnd);
		}

		public void Dispose()
		{
			if (this.treasureDisp != null)
			{
				this.treasureDisp.Dispose();
				this.treasureDisp = null;
			}
			if (this.treasureEffect != null)
			{
				this.treasureEffect.Dispose();
				this.treasureEffect = null;
			}
			if (this.treasureBox != null)
			{
				this.treasureBox.Dispose();
				this.treasureBox = null;
			}
			if (this.treasureExplanation != null)
			{
				this.treasureExplanation.Dispose();
				this.treasureExplanation = null;
			}
		}

		public void Skip()
		{
			if (this.treasureBox != null)
			{
				this.treasureBox.Skip();
			}
		}

		/// <summary>
		/// The box starts playing inside its SetTreasure call. Each part's DispStart fires on the
		/// OPEN marker or on skip, and on skip the effect is also jumped straight to its loop.
		/// </summary>
		public void SetTreasure(ITreasureData treasureData)
		{
			this.treasureDisp = new Impl.TreasureDispWrapper(treasureData, this.priority + 3, this.aeManager);
			this.treasureBox.SetTreasure(this.treasureDisp);
			this.treasureEffect = new Impl.GachaEffect(treasureData, this.priority + 2, this.aeManager);
			this.treasureBox.SetEffect(this.treasureEffect);
			this.treasureExplanation = new Impl.GachaExplanation(treasureData, this.priority + 4, this.aeManager);
			this.treasureEffect.SetSnapTreasureDisp(this.treasureDisp.SpriteBase);
			this.treasureEffect.SetSnapExplanation(this.treasureExplanation.aeItem);
			this.treasureBox.TreasureDispAction += this.treasureDisp.DispStart;
			this.treasureBox.TreasureDispAction += this.treasureEffect.DispStart;
			this.treasureBox.TreasureDispAction += this.treasureExplanation.DispStart;
			this.treasureBox.TreasureDispSkip += this.treasureDisp.DispStart;
			this.treasureBox.TreasureDispSkip += this.treasureEffect.DispStart;
			this.treasureBox.TreasureDispSkip += this.treasureExplanation.DispStart;
			this.treasureBox.TreasureDispSkip += this.treasureEffect.EffectSkip;
		}

		private void onSequenceEnd()
		{
			if (this.SequenceIsEnded != null)
			{
				this.SequenceIsEnded();
			}
		}

		public void LoopEnd()
		{
			if (this.treasureBox == null)
			{
				return;
			}
			this.treasureBox.LoopEnd();
		}

		public bool IsDispEnd()
		{
			// Also reports ended once disposed, so a caller polling it stops after Dispose.
			return this.treasureBox == null || this.treasureBox.IsDispSequenceEnd();
		}
	}
}
