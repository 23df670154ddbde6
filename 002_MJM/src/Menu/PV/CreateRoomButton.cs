/*
 * Menu button for creating a room that picks its behaviour once, at construction, from WebView
 * support. With WebView, the destination is a room-creation sequence. Without it, the destination
 * is the previous sequence, and the end of the push animation opens the browser instead. OnPush
 * always exposes the inner button's animation-ended event, so the menu transition and the browser
 * call come from the same event.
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
	//Create room button
	//menu/pv_group
	internal class CreateRoomButton : Internal.MenuButton
	{
		private SequenceBase<MenuSequenceManager> dest;
		private ImplButton impl;

		public CreateRoomButton(SequenceBase<MenuSequenceManager> prevSeq, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet, MenuSequenceManager manager)
			: base(null, manager)
		{
			this.impl = new ImplButton(baseImagePlayer, fileSet);

			if ( WebView.IsWebViewSupported )
			{
				this.dest = CreateRoomSequence.Create(prevSeq, manager);
			}
			else
			{
				this.dest = prevSeq;
				this.impl.OnPushAnimEnded.AddEventListener( (_) => {
					CreateRoomSequence.OpenBrowser();
				});
			}
		}
		
		public override SequenceBase<MenuSequenceManager> Destination
		{
			get { return this.dest; }
		}
		
		public override void Dispose()
		{
			this.impl.Dispose();
		}

		public override AEWidget.EventHandlerObject OnPush {
			get { return this.impl.OnPushAnimEnded; }
		}
		
		/// <summary>
		/// Inner animated button that is centred on its anchor and placed at the base image's __POS
		/// layer for its composition, and that requests a system sound on push.
		/// </summary>
		private class ImplButton : AEWidget.LoopPushMarkerButton
		{
			public ImplButton(DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
				:base(fileSet, 
					(string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PV_BTN_MKROOM,
					(int)MenuAEManager.Priority.MenuButton,
					MenuAEManager.Instance.UserScreenManager,
					null )
			{
				DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleCenter);
				DraveBex.AEFunctions.SnapToAELayer( baseImagePlayer, ((string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PV_BTN_MKROOM) + "__POS", this.transform );

				this.OnPush.AddEventListener( (sender) => 
				{
					SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3);
				});
			}
		}
	}
}
