/*
 * Defines a bottom-bar button labelled "official site" with the official-site icon. Pressing it
 * plays a system button sound at once, and the players' site opens through NetworkUtil only after
 * the push animation ends.
 */
using UnityEngine;
using MJM;
using MJM.Sequence;
using DraveBex;
using MJM.Casino;
using MJM.Network; // NetworkUtil.OpenPlayersSite
using MJM.SystemUI;
using MJM.Event;
using MJM.OfficialInfo;



/// <summary>
/// 公式サイト起動ボタン。
/// </summary>

namespace Login
{
	class PlayersSiteButton : BottomBarButtonBase<PlayersSiteButton>
	{
		public PlayersSiteButton() : base( "公式サイト", IconType.OfficialSite )
		{
			OnPush.AddEventListener( ( object sender ) =>
			{
				SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
			} );

			OnPushAnimEnded.AddEventListener( ( object sender ) =>
			{
				NetworkUtil.OpenPlayersSite();
			} );
		}
	}
}
