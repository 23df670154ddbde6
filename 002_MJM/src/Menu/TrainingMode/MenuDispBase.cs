/*
 * Base for the training menu screens. It owns a paused, looping background player, an optional
 * main-menu button, and the next sequence that the owning sequence polls. Subclasses must call
 * RequestBG before createPushButton or createToggleButton, because both snap the new button onto a
 * layer of that background. OnExit disposes the background and the main-menu button. The sound
 * helpers play two system effects: one for move-in and one shared by move-out, page and back.
 */
using AEU = DraveBex;

namespace Menu.TrainingMode
{
	internal class MenuDispBase
	{

		protected MJM.Sequence.SequenceBase<MenuSequenceManager> m_next_sequence;
		private DraveBex.AEPlayer m_bg_auth;

		private AEWidget.LoopPushMarkerButton m_main_menu_button;


		public MenuDispBase()
		{
			m_next_sequence = null;
		}

		protected DraveBex.AEPlayer BgAuth
		{ get { return m_bg_auth;} }

		/// <summary>
		/// Stays null until the main-menu button finishes its push animation. After that it holds
		/// the sequence returned by ExitToMainMenu.
		/// </summary>
		public MJM.Sequence.SequenceBase<MenuSequenceManager> NextSequence
		{get{return m_next_sequence;} private set{}}

	
		public virtual void OnExit()
		{
			DisposeBG();

			if(m_main_menu_button != null	){
				m_main_menu_button.Dispose();
				m_main_menu_button = null;
			}

		
		}


		protected void RequestBG(AEAuthFileSet in_file_set,string in_bg_auth_name)
		{

			// The player is created paused with looping wrap mode and priority 1. m_bg_auth stays
			// null if creation fails.
			m_bg_auth = DraveBex.AEItemCreator.CreateAEPlayar(in_bg_auth_name,in_file_set,DraveBex.AEScreens.User);
		
			if(m_bg_auth != null){
				m_bg_auth.wrapMode = AEU.WrapMode.Loop;
				m_bg_auth.priority = 1;
				m_bg_auth.Pause();
			}

		}

		protected void DisposeBG()
		{
			if(m_bg_auth != null){

				m_bg_auth.Dispose();

				m_bg_auth = null;
			}
		}

		protected void createMainMenuButton(MenuSequenceManager in_manager,Training.Util.TrainingModeExitFunc in_func = null)
		{
			m_main_menu_button = new MainMenuButton();

			// The listener is added with AddOnceEventListener, so a second push does not request
			// another exit.
			m_main_menu_button.OnPushAnimEnded.AddOnceEventListener((object sender)=>{
				
				m_next_sequence = Training.Util.ExitToMainMenu(in_manager,in_func);

				return;
			});
		}

		protected AEWidget.LoopPushMarkerButton createPushButton(AEAuthFileSet in_file_set,string in_auth_name,string in_snap_laner_name)
		{
			AEWidget.LoopPushMarkerButton button = new AEWidget.LoopPushMarkerButton(in_file_set,in_auth_name,8,DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User));

			// Uses m_bg_auth as the snap target, so RequestBG must already have run.
			DraveBex.AEFunctions.SnapToAELayer(m_bg_auth,in_snap_laner_name,button.aeItem);

			return button;
		}

		protected AEWidget.ToggleButton createToggleButton(AEAuthFileSet in_fileset,string in_auth_name,string in_snap_laner_name)
		{
			AEWidget.ToggleButton button = new AEWidget.ToggleButton(in_fileset,in_auth_name,8,DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User),AEWidget.ToggleButton.State.Off);

			DraveBex.AEFunctions.SnapToAELayer(m_bg_auth,in_snap_laner_name,button.aeItem);

			return button;
		}

		protected void requestMoveInSE()
		{
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3,SoundManager.SourceCategory.SE_2D);
		}

		protected void requestMoveOutSE()
		{
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2,SoundManager.SourceCategory.SE_2D);
		}

		protected void requestMovePageSE()
		{
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2,SoundManager.SourceCategory.SE_2D);
		}

		protected void requestBackButtonSE()
		{
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2,SoundManager.SourceCategory.SE_2D);
		}

	}
}
