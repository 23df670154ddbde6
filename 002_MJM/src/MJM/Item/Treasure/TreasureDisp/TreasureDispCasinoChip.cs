/*
 * Wraps one looping AE player built from the casino-chip composition, and exposes that player's
 * visibility, priority, game object and transform through the treasure display interface. The main
 * constructor creates the player from a file set and a screen manager, sets it to loop and applies
 * the priority. The shorter constructor supplies the treasure display file set. Readiness is set
 * at construction, so IsReady is true and IsLoading is false from then on. Dispose releases the
 * player once.
 */
using System;

using UnityEngine;
using AEU = DraveBex;

namespace MJM.Item.Treasure.TreasureDisp
{
    /// <summary>
    /// <para>カジノチップの表示を担当します</para>
    /// </summary>
    class TreasureDispCasinoChip : ITreasureDisp, IDisposable, AEWidget.IAEWidget
    {
        /// <summary>
        /// Created in the constructor, so subscribers can attach without a null check.
        /// </summary>
        public AEWidget.EventHandlerObject OnWaitEnded { get; private set; }

        public AEWidget.EventHandlerObject OnPush { get; private set; }

        public AEWidget.EventHandlerObject OnPushAnimEnded { get; private set; }

        private DraveBex.AEPlayer aePlayer;

        public TreasureDispCasinoChip(TreasureCasinoChip chipData, int priority, AEAuthFileSet aeFileSet, AEAuthScreenManager aeManager)
        {
            this.OnWaitEnded = new AEWidget.EventHandlerObject();
            this.OnPush = new AEWidget.EventHandlerObject();
            this.OnPushAnimEnded = new AEWidget.EventHandlerObject();

            // The name must be set before the player is created, because it is the composition
            // name passed to CreateAEPlayar.
            this.name = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CASINO_CHIP;

            this.aePlayer = DraveBex.AEItemCreator.CreateAEPlayar(this.name, aeFileSet, aeManager);
            // Loop mode keeps the chip animation repeating for as long as the player is active.
            this.aePlayer.wrapMode = AEU.WrapMode.Loop;
            this.aePlayer.priority = priority;

            // There is no asynchronous loading here, so the display counts as ready at once;
            // IsLoading is derived as the negation of IsReady.
            this.IsReady = true;
            this.EquipState = EquipStates.NONE;
            this.IsDefaultItem = false;
        }

        public TreasureDispCasinoChip(TreasureCasinoChip chipData, int priority, AEAuthScreenManager aeManager)
            : this(chipData, priority, DraveBex.FileSets.TREASURE.TREASURE_DISP.FileSet, aeManager)
        {
        }

        #region implement ITreasureDisp

        public string name
        {
            get;
            set;
        }

        /// <summary>
        /// Visibility is the player's videoActive flag itself, so setting it shows or hides the
        /// whole chip animation.
        /// </summary>
        public bool Visible
        {
            get
            {
                return this.aePlayer.videoActive;
            }
            set
            {
                this.aePlayer.videoActive = value;   
            }
        }

        public int Priority
        {
            get
            {
                return this.aePlayer.priority;
            }
            set
            {
                this.aePlayer.priority = value;
            }
        }

        public GameObject gameObject
        {
            get
            {
                return this.aePlayer.gameObject;
            }
        }

        public Transform transform
        {
            get
            {
                return this.aePlayer.transform;
            }
        }

        /// <summary>
        /// Returns the player itself, seen through its SpriteBase type.
        /// </summary>
        public AEU.SpriteBase aeItem
        {
            get { return this.aePlayer; }
        }

        public bool IsReady
        {
            get;
            private set;
        }

        public bool IsLoading
        {
            get { return !this.IsReady; }
        }

        public bool IsTouchable
        {
            get;
            set;
        }

        public bool IsDefaultItem
        {
            get;
            private set;
        }

        public EquipStates EquipState
        {
            get;
            set;
        }

        /// <summary>
        /// AEに登録しているアイテムの名称を差し替えます
        /// </summary>
        /// <param name="name"></param>
        public void SetItemName(String name)
        {
            // なし
        }

        #endregion

        #region implement System.IDisposable

        public bool IsDisposed
        {
            get;
            private set;
        }

        public void Dispose()
        {
            // The flag makes Dispose safe to call twice: a second call does not dispose the player
            // again.
            if (!this.IsDisposed)
            {
                this.aePlayer.Dispose();
                this.IsDisposed = true;
            }
        }

        #endregion

        /// <summary>
        /// カジノチップ制限対応の関数
        /// 
        /// カジノチップは価格がメダルでの表示でした
        /// </summary>
        /// <param name="priceTagState"></param>
        /// <param name="medalKind"></param>
        /// <param name="count"></param>
        public void SetPriceInMedal(PriceTagState priceTagState, MedalKind medalKind, int count)
        {
            // なし
        }
    }
}
