using UnityEngine;
using MJM;
using MJM.BottomBar;
using MJM.Tutorial;
using MJM.Introduction;
using MJM.Sequence;
using AEU;
using MJM.System.Event;
using MJM.Sound;
using MJM.Casino;
using MJM.Opening;
using MJM.Network; // NetworkUtil.OpenPlayersSite
using MJM.SystemUI;
using MJM.Event.Scenario;
using MJM.Event;
using MJM.Mission;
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
				// The sound plays at the moment of the push, and the site opens only after the
				// push animation ends.
				SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
			} );

			OnPushAnimEnded.AddEventListener( ( object sender ) =>
			{
				NetworkUtil.OpenPlayersSite();
			} );
		}
	}
}
