/*
 * Loads the login menu file set and waits for it. It then loads the banner if that is enabled,
 * starts the offline-game and exchange file sets without waiting, and moves on to the logo
 * sequence.
 */
using System.Collections;
using UnityEngine;
using MJM;

namespace Login
{
	/// <summary>
	/// AEFileのロードをするシーケンス
	/// </summary>
	class LoadAEFileSetSequence :
		LoginSequenceBase
	{
		bool isLoaded;

		public LoadAEFileSetSequence(LoginSequenceManager parent)
		: base(null, parent)
		{ }



		#region LoginSequenceBase override

		protected override MJM.Sequence.SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return new DorbetorLogoSequence(parent);
		}

		protected override bool isFinish()
		{
			return isLoaded;
		}



		public override void OnEntry()
		{
			base.OnEntry();

			parent.StartCoroutine(loadTask());
		}

		#endregion



		IEnumerator loadTask()
		{
			DraveBex.FileSets.MENU.LOGIN.Load();
			while (DraveBex.FileSets.MENU.LOGIN.IsLoading) {
				yield return new WaitForEndOfFrame();
			}

			if (parent.Banner.IsEnable) {
				parent.Banner.Load();
				while (!parent.Banner.IsLoaded()) {
					yield return new WaitForEndOfFrame();
				}
			}

			// These loads are only started; isLoaded is set without waiting for them to complete.
			DraveBex.FileSets.MENU.GAME_OFFLINE.Load();
			DraveBex.FileSets.MENU.EXCHANGE.Load();

			isLoaded = true;
		}

	}
}
