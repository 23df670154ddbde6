/*
 * Bottom-bar button labelled リプレイ with the replay icon; pressing it only plays the second-type
 * system button sound.
 */
using AEWidget;
using MJM;
using MJM.OfficialInfo;
using MJM.Sequence;

namespace Menu.Internal
{
	internal class ReplayButton : BottomBarButtonBase<ReplayButton>{
		public ReplayButton() : base("リプレイ", IconType.Replay){
			this.OnPush.AddEventListener(delegate(object sender){
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
			});
		}
	}
}
