/*
 * Menu entry for the replay screen: wraps a ReplayButton, targets a ReplayMenu sequence built at
 * construction, and fires OnPush only after the press animation ends.
 */
using AEWidget;
using MJM;
using MJM.OfficialInfo;
using MJM.Sequence;

namespace Menu.Replay
{
	internal class MenuReplayButton : Internal.MenuButton {
		private Menu.Internal.ReplayButton button;
		private SequenceBase<MenuSequenceManager> dest;

		public MenuReplayButton(MenuSequenceManager manager) : base(null, manager){
			// Built once here; every Destination read returns this same sequence.
			this.dest = ReplayMenu.Create (manager);
			this.button = new Internal.ReplayButton();
		}

		public override SequenceBase<MenuSequenceManager> Destination{
			get{
				return this.dest;
			}
		}

		public override AEWidget.EventHandlerObject OnPush {
			get {
				return button.OnPushAnimEnded;
			}
		}

		public override void Dispose(){
			this.button.Dispose();
		}

		/// <summary>
		/// IsBlink and IsTouchable forward to the button, reading false and ignoring writes when
		/// the button is null.
		/// </summary>
		public bool IsBlink{
			get{
				if(this.button != null){
					return this.button.IsBlink;
				}
				return false;
			}
			set{
				if(this.button != null){
					this.button.IsBlink = value;
				}
			}
		}

		public bool IsTouchable{
			get{
				if(this.button != null){
					return this.button.IsTouchable;
				}
				return false;
			}
			set{
				if(this.button != null){
					this.button.IsTouchable = value;
				}
			}
		}
	}
}
