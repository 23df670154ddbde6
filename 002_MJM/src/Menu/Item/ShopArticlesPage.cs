/*
 * A menu sequence step that shows the shop's articles for one item category and location. OnEntry
 * records the category, creates the display with Back as its callback and switches the player
 * window to shop mode. OnExit tears down the display and restores the default mode. Back sets next
 * to the previous sequence, which makes IsFinish true and makes CreateNextSequence return that
 * sequence. Create is the entry point that wraps the page in its decorators.
 */
using DraveBex.FileSets;
using DLFileList;
using MJM;
using MJM.Item;
using MJM.OfficialInfo;
using MJM.Sequence;
using Sound;
using UnityEngine;

namespace Menu.Item
{
    class ShopArticlesPage : BackableSequenceBase<MenuSequenceManager>
    {
        ILocation itemLocation;
        ItemCategory itemCategory;
        MyItemInfo myItemInfo;
        private ShopArticlesPageDisp disp;
        private SequenceBase<MenuSequenceManager> next;
        private SequenceBase<MenuSequenceManager> prev;

        /// <summary>
        /// Protected, so pages are built through Create. myItemInfo is read from the parent manager
        /// at construction.
        /// </summary>
        protected ShopArticlesPage(ILocation itemLocation, ItemCategory itemCategory, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent) : base(parent)
        {
            this.prev = prev;
            this.itemLocation = itemLocation;
            this.itemCategory = itemCategory;
            this.myItemInfo = this.parent.myItemInfo;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            Global.GlobalSequenceRecorder.write(itemCategory.ToString());

            disp = new ShopArticlesPageDisp();
            // The display receives Back as its callback. Calling it is what ends this page.
            disp.OnInitPage(itemLocation, myItemInfo, parent.playerInfoWindow, itemCategory, Back);
            parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.FOR_SHOP_MENU);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (disp != null)
            {
                disp.OnUpdate();
            }
        }

        public override void OnExit()
        {
            // disp stays null if OnEntry never ran, so the check avoids calling OnExitPage on
            // nothing.
            if (disp != null)
            {
                disp.OnExitPage();
            }
            base.OnExit();
            parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
        }

        public override void OnGUI()
        {
            base.OnGUI();
        }

        public void Back()
        {
            // Assigning next is the only thing that ends this page. IsFinish then reports true and
            // the manager moves to prev.
            next = CreatePreviousSequence();
        }

        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return prev;
        }

        public static SequenceBase<MenuSequenceManager> Create(ILocation itemLocation, ItemCategory itemCategory, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
        {
            // The page is nested inside a main-menu button, an item tab tied to ShopMenu and an
            // official-info decorator. The lambda rebuilds a fresh chain with the same arguments
            // when needed.
            return new OfficialInfoButtonDecorator<MenuSequenceManager>(new MenuItemTabDecorator<ShopMenu>(new MainMenuButtonDecorator(new ShopArticlesPage(itemLocation, itemCategory, prev, parent), parent), parent), () => { return Create(itemLocation, itemCategory, prev, parent); }, parent);
        }
    }
}
