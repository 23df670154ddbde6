/*
 * Menu button adapter that leads to the item menu. It builds the destination sequence up front in
 * the constructor, exposes the inner button's push-animation-ended event as its push event, and
 * disposes that inner button.
 */
using UnityEngine;
using MJM.Sequence;
using AEWidget;

namespace Menu.Item
{
	internal class MenuMyItemButton : Menu.Internal.MenuButton
	{
		private Menu.Internal.MyItemButton itemButton = null;
		private SequenceBase<MenuSequenceManager> dest = null;

		public MenuMyItemButton (MenuSequenceManager manager)
			:
			base (null, manager)
		{
			this.dest = MyItemMenu.Create (manager);
			itemButton = new Menu.Internal.MyItemButton ();
		}

		public override SequenceBase<MenuSequenceManager> Destination
		{
			get
			{
				return dest;
			}
		}

		public override EventHandlerObject OnPush
		{
			get
			{
				return itemButton.OnPushAnimEnded;
			}
		}

		public override void Dispose ()
		{
			this.itemButton.Dispose ();
		}
	}
}
