/*
 * Wraps a menu sequence and adds a main-menu button that exists from the wrapped sequence's entry
 * until its exit. Pushing the button requests the item-menu exit dialog. Once that dialog's
 * handler runs, the decorator finishes and hands over a newly created main menu in place of the
 * wrapped sequence's own next step.
 */
using UnityEngine;

namespace Menu.Item
{
	internal class MainMenuButtonDecorator : MJM.Sequence.SequenceDecorator<MenuSequenceManager>
	{
		MJM.BottomBarButton mainMenuButton = null;
		MJM.Sequence.SequenceBase<MenuSequenceManager> next = null;

		public MainMenuButtonDecorator (MJM.Sequence.SequenceBase<MenuSequenceManager> target, MenuSequenceManager manager)
			: base(target, manager)
		{
		}

		public override void OnEntry ()
		{
			base.OnEntry ();
			mainMenuButton = new MainMenuButton ();
			mainMenuButton.OnPush.AddEventListener (OnPushed);
		}

		private void OnPushed (object in_sender)
		{
			// The main menu is created only when the dialog code invokes this handler, so a push
			// on its own does not end the sequence.
			ItemEquipUtil.MyItemMenuExitHandler handler = (Object sender) =>
				{
					next = MainMenu.Create (parent);
				};

			ItemEquipUtil.requestMyItemMenuExitDialog (this.parent.myItemInfo, this.parent.playerInfoWindow, handler);
		}

		public override void OnExit ()
		{
			try
			{
				base.OnExit ();
			}
			finally
			{
				// Disposing in finally releases the button even when the base exit throws.
				if (mainMenuButton != null)
				{
					mainMenuButton.Dispose ();
					mainMenuButton = null;
				}
			}
		}

		public override MJM.Sequence.SequenceBase<MenuSequenceManager> CreateNextSequence ()
		{
			if (next != null)
			{
				return this.next;
			}
			return base.CreateNextSequence ();
		}

		public override bool IsFinish ()
		{
			return base.IsFinish () || next != null;
		}
	}
}
