/*
 * Decides whether to run install tracking, runs it at most once, and then hands over to the
 * sequence given at creation. OnEntry asks the application server for the tracking setting and
 * starts a ten-second backstop. OnUpdate waits while the setting is unknown. If tracking is
 * enabled, it calls the tracker once and then counts one second of frame time; if disabled, it
 * finishes at once. Resuming from a pause also ends the sequence.
 */
using System;
using System.Net;
using System.Collections;
using MJM;
using MJM.OfficialInfo;
using MJM.Sequence;
using MJM.Network.Config;
using Galtavex;

namespace Login
{
	// FOXトラッキングシーケンス
	class FoxTrackSequence : LoginSequenceBase
	{
		enum FoxStatus {
			Unknown,
			Use,
			NoUse,
		}

		/// <summary>
		/// Compared against deltaTime summed in OnUpdate, so the time counts only frames in which
		/// this sequence is updated after the tracking call.
		/// </summary>
		const float timeOutSec = 1.0f;

		SequenceBase<LoginSequenceManager> next;
		string url =	MJM.Network.Settings.FoxConnectURL + 
							"info/start";
		float timer;
		FoxStatus useFoxStatus;
		bool isCalled;
		bool isFinishTrack;

		FoxTrackSequence(LoginSequenceManager parent, SequenceBase<LoginSequenceManager> next)
		: base(null, parent)
		{
			this.next = next;
		}

		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return next;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			MJM.Network.ApplicationServerAPI.RequestFoxSetting(onReceiveFoxSetting);
			parent.StartCoroutine(timeoutTask());
		}
		public override void OnUpdate()
		{
			switch (useFoxStatus) {
					// fox設定取得できてない場合は何もせず待機
				case FoxStatus.Unknown:
					break;
					// 使う設定の場合はトラッキングして待機
				case FoxStatus.Use:
					// 一回だけ呼ぶ
					if (!isCalled) {
						Fox.trackInstall(new FoxTrackOption() {redirectURL = url});
						isCalled = true;
					}
					timer += UnityEngine.Time.deltaTime;
					if (timer >= timeOutSec) {
						isFinishTrack = true;
					}
					break;
					// 使わない場合はスルー
				case FoxStatus.NoUse:
					isFinishTrack = true;
					break;
				default:
					break;
			}
		}

		protected override void onApplicationPause(bool pause)
		{
			base.onApplicationPause(pause);

			if (!pause) {
				isFinishTrack = true;
			}
		}

		protected override bool isFinish()
		{
			return isFinishTrack;
		}

		void onReceiveFoxSetting(bool success, HttpStatusCode statusCode, bool enableFox)
		{
			// Anything short of a successful 200 response with tracking enabled counts as not
			// used, so a failed request still lets the sequence finish.
			if (success && statusCode == HttpStatusCode.OK && enableFox) {
				useFoxStatus = FoxStatus.Use;
			}
			else {
				useFoxStatus = FoxStatus.NoUse;
			}
		}

		IEnumerator timeoutTask()
		{
			// Backstop in case the setting reply never arrives; it ends the sequence even while
			// the status is still Unknown.
			var timeoutLimit = new TimeSpan(0, 0, 10);// Timeout : 10 seconds later.
			var beginTime = DateTime.Now;

			while (DateTime.Now - beginTime < timeoutLimit) {	// Timeout check
				yield return new UnityEngine.WaitForEndOfFrame();
			}

			isFinishTrack = true;
		}

		/// <summary>
		/// The constructor has no access modifier and is therefore private, so callers get the
		/// sequence only through here, wrapped in the official-info button decorator.
		/// </summary>
		public static SequenceBase<LoginSequenceManager> Create(LoginSequenceManager parent, SequenceBase<LoginSequenceManager> next)
		{
			return new OfficialInfoButtonDecorator<LoginSequenceManager>(new FoxTrackSequence(parent, next), parent);
		}
	}
}
