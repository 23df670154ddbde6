/*
 * Menu sequence step that hosts the config window. OnEntry starts loading the SETTING_NEW file
 * set, and OnUpdate waits for it and then builds the window once. IsFinish reports the window's
 * close state, and OnExit disposes the window and unloads the files. CreateNextSequence hands back
 * the sequence given to the constructor.
 */
using DraveBex;
using MJM.Sequence;
using FileSets = DraveBex.FileSets;

namespace Menu.Config
{
	public class ConfigMenu : SequenceBase<MenuSequenceManager>
	{
		private SequenceBase<MenuSequenceManager> next;

		private ConfigMenuWindow configWindow;

		private AEAuthScreenManager aeManager;

		public ConfigMenu(MenuSequenceManager parent, SequenceBase<MenuSequenceManager> nextSeq)
			: base(parent)
		{
			aeManager = AEFunctions.GetAEManager(AEScreens.ItemMenu);
			next = nextSeq;
		}

		public override bool IsFinish()
		{
			// No window exists until the file set has loaded, so the sequence cannot finish before
			// then.
			if (configWindow == null)
			{
				return false;
			}
			return configWindow.IsFinish();
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			FileSets.MENU.SETTING_NEW.Load(true);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (!FileSets.MENU.SETTING_NEW.IsLoaded)
			{
				return;
			}
			// The null check means the window is created only on the first update after loading.
			if (configWindow == null)
			{
				configWindow = new ConfigMenuWindow(aeManager);
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			if (configWindow != null)
			{
				configWindow.Dispose();
			}
			FileSets.MENU.SETTING_NEW.Unload();
		}
	}
}
