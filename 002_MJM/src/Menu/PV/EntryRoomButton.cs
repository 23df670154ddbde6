/*
 * Animated enter-room button from the online game file set. It snaps itself onto the matching
 * __POS layer of the given base image and requests a system sound effect when pushed.
 */
using MJM;
using MJM.Sequence;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Network.Internal;

using Menu.Internal;

using Sound;

using AEU = DraveBex;

using UnityEngine;

namespace Menu.PV
{
	//Enter room button
	//menu/pv_groupのボタン
	internal class EntryRoomButton : AEWidget.LoopPushMarkerButton
	{
		public EntryRoomButton(DraveBex.AEPlayer baseImagePlayer )
			:base( DraveBex.FileSets.MENU.GAME_ONLINE.FileSet,
				(string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PV_BTN_ENTER,
				(int)MenuAEManager.Priority.MenuButton,
				MenuAEManager.Instance.UserScreenManager,
				null )
		{
			DraveBex.AEFunctions.SnapToAELayer( baseImagePlayer,  ((string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PV_BTN_ENTER) + "__POS", this.transform );
		
			this.OnPush.AddEventListener( (sender) => 
			{
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3);
			});
		}
	}

}
