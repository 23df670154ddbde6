/*
 * A menu page that shows a medal display and returns to the sequence it was opened from. The
 * constructor is private, so Create builds every instance. Create wraps the page in main-menu
 * button, item tab and official-info decorators, and the tab decorator marks the item menu tab as
 * current. The display's back callback stores the previous sequence in next, which makes IsFinish
 * true and hands that sequence on.
 */
using UnityEngine;
using MJM.OfficialInfo;
using MJM.Sequence;

namespace Menu.Item
{
	internal class MedalPage : BackableSequenceBase<MenuSequenceManager>
	{
		private MedalPageDisp disp = null;
		private SequenceBase<MenuSequenceManager> next = null;
		private SequenceBase<MenuSequenceManager> prev = null;

		private MedalPage (SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base (parent)
		{
			this.prev = prev;
		}

		public override void OnEntry ()
		{
			base.OnEntry ();
			this.disp = new MedalPageDisp (parent, parent.playerInfoWindow, Back);
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			disp.OnUpdate ();
		}

		public override void OnExit ()
		{
			if (disp != null)
			{
				disp.OnExit ();
			}
			base.OnExit ();
		}

		public void Back ()
		{
			// If prev is null, next stays null, so the page does not finish on back.
			this.next = CreatePreviousSequence ();
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence ()
		{
			return next;
		}

		public override bool IsFinish ()
		{
			return (next != null);
		}

		public override SequenceBase<MenuSequenceManager> CreatePreviousSequence ()
		{
			return prev;
		}

		public static SequenceBase<MenuSequenceManager> Create (SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager> (
				new MenuItemTabDecorator<MyItemMenu> (
				new MainMenuButtonDecorator (
					new MedalPage (prev, parent), parent), parent), parent);
		}
	}
}
