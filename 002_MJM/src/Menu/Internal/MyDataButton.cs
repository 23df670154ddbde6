/*
 * Bottom-bar button labelled MYデータ that requests a system sound effect when pushed, and keeps a
 * flag so that repeated Dispose calls reach the base class only once.
 */
using MJM;
using UnityEngine;
using MJM.Sequence;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Network.Internal;
using AEU = DraveBex;

using Menu.Internal;
using Sound;

namespace Menu.Internal
{
	//MYデータボタン
	internal class MyDataButton : MJM.BottomBarButtonBase<MyDataButton>
	{
		public MyDataButton()
			: base("MYデータ", IconType.MyData)
		{
			this.OnPush.AddEventListener(( sender ) =>
			{
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);
			});
		}

		private bool isDisposed = false;

		public override void Dispose()
		{
			if ( !isDisposed )
			{
				isDisposed = true;
				base.Dispose();
			}
		}

	}
}
