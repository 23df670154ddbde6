/*
 * Builds a treasure-box presentation from an InvisibleTreasureBox plus treasure, effect and
 * explanation parts, each drawn at an offset from the caller's priority. SetTreasure subscribes
 * the parts to the box's TreasureDispAction and TreasureDispSkip events, so the box decides when
 * they start. Skip, LoopEnd, isOpenReady and IsDispEnd pass through to the box.
 * InvisibleTreasureBox differs from its base TreasureBox only in using the BOX_INVISIBLE
 * composition and in the sound handlers it attaches to the base class's events.
 */
using System;
using System.Linq;
using UnityEngine;
using MJM.Item;
using MJM.Item.Treasure.TreasureBoxDisp;
using MJM.Item.Treasure.TreasureBoxDisp.Impl;
using MJM.SequenceAuthController;


namespace Result.ResultDaniBonus.Effect.Impl
{
    ///////// 宝箱演出 /////////
    internal class InvisibleTreasureBoxDisp
    {
        /// <summary>
        /// Offsets added to the caller's priority: with 200, the box draws at 201, the effect at
        /// 202, the treasure at 203 and the explanation at 303, above the rest.
        /// </summary>
        private enum DispPriory
        {
            BG = 0,
            TreasureBox,
            TreasureEffect,
            Treasure,
            Explanation = 103,
        }

        /// <summary>
        /// Runs the other constructor first, so the box exists before SetTreasure subscribes to its
        /// events.
        /// </summary>
        public InvisibleTreasureBoxDisp(TreasureBoxKind in_treasureBoxKind, ITreasureData in_treasureData, int in_priority, bool in_isAutoEnd, ItemLocationType in_locationType)
            : this(in_treasureBoxKind, in_priority, in_isAutoEnd)
        {
            this.SetTreasure(in_treasureData, in_locationType);
        }

        /// <summary>コンストラクタ</summary>
        public InvisibleTreasureBoxDisp(TreasureBoxKind in_treasureBoxKind, int in_priority, bool in_isAutoEnd = false)
        {
            this._priority = in_priority;
            // Every part is created with this same User-screen manager.
            this._aeManager = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User);
            this._treasureBox = new InvisibleTreasureBox(in_treasureBoxKind, this._priority + (int)DispPriory.TreasureBox, this._aeManager, in_isAutoEnd);
        }

        /// <summary>
        /// False after Dispose, since the box is then null.
        /// </summary>
        public bool isOpenReady { get { return (this._treasureBox != null) ? (this._treasureBox.IsOpenReady) : (false); } }

        public System.Action sequenceIsEnded { get; set; }

        /// <summary>破棄する</summary>
        public void Dispose()
        {
            // Each part is disposed and set to null, so a second Dispose does nothing. Afterwards
            // isOpenReady returns false and IsDispEnd returns true.
            if ((this._treasureDisp != null)) { this._treasureDisp.Dispose(); this._treasureDisp = null; }
            if ((this._treasureEffect != null)) { this._treasureEffect.Dispose(); this._treasureEffect = null; }
            if ((this._treasureBox != null)) { this._treasureBox.Dispose(); this._treasureBox = null; }
            if ((this._treasureExplanation != null)) { this._treasureExplanation.Dispose(); this._treasureExplanation = null; }
        }

        public void SetTreasure(ITreasureData in_treasureData, ItemLocationType in_locationType = ItemLocationType.None)
        {
            // The box is given the treasure display and the effect, and the effect is snapped to
            // the treasure sprite and the explanation item so it follows them.
            this._treasureDisp = new TreasureDispWrapper(in_treasureData, this._priority + (int)DispPriory.Treasure, this._aeManager);
            this._treasureBox.SetTreasure(this._treasureDisp);
            this._treasureEffect = new TreasureEffect(in_treasureData, this._priority + (int)DispPriory.TreasureEffect, this._aeManager);
            this._treasureBox.SetEffect(this._treasureEffect);
            this._treasureExplanation = new TreasureExplanation(in_treasureData, this._priority + (int)DispPriory.Explanation, this._aeManager, in_locationType);
            this._treasureEffect.SetSnapTreasureDisp(this._treasureDisp.SpriteBase);
            this._treasureEffect.SetSnapExplanation(this._treasureExplanation.aeItem);
            {//*** 演出開始アクション
                this._treasureBox.TreasureDispAction += this._treasureDisp.DispStart;
                this._treasureBox.TreasureDispAction += this._treasureEffect.DispStart;
                this._treasureBox.TreasureDispAction += this._treasureExplanation.DispStart;
            }
            {//*** 演出スキップアクション
                // A skip starts the same three parts as a normal open. EffectSkip is subscribed
                // last, so it runs after them because delegates fire in the order they were added.
                this._treasureBox.TreasureDispSkip += this._treasureDisp.DispStart;
                this._treasureBox.TreasureDispSkip += this._treasureEffect.DispStart;
                this._treasureBox.TreasureDispSkip += this._treasureExplanation.DispStart;
                this._treasureBox.TreasureDispSkip += this._treasureEffect.EffectSkip;
            }
        }

        /// <summary>スキップ</summary>
        public void Skip()
        {
            if (this._treasureBox != null) { this._treasureBox.Skip(); }
        }

        /// <summary>演出終了時の処理</summary>
        private void OnSequenceEnd()
        {
            if ((this.sequenceIsEnded != null)) { this.sequenceIsEnded(); }
        }

        /// <summary>ループ終了時の処理</summary>
        public void LoopEnd()
        {
            // A null box means the object was disposed, so there is nothing to end.
            if (this._treasureBox == null) { return; }
            this._treasureBox.LoopEnd();
        }

        /// <summary>演出終了時の処理</summary>
        public bool IsDispEnd()
        {
            // Reports the sequence as finished after Dispose, so a caller waiting on it can move
            // on.
            if (this._treasureBox == null) { return true; }
            return this._treasureBox.IsDispSequenceEnd();
        }

        private InvisibleTreasureBox _treasureBox;
        private TreasureDispWrapper _treasureDisp;
        private TreasureEffect _treasureEffect;
        private TreasureExplanation _treasureExplanation;
        private AEAuthScreenManager _aeManager;
        private int _priority;

    }









    ////////////////// 演出 //////////////////
    internal class InvisibleTreasureBox : MJM.Item.Treasure.TreasureBoxDisp.Impl.TreasureBox
    {
        /// <summary>
        /// Passes every argument unchanged to TreasureBox.
        /// </summary>
        public InvisibleTreasureBox(TreasureBoxKind in_type, int in_priority, AEAuthScreenManager in_aeManager, bool in_isAutoEnd = false)
           : base(in_type, in_priority, in_aeManager, in_isAutoEnd)
        {
        }

        protected override void setSEs()
        {
            // Local ids captured by the handlers below; -1 means no request has been made.
            var seIdOpen = -1;
            var seIdWaitLoop = -1;
            this.BoxInAction += () =>
            {
                return;
            };
            this.LoopAction += () =>
            {
                // The wait-loop sound is requested on the first loop only; later loops find the id
                // already set.
                if (seIdWaitLoop == -1) { seIdWaitLoop = SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_ITEM_WAIT_LOOP, SoundManager.SourceCategory.SE_2D, true, 0f); }
            };
            this.TreasureDispAction += () =>
            {
                // Stops the loop sound when the treasure opens; the onDispose handler stops it
                // again if disposal comes first.
                if (seIdWaitLoop != -1) { SoundManager.stopSE(seIdWaitLoop); }
            };
            this.TreasureDispAppeared += () =>
            {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TREASURE_ITEM, SoundManager.SourceCategory.SE_2D, false, 0f);
            };
            this.TreasureDispSkip += () =>
            {
                if (seIdOpen != -1) { SoundManager.stopSE(seIdOpen); }
            };
            this.onDispose += () =>
            {
                if (seIdWaitLoop != -1) { SoundManager.stopSE(seIdWaitLoop); }
            };
        }

        protected override DraveBex.FileManage.CompData getCompData(TreasureBoxKind in_kind)
        {
            // Returns the invisible box composition whatever kind is passed.
            return DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.BOX_INVISIBLE;
        }

    }
}
