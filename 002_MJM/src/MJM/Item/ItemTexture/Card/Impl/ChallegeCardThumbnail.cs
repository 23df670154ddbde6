/*
 * Builds a challenge card thumbnail widget from up to three AE players. The base player is picked
 * by rarity and shows the title. A progress-unit player, or for more than six games a text layer,
 * shows the game count. A treasure-box player shows each reward. The child players are parented to
 * the base transform and snapped to named layers in it, so the constructor must create the base
 * first. Priority keeps the children one above the base, and Visible switches all of them
 * together. The widget's name, transform, gameObject and size all come from the base player, which
 * is null once the widget is disposed.
 */
using MJM.CardItem;
using System;
using UnityEngine;
using AEU = DraveBex;

namespace MJM.Item.ItemTexture.Card.Impl
{
    class ChallegeCardThumbnail : AEWidget.IAEWidget, IDisposable
    {
        private DraveBex.AEPlayer basePlayer;
        /// <summary>
        /// Stays null when the game count is shown as text instead of a progress unit.
        /// </summary>
        private DraveBex.AEPlayer unitBasePlayer;
        /// <summary>
        /// Created for every thumbnail, even when there are no rewards.
        /// </summary>
        private DraveBex.AEPlayer treasurePlayer;

        private int priority;
        private bool visible;
        private AEAuthScreenManager aeManager = null;
        private bool isDisposed = false;

        /// <summary>
        /// Upper bound for the title text layer's width; wider titles are squeezed horizontally.
        /// </summary>
        private const int TITLE_WIDTH_LIMIT = 100;

        /// <summary>
        /// Reads and writes go straight to the base player, so these widget accessors can only be
        /// used before Dispose.
        /// </summary>
        public string name
        {
            get { return basePlayer.name; }
            set { basePlayer.name = value; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public bool Visible
        {
            get { return visible; }
            // The null checks are needed because unitBasePlayer may never have been created and
            // Dispose clears all three players.
            set
            {
                visible = value;
                if (basePlayer != null) { basePlayer.videoActive = value; }
                if (unitBasePlayer != null) { unitBasePlayer.videoActive = value; }
                if (treasurePlayer != null) { treasurePlayer.videoActive = value; }
            }
        }

        public int Priority
        {
            get { return priority; }
            set 
            { 
                priority = value;
                if (basePlayer != null) { basePlayer.priority = value; }
                // Children get the base priority plus one, the same offset used when they were
                // created.
                if (unitBasePlayer != null) { unitBasePlayer.priority = value + 1; }
                if (treasurePlayer != null) { treasurePlayer.priority = value + 1; }
            }
        }

        public UnityEngine.GameObject gameObject
        {
            get { return basePlayer.gameObject; }
        }

        public UnityEngine.Transform transform
        {
            get { return basePlayer.transform; }
        }

        public AEU.SpriteBase aeItem
        {
            get { return basePlayer; }
        }

        public float Width
        {
            get { return basePlayer.contentSize.x; }
        }

        public float Height
        {
            get { return basePlayer.contentSize.y; }
        }

        public ChallegeCardThumbnail(CardItemChallenge header, int priority, AEAuthScreenManager aeManager)
        {
            this.aeManager = aeManager;
            this.priority = priority;
            // The order matters: play count and treasure box parent and snap their players to
            // basePlayer, and the count text layer lives inside it.
            setBasePlayer(header.Rarity, header.ThumbnailText);
            setPlayCount(header.BaseGameNum);
            setTreasureBox(header.Rewards);
        }

        public void Dispose()
        {
            // Idempotent; each player is disposed once and then cleared so later property setters
            // skip it.
            if(!isDisposed)
            {
                if(basePlayer != null)
                {
                    basePlayer.Dispose();
                    basePlayer = null;
                }
                if(unitBasePlayer != null)
                {
                    unitBasePlayer.Dispose();
                    unitBasePlayer = null;
                }
                if (treasurePlayer != null)
                {
                    treasurePlayer.Dispose();
                    treasurePlayer = null;
                }
                isDisposed = true;
            }
        }

        private void setBasePlayer(ItemRarity rarity, string title)
        {
            basePlayer = DraveBex.AEItemCreator.CreateAEPlayar(getBaseComp(rarity), aeManager);
            basePlayer.priority = priority;
            // Paused so the thumbnail shows a fixed frame instead of playing its animation.
            basePlayer.Pause();
            
            basePlayer.anchorPoint = Vector3.zero;

            var titleText = basePlayer.FindTextLayer("TITLE__TEXT");
            if (titleText != null)
            {
                titleText.Text = title;
                // Titles wider than the limit get scaleX equal to limit divided by width, which
                // shrinks them to the limit; shorter titles are reset to full scale.
                if (titleText.Width > TITLE_WIDTH_LIMIT)
                {
                    titleText.Layer.scaleX = TITLE_WIDTH_LIMIT / titleText.Width;
                }
                else
                {
                    titleText.Layer.scaleX = 1;
                }
            titleText.Layer.videoActive = true;
            }
        }
        private static DraveBex.FileManage.CompData getBaseComp(ItemRarity rarity)
        {
            // Rarities without their own base fall back to the normal thumbnail.
            switch (rarity)
            {
                case ItemRarity.Common:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMBNAIL_BASE_NORMAL;
                case ItemRarity.Rare:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMBNAIL_BASE_SILVER;
                case ItemRarity.SuperRare:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMBNAIL_BASE_GOLD;
                default:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMBNAIL_BASE_NORMAL;
            }
        }
        
        private void setPlayCount(int baseGameNum)
        {
            // Counts above six have no progress composition, so the number is written into a text
            // layer and no unit player is created; if that layer is missing, nothing is shown.
            if(baseGameNum > 6)
            {
                // 7試合規定以上の場合は、テキスト表示とする
                var layer = basePlayer.FindTextLayer("PLAYCOUT__TEXT");
                if(layer == null)
                {
                    return;
                }
                layer.Layer.videoActive = true;
                // For example, 8 becomes "8試合".
                layer.Text = baseGameNum + "試合";
                return;
            }

            //規定対局数
            var unit = getProgressUnit(baseGameNum);
            unitBasePlayer = DraveBex.AEItemCreator.CreateAEPlayar(unit, aeManager);
            unitBasePlayer.priority = priority + 1;
            unitBasePlayer.Pause();
            // Parenting keeps the unit attached when the base moves; the snap then places it at
            // the base's progress marker layer.
            unitBasePlayer.transform.parent = basePlayer.transform;

            DraveBex.AEFunctions.SnapToAELayer(basePlayer, "DATA/PROGRESS__POS", unitBasePlayer);
        }
        private static DraveBex.FileManage.CompData getProgressUnit(int n)
        {
            switch (n)
            {
                case 1:
                default:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMB_PROGRESS_01;
                case 2:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMB_PROGRESS_02;
                case 3:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMB_PROGRESS_03;
                case 4:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMB_PROGRESS_04;
                case 5:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMB_PROGRESS_05;
                case 6:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMB_PROGRESS_06;
            }
        }

        private void setTreasureBox(TreasureBoxKind[] boxies)
        {
            // The count must be set before the kinds, because setting the kinds reads the
            // composition of the treasure player created for that count.
            setTreasureBoxCount(boxies.Length);
            setTreaureBoxKind(boxies);
        }
        private void setTreasureBoxCount(int boxCount)
        {
            // Counts of zero or above five fall back to the one-box composition through the
            // default case.
            treasurePlayer = DraveBex.AEItemCreator.CreateAEPlayar(getTreasureComp(boxCount), aeManager);
            treasurePlayer.priority = priority + 1;
            treasurePlayer.Pause();
            treasurePlayer.transform.parent = basePlayer.transform;

            DraveBex.AEFunctions.SnapToAELayer(basePlayer, "DATA/TREASURE__POS", treasurePlayer);
        }
        private void setTreaureBoxKind(TreasureBoxKind[] boxies)
        {
            var treasureComp = treasurePlayer.composition;
            if(treasureComp == null)
            {
                return;
            }

            // Reward i goes to layer BOX_(i+1); for example, rewards[0] fills BOX_1. Rewards
            // without a matching box layer are skipped.
            for(int i = 0; i < boxies.Length; i ++)
            {
                var boxLayer = treasureComp.FindLayerByName("BOX_"+ (i+1));
                if(boxLayer == null)
                {
                    continue;
                }

                // With hideOther set, only the sublayer named for this reward kind stays visible
                // in the box.
                visibleSwitch(boxLayer, getTreasureLayerName(boxies[i]), true);
            }
        }
        private static DraveBex.FileManage.CompData getTreasureComp(int n)
        {
            switch (n)
            {
                case 1:
                default:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMBNAIL_TREASUREBOX_1;
                case 2:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMBNAIL_TREASUREBOX_2;
                case 3:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMBNAIL_TREASUREBOX_3;
                case 4:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMBNAIL_TREASUREBOX_4;
                case 5:
                    return DraveBex.FileSets.CARD.CHALLENGE.CompList.THUMBNAIL_TREASUREBOX_5;
            }
        }
        /// <summary>
        /// Returns the sublayer names used inside each box composition; unknown kinds show the wood
        /// box.
        /// </summary>
        private static string getTreasureLayerName(TreasureBoxKind kind)
        {
            switch (kind)
            {
                case TreasureBoxKind.Wood:
                    return "WOOD";
                case TreasureBoxKind.Silver:
                    return "SILVER";
                case TreasureBoxKind.Gold:
                    return "GOLD";
                case TreasureBoxKind.Special:
                    return "SPECIAL";
                default:
                    return "WOOD";
            }
        }

        private static void visibleSwitch(AE.ILayer layer,string targetLayer,bool hideOther = false)
        {
            // Only layers whose source item is a composition have sublayers to toggle; other
            // layers are left as they are.
            var comp = layer.sourceItem as AE.IComposition;
            if (comp != null)
            {
                for (int i = 0; i < comp.layerCount; i++)
                {
                    AE.ILayer subLayer = comp.GetLayer(i);
                    // Sublayers are matched by exact name; when hideOther is false, non-matching
                    // sublayers keep their current visibility.
                    if (subLayer.name == targetLayer)
                    {
                        subLayer.videoActive = true;
                    }
                    else if (hideOther)
                    {
                        subLayer.videoActive = false;
                    }
                }
            }
        }

    }
}
