/*
 * Builds and runs the on-screen controls for replay playback: a base window, push, toggle and hold
 * buttons, a confirmation dialog and a small state icon. Presses do not drive playback themselves.
 * They set GameConsole flags such as IsReplayPaused and the quit and restart requests, and expose
 * the chosen multiplier through ReplaySpeed. The order is OnInitKyoku, which the constructor also
 * calls and which leaves everything hidden, then OnStartHaipai to show it, then OnEndKyoku to
 * release it. update must run every frame so the forward double-press window can run out.
 */
using UnityEngine;
using AEU = DraveBex;
using DraveBex;
using AEWidget;
using EventHandler = AEWidget.EventHandler;
using MJM.Item;
using MJM.SystemUI;

namespace Game.Console
{
	//	このクラスだけ Layout を駆動することで、リプレイ画面を制御する。
	//	ゲーム中の画面クリックではレイアウトに一ミクロンも影響を与えないよう、終始 ReplayConsole の管轄にすること。

	public class ReplayConsole
	{
		//==============================================================
		//		Params.
		//==============================================================
		private enum ButtonID
		{
			/// <summary>
			/// Values index m_buttons and the ButtonParam table, with MAX as their length.
			/// DISP_YAMA is never given a ButtonParam, so its slot stays null, and every loop over
			/// the buttons skips it.
			/// </summary>
			OPEN_TEHAI = 0,//!< 手牌を表示
			DISP_YAMA,
			RESTART,
			MODE_EXIT,
			CONPANE,
			PAUSE,
			PLAY,
			FORWARD,
			MAX,
		}

		/// <summary>
		/// Chooses the widget class and the events the two delegates attach to. PUSH wires
		/// delegate1 to OnPush. TOGGLE wires delegate1 to switching on and delegate2 to switching
		/// off. HOLD wires delegate1 to the press and delegate2 to the release.
		/// </summary>
		private enum ButtonType
		{
			PUSH = 0,
			TOGGLE,
			HOLD,
		}

		/// <summary>
		/// With NONE no icon is shown: reqStateIcon disposes the current icon and creates nothing.
		/// </summary>
		private enum StateIconID
		{
			NONE = 0,
			PLAY,
			PAUSE,
			FWD,
		}

		/// <summary>
		/// One row of the button table built in OnInitKyoku. layout_auth and layout_name name the
		/// layer the button snaps to. is_parent_scaled skips the extra safe-area X shift for
		/// buttons placed on the base window. is_reverse_start makes a toggle start Off instead of
		/// On.
		/// </summary>
		private class ButtonParam
		{
			public ButtonID					id;
			public ButtonType				type;
			public string					comp_name;
			public AEPlayer					layout_auth;
			public string					layout_name;
			public LayoutPivot				anchor;
			public bool						is_parent_scaled;
			public EventHandler				delegate1;
			public EventHandler				delegate2;
			public bool						is_reverse_start;

			public ButtonParam(
				ButtonID		in_id,
				ButtonType		in_type,
				string			in_comp_name,
				AEPlayer		in_layout_auth,
				string			in_layout_name,
				LayoutPivot		in_anchor,
				bool			in_is_parent_scaled,
				EventHandler	in_delegate1		= null,
				EventHandler	in_delegate2		= null,
				bool			in_is_reverse_start	= false)
			{
				id					= in_id;
				type				= in_type;
				comp_name			= in_comp_name;
				layout_auth			= in_layout_auth;
				layout_name			= in_layout_name;
				anchor				= in_anchor;
				is_parent_scaled	= in_is_parent_scaled;
				delegate1			= in_delegate1;
				delegate2			= in_delegate2;
				is_reverse_start	= in_is_reverse_start;
			}
		}

		//==============================================================
		//		Private Members.
		//==============================================================
		private DraveBex.AEPlayer					m_base_window;
		/// <summary>
		/// Slots are null until OnInitKyoku fills them and become null again after OnEndKyoku.
		/// </summary>
		private IAEWidget[]						m_buttons = new IAEWidget[(int)ButtonID.MAX];
		/// <summary>
		/// The quit and restart prompts share this field, so at most one of them is open at a time.
		/// It is non-null while a prompt is showing.
		/// </summary>
		private MessageDialog					m_quit_dialog;
		private bool							m_is_active;
		private bool							m_is_in_kyoku;
		
		/// <summary>
		/// The icon id last requested. reqStateIcon compares against it to decide whether the
		/// running icon can be kept.
		/// </summary>
		private StateIconID						m_current_icon_id;
		private DraveBex.AEPlayer					m_state_icon;

		private float							m_replay_speed = 1.0f;
		/// <summary>
		/// Seconds left in which a new forward press counts as a double press. A forward release
		/// sets it to 0.5, and update counts it down.
		/// </summary>
		public  float							m_forward_dclick_timer;

		private AEAuthFileSet					m_auth_asset;

		//==============================================================
		//		Public Methods.
		//==============================================================
		
		public ReplayConsole(AEAuthFileSet in_auth_asset)
		{
			m_auth_asset	= in_auth_asset;

			OnInitKyoku();

		}
		
		public float ReplaySpeed
		{
			get { return m_replay_speed; }
		}

		public bool IsInKyoku
		{
			get { return m_is_in_kyoku; }
		}

		public void OnInitKyoku()
		{
			if(m_auth_asset == null)	return;

			// The three layout players are spawned only as reference layers for snapping the
			// buttons, and they are destroyed at the end of this method.
			var	ams					= GameConsole.GetAEManager(AEScreens.GameConsole);
			var	prnt_top_right		= GameConsole.spawnConsoleParts2D("LAYOUT_TR");
			var	prnt_top_left		= GameConsole.spawnConsoleParts2D("LAYOUT_TL");
			var	prnt_bottom_right	= GameConsole.spawnConsoleParts2D("LAYOUT_BR");

			//	Base.
			{
				// The base window is created on the User screen but connected to the game
				// console's middle-centre safe-area pivot, then given a fixed offset from that
				// pivot.
				m_base_window		= AEItemCreator.CreateAEPlayar("REPLAY_BASE", m_auth_asset, AEScreens.User);
				m_base_window.wrapMode		= AEU.WrapMode.Loop;
				m_base_window.anchorPoint = Vector3.zero;
				AEFunctions.SetAnchorPoint(m_base_window.gameObject, LayoutPivot.BottomRight);
				GameConsole.ConnectToLayoutPivot(m_base_window.gameObject, AEScreens.GameConsole, LayoutBase.MIDDLE_CENTER, LayoutMode.SAFE_AREA);
				m_base_window.priority = 0;
				m_base_window.gameObject.transform.localPosition = new Vector3(466f, -160f);

				MJM.ScreenUtil.adjustForSafeArea_posX(m_base_window.gameObject);
			}
			
			{
				var buttons = new ButtonParam[(int)ButtonID.MAX];

				//	タグ																	対象ボタン	 オーソリレイアウト	名前					大サイズ			親のレイアウト	親のアンカー	画面の伸縮ON	デリゲート。コール時に呼ばれる関数。
				buttons[(int)ButtonID.OPEN_TEHAI]	= new ButtonParam(ButtonID.OPEN_TEHAI,	ButtonType.TOGGLE,	"REPLAY_TEHAI",		prnt_top_right,		"SETTING_AUTO__POS",	LayoutPivot.MiddleRight,	false,
																								new EventHandler(tehai_open_delegate),	new EventHandler(tehai_close_delegate), true);
				buttons[(int)ButtonID.MODE_EXIT]	= new ButtonParam(ButtonID.MODE_EXIT,		ButtonType.PUSH,	"REPLAY_EXIT",		prnt_top_left,		"REPLAY_EXIT__POS",	LayoutPivot.MiddleLeft,		false,		new EventHandler(quit_delegate));
				buttons[(int)ButtonID.RESTART]		= new ButtonParam(ButtonID.RESTART,		ButtonType.PUSH,	"REPLAY_TOP",		prnt_top_left,		"SETTING_MACHIHAI__POS",	LayoutPivot.MiddleLeft,		false,		new EventHandler(restart_delegate));

				buttons[(int)ButtonID.PAUSE]		= new ButtonParam(ButtonID.PAUSE,			ButtonType.PUSH,	"REPLAY_PAUSE",		m_base_window,		"CHI__POS",				LayoutPivot.MiddleCenter,	true,		new EventHandler(pause_delegate));
				buttons[(int)ButtonID.PLAY]			= new ButtonParam(ButtonID.PLAY,			ButtonType.PUSH,	"REPLAY_PLAY",		m_base_window,		"PON__POS",				LayoutPivot.MiddleCenter,	true,		new EventHandler(play_delegate));
				buttons[(int)ButtonID.FORWARD]		= new ButtonParam(ButtonID.FORWARD,		ButtonType.HOLD,	"REPLAY_FWD",			m_base_window,		"KAN__POS",				LayoutPivot.MiddleCenter,	true,		new EventHandler(fwd_delegate),			new EventHandler(fwd_end_delegate), false);
				buttons[(int)ButtonID.CONPANE]		= new ButtonParam(ButtonID.CONPANE,		ButtonType.TOGGLE,	"REPLAY_CONPANE",	prnt_bottom_right,	"SETTING_CONPANE__POS",	LayoutPivot.MiddleRight,	false,		new EventHandler(panel_on_delegate),	new EventHandler(panel_off_delegate));

				// The same index value is passed to every button.
				int index = 1;

				// Runs in ButtonID order, not the order in which the rows were assigned above, and
				// skips empty slots.
				foreach (var bp in buttons)
				{
					if(bp == null) continue;
					switch( bp.type ) {
						case ButtonType.PUSH:
						{
							var btn		= new LoopPushMarkerButton(m_auth_asset, bp.comp_name, index, ams);
							AEFunctions.SetAnchorPoint(btn.gameObject, bp.anchor);
							AEFunctions.ConnectToLayoutPivot(btn.gameObject, AEScreens.GameConsole, LayoutBase.MIDDLE_CENTER, LayoutMode.SAFE_AREA);
							AEFunctions.SnapToAELayer(bp.layout_auth, bp.layout_name, btn.gameObject.transform);

							// Buttons snapped to the base window skip this shift, because the base
							// window itself was already shifted when it was created.
							if(bp.is_parent_scaled == false)
								MJM.ScreenUtil.adjustForSafeArea_posX(btn.gameObject);

							if (bp.delegate1 != null) btn.OnPush.AddEventListener(bp.delegate1);
							m_buttons[(int)bp.id] = btn;
						}
						break;
						case ButtonType.TOGGLE:
						{
							var flag	= ToggleButton.State.On;
							if(bp.is_reverse_start)	flag	= ToggleButton.State.Off;
							var btn		= new ToggleButton(m_auth_asset, bp.comp_name, index, ams, flag);
							AEFunctions.SetAnchorPoint(btn.gameObject, bp.anchor);
							AEFunctions.ConnectToLayoutPivot(btn.gameObject, AEScreens.GameConsole, LayoutBase.MIDDLE_CENTER, LayoutMode.SAFE_AREA);
							AEFunctions.SnapToAELayer(bp.layout_auth, bp.layout_name, btn.gameObject.transform);

							if(bp.is_parent_scaled == false)
								MJM.ScreenUtil.adjustForSafeArea_posX(btn.gameObject);

							if (bp.delegate1 != null) btn.OnChangeOn.AddEventListener(bp.delegate1);
							if (bp.delegate2 != null) btn.OnChangeOff.AddEventListener(bp.delegate2);
							m_buttons[(int)bp.id] = btn;
						}
						break;
						case ButtonType.HOLD:
						{
							var btn		= new HoldButton(m_auth_asset, bp.comp_name, index, ams);
							AEFunctions.SetAnchorPoint(btn.gameObject, bp.anchor);
							AEFunctions.ConnectToLayoutPivot(btn.gameObject, AEScreens.GameConsole, LayoutBase.MIDDLE_CENTER, LayoutMode.SAFE_AREA);
							AEFunctions.SnapToAELayer(bp.layout_auth, bp.layout_name, btn.gameObject.transform);
							
							if(bp.is_parent_scaled == false)
								MJM.ScreenUtil.adjustForSafeArea_posX(btn.gameObject);

							if (bp.delegate1 != null) btn.OnPush.AddEventListener(bp.delegate1);
							if (bp.delegate2 != null) btn.OnUp.AddEventListener(bp.delegate2);
							m_buttons[(int)bp.id] = btn;
						}
						break;
						default:
						break;
					}
				}

				{
					// Moves the console-panel toggle to the PLAY button's world Y and keeps its
					// own X. PLAY's slot is read without a check, so it must have been created by
					// the loop.
					if(m_buttons[(int)ButtonID.CONPANE] != null) {
						var vec2	= m_buttons	[(int)ButtonID.CONPANE].gameObject.transform.position;
						vec2.y		= m_buttons	[(int)ButtonID.PLAY].transform.position.y;
						m_buttons	[(int)ButtonID.CONPANE].gameObject.transform.position = vec2;
						
					}
				}
			}
			
			// _SCREEN オブジェクト破棄.
			prnt_top_right.Dispose();	GameObject.Destroy(prnt_top_right.gameObject);
			prnt_top_left.Dispose();	GameObject.Destroy(prnt_top_left.gameObject);
			prnt_bottom_right.Dispose(); GameObject.Destroy(prnt_bottom_right.gameObject);

			// Everything starts hidden, at normal speed, with no state icon and no double-press
			// window open. OnStartHaipai makes it visible.
			deactivate();

			m_replay_speed			= 1.0f;

			reqStateIcon(StateIconID.NONE, 1.0f);

			m_forward_dclick_timer	= 0f;
		}
		
		/// <summary>
		/// Shows the controls, starts the PLAY icon and marks the round as in progress for
		/// IsInKyoku.
		/// </summary>
		public void OnStartHaipai()
		{
			activate();
			m_is_in_kyoku			= true;
		}

		/// <summary>
		/// Releases everything OnInitKyoku created and resets the speed, the icon and the round
		/// flag. The config is saved only when Commentary.Config reports that it is all ready.
		/// </summary>
		public void OnEndKyoku()
		{
			// Dialog 破棄.
			if (m_quit_dialog != null)
			{
				m_quit_dialog.Dispose();
				m_quit_dialog	= null;
			}
			for(int i=0; i<m_buttons.Length; ++i) {
				if(m_buttons[i] == null)		continue;
				m_buttons[i].Dispose();
				m_buttons[i]	= null;
			}
			if(m_base_window != null) {
				m_base_window.Dispose();
				m_base_window	= null;
			}
			reqStateIcon(StateIconID.NONE, 1.0f);
			m_replay_speed		= 1.0f;
			m_is_in_kyoku		= false;
			if (Commentary.Config.isAllReady())
			{
				Config.ConfigWatcher.Save(Config.ConfigWatcher.Config);
			}
		}

		/// <summary>
		/// Same teardown as OnEndKyoku. Released references are nulled, so a second call does not
		/// dispose anything twice.
		/// </summary>
		public void OnDispose() {
			OnEndKyoku();
		}
		
		/// <summary>
		/// Shows every created button, including any that the console-panel toggle had hidden, and
		/// turns the base window's video on.
		/// </summary>
		private void activate()
		{
			m_is_active		= true;
			foreach(var v in m_buttons) {
				if (v == null)			continue;
				v.Visible = true;
			}
			if (m_base_window != null)
				m_base_window.videoActive = true;
			reqStateIcon(StateIconID.PLAY, 1.0f);
		}

		private void deactivate()
		{
			m_is_active		= false;
			foreach(var v in m_buttons) {
				if(v == null)			continue;
				v.Visible = false;
			}
			if (m_base_window != null)
				m_base_window.videoActive = false;
			m_replay_speed		= 1.0f;
		}

		public bool isActive()
		{
			return m_is_active;
		}

		/// <summary>
		/// Counts the double-press window down and clamps it at zero. For example, 0.5 seconds at
		/// 60 frames per second lasts about 30 frames.
		/// </summary>
		public void update()
		{
			if(m_forward_dclick_timer > 0f) {
				m_forward_dclick_timer		-= Time.deltaTime;
				if(m_forward_dclick_timer < 0f) {
					m_forward_dclick_timer	= 0f;
				}
			}
		}

		///////////////////////////////////////////////////////////////////
		#region Widget Delegates.
		private void tehai_open_delegate(object obj)
		{
			DispManager.reqTehaiOpen(true);
			SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D );
		}
		
		private void tehai_close_delegate(object obj)
		{
			DispManager.reqTehaiOpen(false);
			SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D );
		}

		/// <summary>
		/// A press while the dialog already exists only plays the sound. Either answer closes and
		/// releases the dialog, and only OK sets IsQuitGameRequested for GameConsole to act on.
		/// </summary>
		private void quit_delegate(object obj)
		{
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);

			// 二重起動禁止のためのDialog.
			//	※Modal Windowなんて機能は勿論ない。だからこっちで、それっぽく見せるのよ。
			if (m_quit_dialog == null)
			{
				m_quit_dialog = new MessageDialog("終了しますか？", new MessageDialog.ButtonType[]{MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel});
				m_quit_dialog.OnPush.AddOnceEventListener(
					(btn)=>{
						if(btn == MessageDialog.ButtonType.OK) {
							GameConsole.IsQuitGameRequested = true;
							m_quit_dialog.Dispose();
							m_quit_dialog				= null;
						} else {
							m_quit_dialog.Dispose();
							m_quit_dialog				= null;
						}
					}
				);
			}
		}

		
		/// <summary>
		/// Same prompt pattern as quit. OK sets both the restart request and the restarting flag,
		/// and Cancel only closes the prompt.
		/// </summary>
		private void restart_delegate(object obj)
		{
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);

			// 二重起動禁止のためのDialog.
			//	※Modal Windowなんて機能は勿論ない。だからこっちで、それっぽく見せるのよ。
			if (m_quit_dialog == null)
			{
				m_quit_dialog = new MessageDialog("リスタートしますか？", new MessageDialog.ButtonType[]{MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel});
				m_quit_dialog.OnPush.AddOnceEventListener(
					(btn)=>{
						if(btn == MessageDialog.ButtonType.OK) {
							GameConsole.IsRestartReplayRequested = true;
							GameConsole.IsReplayRestarting = true;
							m_quit_dialog.Dispose();
							m_quit_dialog				= null;
						} else {
							m_quit_dialog.Dispose();
							m_quit_dialog				= null;
						}
					}
				);
			}
		}


		/// <summary>
		/// Pausing and playing only set the GameConsole flag and swap the state icon. ReplaySpeed
		/// is left as it is.
		/// </summary>
		private void pause_delegate(object obj)
		{
			GameConsole.IsReplayPaused		= true;
			reqStateIcon(StateIconID.PAUSE, 1.0f);
		}
		
		private void play_delegate(object obj)
		{
			GameConsole.IsReplayPaused		= false;
			reqStateIcon(StateIconID.PLAY, 1.0f);
		}

		/// <summary>
		/// A press inside the double-press window gives speed 5, otherwise speed 3. For example,
		/// press, release, then press again within 0.5 seconds gives 5. Every press unpauses,
		/// closes the window and calls clearReplayInterval.
		/// </summary>
		private void fwd_delegate(object obj)
		{
			GameConsole.IsReplayPaused		= false;
			float		speed;
			if(m_forward_dclick_timer > 0f) {
				m_replay_speed				= 5.0f;
				speed						= 4.0f;
			} else {
				m_replay_speed				= 3.0f;
				speed						= 2.0f;
			}
			reqStateIcon(StateIconID.FWD, speed);
			m_forward_dclick_timer			= 0f;
			GameConsole.clearReplayInterval();
		}

		/// <summary>
		/// Releasing returns to speed 1 with the PLAY icon, even if playback was paused before the
		/// hold. It also opens the 0.5-second window for a double press.
		/// </summary>
		private void fwd_end_delegate(object obj)
		{
			m_replay_speed					= 1.0f;
			reqStateIcon(StateIconID.PLAY, 1.0f);
			m_forward_dclick_timer			= 0.5f;
		}

		
		/// <summary>
		/// Shows the base window and its three playback buttons. m_base_window is used without a
		/// check, so this must only fire while the window exists.
		/// </summary>
		private void panel_on_delegate(object obj)
		{
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D);
			m_base_window.videoActive = true;
			if(m_buttons[(int)ButtonID.PAUSE] != null)
				m_buttons[(int)ButtonID.PAUSE].Visible	= true;
			if(m_buttons[(int)ButtonID.PLAY] != null)
				m_buttons[(int)ButtonID.PLAY].Visible	= true;
			if(m_buttons[(int)ButtonID.FORWARD] != null)
				m_buttons[(int)ButtonID.FORWARD].Visible = true;
		}

		private void panel_off_delegate(object obj)
		{
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D);
			m_base_window.videoActive = false;
			if(m_buttons[(int)ButtonID.PAUSE] != null)
				m_buttons[(int)ButtonID.PAUSE].Visible	= false;
			if(m_buttons[(int)ButtonID.PLAY] != null)
				m_buttons[(int)ButtonID.PLAY].Visible	= false;
			if(m_buttons[(int)ButtonID.FORWARD] != null)
				m_buttons[(int)ButtonID.FORWARD].Visible = false;
		}

		#endregion Widget Delegates.
		///////////////////////////////////////////////////////////////////
		
		public bool isDialogActive() 
		{
			// True while either the quit prompt or the restart prompt is open.
			if (m_quit_dialog != null)
				return true;

			return false;
		}

		/// <summary>
		/// The icon is rebuilt only when the requested id is NONE or differs from the current one,
		/// and asking for the same id keeps the running icon. For example, PLAY then PLAY keeps one
		/// icon. PLAY then PAUSE disposes it and creates REPLAY_STATE_PAUSE.
		/// </summary>
		private void reqStateIcon(StateIconID in_icon_id, float in_speed = 1.0f) {
			if(in_icon_id == StateIconID.NONE || in_icon_id != m_current_icon_id) {
				if(m_state_icon != null) {
					m_state_icon.Dispose();
					m_state_icon	= null;
				}
			}
			
			m_current_icon_id		= in_icon_id;		// このオブジェクトが終わった時点で ID は変更するものとする。Play したままにしておけば MG 側が勝手に変更するので。
			if(m_state_icon != null)		return;

			string	comp_name;
			switch(in_icon_id) {
				case StateIconID.PLAY:
				comp_name	= "REPLAY_STATE_PLAY";
				break;
				case StateIconID.PAUSE:
				comp_name	= "REPLAY_STATE_PAUSE";
				break;
				case StateIconID.FWD:
				comp_name	= "REPLAY_STATE_FWD";
				break;
				default:
				return;
			}

			// Creation can fail while the id is already recorded. A later request for the same id
			// then still finds m_state_icon null and tries again.
			m_state_icon		= AEItemCreator.CreateAEPlayar(comp_name, m_auth_asset, AEScreens.GameConsole);
			if(m_state_icon == null)		return;
			adjustTitleParts(m_state_icon);
		}
		
		//	認証UI アイコンだけにしよう。
		private void adjustTitleParts(AEPlayer in_auth) {
			// Pins the icon to the top-left safe-area pivot, loops its animation and places it 50
			// units below that corner.
			AEFunctions.SetAnchorPoint(in_auth.gameObject, LayoutPivot.TopLeft);
			GameConsole.ConnectToLayoutPivot(in_auth.gameObject, AEScreens.GameConsole, DraveBex.LayoutBase.TOP_LEFT, LayoutMode.SAFE_AREA);
			in_auth.priority		= 0;
			in_auth.wrapMode		= AEU.WrapMode.Loop;
			in_auth.Play();

			in_auth.gameObject.transform.localPosition = new Vector3(0f, -50f, 0f);
		}
	}
}
