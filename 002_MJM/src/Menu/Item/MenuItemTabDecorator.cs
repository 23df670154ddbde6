/*
 * Wraps a menu sequence with three tab buttons, for item, shop and gacha, which are created on
 * entry and disposed on exit. The type argument marks the current tab: that button blinks, and
 * whether it can be touched follows the constructor flag, which defaults to false. When a tab's
 * push animation ends, the decorator builds that tab's menu and requests the medal-exchange exit
 * dialog. Only when the dialog's handler runs is next set, which ends this sequence and replaces
 * the wrapped sequence's own successor.
 */
using UnityEngine;
using System.Collections.Generic;
using MJM.Sequence;
using MJM;
using AEWidget;

namespace Menu.Item
{
	internal class MenuItemTabDecorator<TargetSequenceType> :MJM.Sequence.SequenceDecorator<MenuSequenceManager> where TargetSequenceType :  SequenceBase<MenuSequenceManager>
	
	{
		List<LoopPushMarkerButton> tabButtons = null;
		SequenceBase<MenuSequenceManager> next = null;
		bool isCurrentTouchable = false;

		public MenuItemTabDecorator(SequenceBase<MenuSequenceManager> target, bool isCurrentTouchable, MenuSequenceManager manager)
			: base(target, manager)
		{
			this.isCurrentTouchable = isCurrentTouchable;
		}

		public MenuItemTabDecorator(SequenceBase<MenuSequenceManager> target, MenuSequenceManager manager)
			:this(target, false, manager)
		{
			
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			if (next != null)
			{
				return this.next;
			}
			return base.CreateNextSequence();
		}

		public override bool IsFinish()
		{
			return base.IsFinish() || next != null;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			this.tabButtons = new List<LoopPushMarkerButton>();

			//MYアイテムのボタン設定
			Menu.Internal.MyItemButton myItemButton = new Menu.Internal.MyItemButton();
			myItemButton.OnPushAnimEnded.AddEventListener((object sender) => { this.OnPushed(MyItemMenu.Create(parent)); });
			// The exact type comparison means a subclass of MyItemMenu as type argument would not
			// mark this tab as current.
			if (typeof(TargetSequenceType) == typeof(MyItemMenu))
			{
				myItemButton.IsBlink = true;
				myItemButton.IsTouchable = this.isCurrentTouchable;
			}
			this.tabButtons.Add(myItemButton);

			//ショップのボタン設定
			Menu.Internal.ShopButton shopButton = new Menu.Internal.ShopButton();
			shopButton.OnPushAnimEnded.AddEventListener((object sender) => { this.OnPushed(ShopMenu.Create(parent)); });
			if (typeof(TargetSequenceType) == typeof(ShopMenu))
			{
				shopButton.IsBlink = true;
				shopButton.IsTouchable = this.isCurrentTouchable;
			}
			this.tabButtons.Add(shopButton);

			// ガチャのボタン設定
			Menu.Internal.GachaButton gachaButton = new Menu.Internal.GachaButton (parent.GachaNoticeMessage);
			gachaButton.OnPushAnimEnded.AddEventListener ((object sender) => 
			{
				// Without web-view support, the gacha page opens in an external browser, the
				// notice message is reset directly and no exit dialog is requested, so this
				// sequence stays active.
				if( MJM.WebView.IsWebViewSupported == true )
				{
					OnPushed (GachaMenu.Create(parent));
				}
				else
				{
					GachaMenu.OpenBrowser();
					parent.ResetGachaNoticeMessage();
				}
			});
			if (typeof(TargetSequenceType) == typeof(GachaMenu))
			{
				gachaButton.IsBlink = true;
				gachaButton.IsTouchable = this.isCurrentTouchable;
			}
			this.tabButtons.Add (gachaButton);
		}

		public override void OnExit ()
		{
			try
			{
				base.OnExit ();
			}
			finally
			{
				if (tabButtons != null)
				{
					// Setting the list to null after disposing keeps a second OnExit from
					// disposing the buttons again.
					tabButtons.ForEach((LoopPushMarkerButton button) => { button.Dispose(); });
					tabButtons = null;
				}
			}
		}

		private void OnPushed(SequenceBase<MenuSequenceManager> in_next)
		{
			ItemEquipUtil.MedalExchangeExitHandler handler = (Object sender) =>
				{
					next = in_next;
				};

			ItemEquipUtil.requestMedalExchangeExitDialog (this.parent.myItemInfo, this.parent.playerInfoWindow, handler);
		}
	}
}
