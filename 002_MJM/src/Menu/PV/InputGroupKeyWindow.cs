/*
 * Room-search window where the player types a group key. It is built from a looping base
 * animation, a text field, a green search button, a close button and a full-screen mask. The base
 * player is created first because the text field and both buttons are positioned by snapping to
 * its __POS layers. Callers listen to OnPushSearchButton and OnPushCloseButton, read GroupKey, and
 * must call Dispose. Dispose releases each part and nulls it, so a second call does nothing.
 */
using System;

using UnityEngine;

using MJM;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.SystemUI;
using MJM.SystemUI.Android;
using Sound;

using Menu.Internal;

using AEU = DraveBex;

namespace Menu.PV
{	
	//ルーム検索用の窓口
	internal class InputGroupKeyWindow : IDisposable
	{
		public InputGroupKeyWindow(DraveBex.AEPlayer baseImagePlayer, string groupKey = "")
		{
			this.basePlayer = DraveBex.AEItemCreator.CreateAEPlayar((string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.ENTER_WIN, DraveBex.FileSets.MENU.GAME_ONLINE.FileSet, MenuAEManager.Instance.UserScreenManager );
			this.basePlayer.priority = (int)MenuAEManager.Priority.PVGroupKeyWindowBase;
			this.basePlayer.wrapMode = AEU.WrapMode.Loop;

			// The window itself is placed at the ENTER_WIN__POS layer of the caller's base image.
			DraveBex.AEFunctions.SnapToAELayer( baseImagePlayer, ((string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.ENTER_WIN) + "__POS", this.basePlayer.transform ); 
			this.basePlayer.Play();
			
			this.groupKeyTextField = new AEWidget.AEWidgetTextField(	DraveBex.FileSets.MENU.GAME_ONLINE.FileSet, (string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.TEXTFIELD,
																		12, MenuAEManager.Instance.UserScreenManager,
																		textLayerName: "MAIN__TEXT",
																		loopMarkerName: "LOOP",
																		pushMarkerName: "INPUT" );
			// Seeds the field with the passed key, which defaults to empty.
			this.groupKeyTextField.WriteTargetText = groupKey;
			this.groupKeyTextField.aePlayer.FindTextLayer( "DEF__TEXT" ).Text = string.Empty;
			DraveBex.AEFunctions.SnapToAELayer( this.basePlayer, ((string)AEU.FileSets.MENU.GAME_ONLINE.CompList.TEXTFIELD) + "__POS", this.groupKeyTextField.transform );
			

			this.searchButton = new CommonButton( CommonButton.Color.Green, "検索", fontSize, (int)MenuAEManager.Priority.PVGroupKeyWindowButton, AEU.AEScreens.User );
			// The sound is tied to OnDown, the same event exposed as OnPushSearchButton, so it
			// plays as the search is triggered.
			this.searchButton.OnDown.AddEventListener( (_) => {
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3);
			} );
			this.searchButton.SetAnchorPoint( AEU.LayoutPivot.MiddleCenter );

			DraveBex.AEFunctions.SnapToAELayer( this.basePlayer, "ENTER_BTN__POS", this.searchButton.transform );
			
			
			this.closeButton = new CloseButton();
			DraveBex.AEFunctions.SnapToAELayer( this.basePlayer, "SANSHOU_CLOSE__POS", this.closeButton.aeItem );
			
			
			this.mask = new FullScreenMaskSprite( (int)MenuAEManager.Priority.PVGroupKeyWindowMask, AEU.AEScreens.User );
		}

		
		public AEWidget.EventHandlerObject OnPushSearchButton
		{
			// Search reacts on press, while close reacts only after its push animation has ended.
			get { return this.searchButton.OnDown; }
		}

		public AEWidget.EventHandlerObject OnPushCloseButton
		{
			get { return this.closeButton.OnPushAnimEnded; }
		}
		
		public string GroupKey
		{
			get { return this.groupKeyTextField.WriteTargetText; }
		}

		public void Dispose()
		{
			if (this.searchButton != null)
			{
				this.searchButton.Dispose();
				this.searchButton = null;
			}
    		
			if (this.groupKeyTextField != null)
			{
				this.groupKeyTextField.Dispose();
				this.groupKeyTextField = null;
			}
    		
			if (this.closeButton != null)
			{
				this.closeButton.Dispose();
				this.closeButton = null;
			}
    		
			if ( this.basePlayer != null )
			{
				this.basePlayer.Dispose();
				this.basePlayer = null;
			}

			if ( this.mask != null)
			{
				this.mask.Dispose();
				this.mask = null;
			}
		}
		
		/// <summary>
		/// After Dispose the mask is null, so this call then has no effect.
		/// </summary>
		public void SetMaskEnable(bool isEnable)
		{
			if ( this.mask != null )
			{
				this.mask.Visible = isEnable;
			}
		}
		
		private DraveBex.AEPlayer basePlayer;
		
		private CommonButton searchButton;
		private CloseButton closeButton;
		
		private AEWidget.AEWidgetTextField groupKeyTextField;
		
		private FullScreenMaskSprite mask;
		
		private readonly static int fontSize = 32;

		/// <summary>
		/// Wraps the close button so the Android back key acts like it. It registers with
		/// BackButtonEventManager on construction and unregisters in Dispose.
		/// </summary>
		private class CloseButton : IAndroidBackButton
		{
			private AEWidget.LoopPushMarkerButton closeButton;

			public CloseButton()
			{
				this.closeButton = new AEWidget.LoopPushMarkerButton( DraveBex.FileSets.MENU.GAME_ONLINE.FileSet,
					(string)DraveBex.FileSets.MENU.GAME_ONLINE.CompList.BUTTON_CLOSE,
					(int)MenuAEManager.Priority.PVGroupKeyWindowButton,
					MenuAEManager.Instance.UserScreenManager,
					null );
				
				this.closeButton.OnPush.AddEventListener( (sender) =>
				{
					//終了
					SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE1);
				});
				
				BackButtonEventManager.getInstance().pushButton(this);
			}
			
			public void onAndroidBackButtonPush()
			{
				// The back key runs only the animation-ended handlers, not the OnPush listener, so
				// the close sound is not requested for it.
				this.closeButton.OnPushAnimEnded.Exec(this);
			}

			public AEWidget.EventHandlerObject OnPushAnimEnded
			{
				get { return this.closeButton.OnPushAnimEnded; }
			}

			public DraveBex.SpriteBase aeItem
			{
				get
				{
					return this.closeButton.aeItem;
				}
			}

			public void Dispose()
			{
				if ( this.closeButton != null )
				{
					this.closeButton.Dispose();
					// Unregistering sits inside the null check, so repeated Dispose calls pop this
					// entry only once.
					BackButtonEventManager.getInstance().popMatchButton(this);
					this.closeButton = null;
				}
			}
		}
	}
}
