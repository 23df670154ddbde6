/*
 * Shows the startup logo and then the caution screen, where a touch anywhere skips ahead, and then
 * sends the login flow either to the replay title or to loading the saved account. OnEntry starts
 * a coroutine that swaps the logo for the caution after four seconds, or sooner once the logo no
 * longer exists. It also registers a full-screen touch area. A touch while the logo exists
 * switches to the caution, and any other touch ends the sequence. If neither screen exists on
 * entry, the sequence finishes at once. OnExit removes the touch area, cancels the logo and starts
 * menu music if none is playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Regist;
using Sound;
using BribeVex;
using MJM;
using MJM.InAppPurchase;
using MJM.Avatar;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Event;
using MJM.Sequence;
using MJM.CardItem;
using Menu.Internal;
namespace Login
{

	/// <summary>
	/// DORBETOR LOGO, caution
	/// </summary>
	class DorbetorLogoSequence :
		LoginSequenceBase
	{
		#region Constant
		/// 会社ロゴ表示時間
		static readonly TimeSpan SEGALOGO_WAIT = new TimeSpan(0, 0, 4);
		#endregion

		/// <summary>
		/// Set by a touch once the logo is gone, or on entry when there is nothing to show;
		/// isFinish reports it to the base class.
		/// </summary>
		bool isLogoFinish;
		TouchWrapper.TouchArea touchArea;


		public DorbetorLogoSequence(LoginSequenceManager parent)
		: base(null, parent)
		{ }


		#region LoginSequenceBase override

		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			if (isReplayRequested()) {
				return new ReplayTitleSequence(parent);
			}
			return LoadRegistDataSequence.Create(parent);
		}
		protected override bool isFinish()
		{
			return isLogoFinish;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			BribeVex.SpAPI.SetGSEReplay(false);
			ReplayUtil.clearUrlReplay();
			if (parent.IsDorbetorLogoExist || parent.IsCautionExist) {
				parent.StartCoroutine(waitDorbetorLogo());
				// The rectangle spans the whole target screen, so a tap anywhere counts; the area
				// is removed again in OnExit.
				touchArea = new TouchWrapper.TouchArea("segalogo", new MJM.Collider2D.RectCollider(new Rect(0, 0, ScreenUtil.TARGET_WIDTH, ScreenUtil.TARGET_HEIGHT)), 6);
				TouchWrapper.TouchManager.AddTouchArea(touchArea, TouchWrapper.TouchAreaGroupName.User);
				touchArea.FingerTouchBeginEventHandler += onTouch;
			}
			else {
				isLogoFinish = true;
			}
		}

		public override void OnExit()
		{
			base.OnExit();

			if (touchArea != null) {
				touchArea.FingerTouchBeginEventHandler -= onTouch;
				TouchWrapper.TouchManager.RemoveTouchArea(touchArea);
				touchArea = null;
			}

			parent.CancelDorbetorLogo();

			SoundUtil.loadAndRequestMenuBGM_IfIsNotPlaying();
		}

		#endregion
		void onTouch (object sender, TouchWrapper.ITouch touch)
		{
			if (parent.IsDorbetorLogoExist) {
				parent.ChangeDorbetorLogoToCaution();
			}
			else {
				isLogoFinish = true;
			}
		}

		IEnumerator waitDorbetorLogo()
		{
			var logoStart = DateTime.Now;
			while (DateTime.Now - logoStart <  SEGALOGO_WAIT && parent.IsDorbetorLogoExist) {
				yield return null;
			}

			parent.ChangeDorbetorLogoToCaution();
		}
	}
}
