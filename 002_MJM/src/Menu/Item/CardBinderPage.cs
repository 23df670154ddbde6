/*
 * Menu sequence step that shows the card binder page and returns to the previous step when the
 * page asks to go back. Create wraps the step in the official-info, item-tab and main-menu
 * decorators. OnEntry builds the page display, OnUpdate and OnExit forward to it, and Back sets
 * the next step, which ends the sequence.
 */
using MJM.OfficialInfo;
using MJM.Sequence;
using MJM.Item;

namespace Menu.Item
{
    class CardBinderPage : BackableSequenceBase<MenuSequenceManager>
    {
        /// <summary>
        /// Protected, so callers go through Create and always get the decorated chain.
        /// </summary>
        protected CardBinderPage(
            ItemLocation itemLocation,
            SequenceBase<MenuSequenceManager> prev,
            MenuSequenceManager parent
        ) :
            base( parent )
        {
            this.prev = prev;
            this.itemLocation = itemLocation;
            this.myItemInfo = this.parent.myItemInfo;
        }
        public override void OnEntry()
        {
            base.OnEntry();

            this.disp = new CardBinderPageDisp();
            // Back is passed as the page's back callback, so a back press sets the next step.
            this.disp.OnInitPage( this.itemLocation,myItemInfo,parent.playerInfoWindow,this.Back );
        }
        public override void OnUpdate()
        {
            base.OnUpdate();
            if( this.disp != null )
            {
                this.disp.OnUpdate();
            }
        }
        public override void OnExit()
        {
            if( this.disp != null )
            {
                this.disp.OnExitPage();
            }
            base.OnExit();
        }
        public override void OnGUI()
        {
            base.OnGUI();
        }
        
        public void Back()
        {
            this.next = CreatePreviousSequence();
        }
        
        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        /// <summary>
        /// Ends once Back has set a next step.
        /// </summary>
        public override bool IsFinish()
        {
            return this.next != null;
        }

        public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return this.prev;
        }

        public static SequenceBase<MenuSequenceManager> Create(
            ItemLocation itemLocation,
            SequenceBase<MenuSequenceManager> prev,
            MenuSequenceManager parent
        )
        {
            return new OfficialInfoButtonDecorator<MenuSequenceManager>(
                new MenuItemTabDecorator<MyItemMenu>(
                    new MainMenuButtonDecorator(
                        new CardBinderPage(
                            itemLocation,
                            prev,
                            parent
                        ),
                        parent
                    ),
                    parent
                ),
                () => Create(
                    itemLocation,
                    prev,
                    parent
                ),
                parent
            );
        }
        ItemLocation itemLocation;
        MyItemInfo myItemInfo;
        CardBinderPageDisp disp;
        /// <summary>
        /// Null until Back sets it to prev.
        /// </summary>
        SequenceBase<MenuSequenceManager> next;
        SequenceBase<MenuSequenceManager> prev;
    }
}
