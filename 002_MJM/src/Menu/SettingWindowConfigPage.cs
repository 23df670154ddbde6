/*
 * Draws a labelled box and waits for its close button. When the button's push animation ends, next
 * becomes the previous sequence, IsFinish turns true, and CreateNextSequence returns it.
 */
using AEWidget;
using MJM;
using MJM.Sequence;
using UnityEngine;

namespace Menu
{
	internal class SettingWindowConfigPage : SequenceBase<MenuSequenceManager>
	{
		private SequenceBase<MenuSequenceManager> prevSeq;
		private SequenceBase<MenuSequenceManager> next;

		private CloseButton closeButton;

		public SettingWindowConfigPage(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(parent)
		{
			this.prevSeq = prev;
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return this.next;
		}

		public override bool IsFinish()
		{
			return (this.next != null);
		}

		public override void OnEntry()
		{
			base.OnEntry();

			this.closeButton = new CloseButton();
			this.closeButton.OnPushAnimEnded.AddOnceEventListener((object sender) =>
			{
				// If prev was null, next stays null and the page never finishes.
				this.next = this.prevSeq;
			});
		}

		public override void OnExit()
		{
			base.OnExit();

			if (this.closeButton != null)
			{
				this.closeButton.Dispose();
				this.closeButton = null;
			}
		}

		public override void OnGUI()
		{
            base.OnGUI();
            // Leaves 40 pixels above and 64 below, so on a 1080-pixel screen the box spans y 40 to
            // 1016.
            GUI.Box(new Rect(0, 40, Screen.width, Screen.height - 104), "SettingWindowConfigPage");
		}
	}
}
