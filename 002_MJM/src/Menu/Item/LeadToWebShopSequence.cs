/*
 * Shows a message dialog that can send the player to a web shop, and works as a menu sequence that
 * ends once a button is chosen. The constructor starts dialogTask on the parent's coroutine
 * runner. The button handler sets next, which ends the wait loop in dialogTask and makes IsFinish
 * true, so the manager can then take CreateNextSequence. Back always returns to prev.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MJM.SystemUI;

namespace Menu.Item
{
	internal class LeadToWebShopSequence : MJM.Sequence.SequenceBase<MenuSequenceManager>
	{
		public LeadToWebShopSequence(
			string message, string shopName, string shopUrl,
			MJM.Sequence.SequenceBase<MenuSequenceManager> prev,
			MenuSequenceManager parent,
			MessageDialog.ButtonData jumpButtonData = null ) : base( parent )
		{
			parent.StartCoroutine( dialogTask( message, shopName, shopUrl, prev, jumpButtonData ) );
		}

		private IEnumerator dialogTask(
			string message, string shopName, string shopUrl,
			MJM.Sequence.SequenceBase<MenuSequenceManager> prev,
			MessageDialog.ButtonData jumpButtonData )
		{
			// The jump button appears only when button data, a shop name and a shop URL are all
			// given; otherwise the dialog has Back alone.
			bool is_enable_to_jump = ( jumpButtonData != null
									   && !string.IsNullOrEmpty( shopName )
									   && !string.IsNullOrEmpty( shopUrl ) );
			using( MessageDialog dialog
				   = is_enable_to_jump
					 ? new MessageDialog( message,
										  jumpButtonData,
										  MessageDialog.ButtonType.Back,
										  MessageDialog.ButtonType.Custom )
					 : new MessageDialog( message,
										  MessageDialog.ButtonType.Back ) )
			{
				dialog.OnPush.AddOnceEventListener( ( MessageDialog.ButtonType btn ) =>
				{
					if( btn == MessageDialog.ButtonType.Back ) {
						next = prev;
						return;
					}

					var item_shop_data = new MJM.Item.ShopData( 0, shopName,
																MJM.Item.ShopType.WebShop,
																MJM.Item.ShopCurrency.Gold,
																shopUrl, "dummy_hash" );

					// With an in-app web view, a shop page sequence follows; without one, the shop
					// opens in the external browser and the flow returns to prev.
					if( MJM.WebView.IsWebViewSupported ) {
						next = WebShopPage.CreateFromOutsideShopMenu(
							prev, parent, new ShopLocation( LocationInMenu.WEB_SHOP, item_shop_data ) );
					} else {
						WebShopPage.OpenBrowser( item_shop_data );
						next = prev;
					}
				} );

				while( next == null ) {
					yield return null;
				}

				dialog.Dispose();
			}

			yield break;
		}


		public override MJM.Sequence.SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override bool IsFinish()
		{
			return next != null;
		}

		private MJM.Sequence.SequenceBase<MenuSequenceManager>
			next = null;

	}
}
