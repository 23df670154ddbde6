/*
 * Menu entry that wraps a ShopButton and goes to a ShopMenu sequence, which is built once in the
 * constructor. It uses the wrapped button's push-animation-ended event as its push trigger, and
 * its Dispose releases that button.
 */
using AEU = DraveBex;
using AEW = AEWidget;
using MJM.Sequence;
using MJM.SpMode;

namespace Menu.Item
{
    class MenuShopButton : Menu.Internal.MenuButton
    {
        SequenceBase<MenuSequenceManager> dest;
        Internal.ShopButton shopButton = new Internal.ShopButton();
        public MenuShopButton(MenuSequenceManager manager)
            : base(null, manager)
        {
            this.dest = ShopMenu.Create(manager);
        }

        public override SequenceBase<MenuSequenceManager> Destination { get { return this.dest; } }
        public override AEW.EventHandlerObject OnPush { get { return shopButton.OnPushAnimEnded; } }
        public override void Dispose()
        {
            shopButton.Dispose();
        }
    }
}
