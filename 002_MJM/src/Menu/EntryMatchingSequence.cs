/*
 * Waits for the background-music asset download and, when voice loading is allowed, the commentary
 * voice download, showing a loading indicator meanwhile. It then hands off to a level load of the
 * matching scene. IsFinish turns true only once next is set, which happens only after every loader
 * that was created reports done.
 */
using Sound;

namespace Menu
{
	internal class EntryMatchingSequence : MJM.Sequence.SequenceBase<MenuSequenceManager>
	{
		private BgmItemAssetBundleLoader m_bgm_loader = null;
		private CommentVoiceAssetBundleLoader m_loader = null;
		private MJM.Sequence.SequenceBase<MenuSequenceManager> next = null;
		public EntryMatchingSequence(MenuSequenceManager parent)
			: base(parent)
		{
		}

		public override MJM.Sequence.SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override bool IsFinish()
		{
			return next != null;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			parent.Clear();

			m_bgm_loader = new BgmItemAssetBundleLoader();

			if (Commentary.Config.isVoiceLoadPossible())
			{
				m_loader = new CommentVoiceAssetBundleLoader();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (m_bgm_loader != null)
			{
				if (m_bgm_loader.IsDLDone == false)
				{
					return;
				}
				// Clearing the loader lets later frames skip straight to the voice check instead
				// of polling a finished download.
				m_bgm_loader = null;
			}

			if (m_loader != null)
			{
				if (m_loader.IsDLDone == false)
				{
					return;
				}

				m_loader = null;
			}

			next = new MJM.Sequence.LoadLevelSequence<MenuSequenceManager>(MJM.SceneName.Matching, parent);
		}

		public override void OnGUI()
		{
			base.OnGUI();

			MJM.DispUtil.dispLoading_OnGUI(true);
		}
	}
}
