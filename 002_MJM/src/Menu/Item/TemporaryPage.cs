/*
 * Menu sequence step for the temporary page. OnEntry creates a TemporaryPageDisp and gives it Back
 * as the back action; OnUpdate drives the display and OnExit tears it down. The step finishes once
 * Back stores the previous sequence in next, which IsFinish checks and CreateNextSequence returns.
 * Create wraps the page in official-info, item-tab and main-menu-button decorators.
 */
using UnityEngine;
using MJM.Sequence;
using MJM.Item;
using MJM.OfficialInfo;

namespace Menu.Item
{
    class TemporaryPage : BackableSequenceBase<MenuSequenceManager>
    {
        protected TemporaryPage(ItemLocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
            : base(parent)
        {
            this.prev = prev;
            this.itemLocation = itemLocation;
            // This reads parent after the base constructor has run, taking the shared MyItemInfo
            // from the sequence manager.
            myItemInfo = this.parent.myItemInfo;
        }
        
        public override void OnEntry()
        {
            base.OnEntry();
            
            disp = new TemporaryPageDisp();
            disp.OnInitPage(itemLocation, myItemInfo, parent.playerInfoWindow, Back);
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
            if (disp != null)
            {
                disp.OnExitPage();
            }
            
            base.OnExit();
        }
        
        public override void OnGUI()
        {
            base.OnGUI();
        }
        
        public void Back()
        {
            // If prev is null, next stays null and IsFinish keeps returning false.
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

        public static SequenceBase<MenuSequenceManager> Create(ItemLocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
        {
            return new OfficialInfoButtonDecorator<MenuSequenceManager>(
                new MenuItemTabDecorator<MyItemMenu>(
                    new MainMenuButtonDecorator(
                        new TemporaryPage(itemLocation, prev, parent), parent), parent), () =>
                        {
                            // This factory rebuilds the same fully decorated page from the same
                            // location, previous sequence and manager.
                            return Create(itemLocation, prev, parent);
                        }, parent);
        }
        
        //-
        
        private ItemLocation itemLocation;
        private MyItemInfo myItemInfo;
        private TemporaryPageDisp disp;
        private SequenceBase<MenuSequenceManager> next;
        private SequenceBase<MenuSequenceManager> prev;
    }
}
