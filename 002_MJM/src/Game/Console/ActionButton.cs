/*
 * Drives one console button by swapping animation compositions on a single AEPlayer and
 * registering a touch area whose events feed back into it. A touch, keyboard or remote push enters
 * OnPushImpl, which moves to a pushed state and calls the feedback and effect delegates. update,
 * called each frame, waits for the pushed animation's end time; then, by Type, it moves to the
 * next state, completes a deferred deactivation and resizes the touch area. A new button is
 * inactive, so activate must be called before it reacts to input.
 */
using UnityEngine;
using DraveBex;
using TouchWrapper;
using WrapMode = DraveBex.WrapMode;

namespace Game.Console
{
	public class ActionButton
	{
		public enum State {
			ON_LOOP,
			ON_PUSHED,
			OFF_LOOP,
			OFF_PUSHED,
			DISABLE,
			MAX
		}

		/// <summary>
		/// In update, PUSH stops in DISABLE after its push animation, PUSH_IDLE moves on to
		/// OFF_LOOP, TOGGLE alternates between ON_LOOP and OFF_LOOP and takes a push in either, and
		/// HOLD loops its pushed animation until a release.
		/// </summary>
		public enum Type {
			PUSH,
			TOGGLE,		// OFF_ON
			PUSH_IDLE,
			HOLD		// ON状態のまま
		}

		private ActionButton.Type m_type = ActionButton.Type.PUSH;

		private State	m_state = State.ON_LOOP;
		/// <summary>
		/// Null whenever no touch input is registered; addTouchArea and removeTouchArea use this as
		/// their guard, so neither acts twice.
		/// </summary>
		private TouchArea	m_touch_area;
		private RectOffset	m_touch_rect_ofs;
		private AEPlayer		m_aep = null;

		private class CompParam
		{
			public string	m_comp_name;
			public WrapMode	m_wrap_mode;

			public CompParam( string	in_comp_name,
							 WrapMode	in_wrap_mode )
			{
				m_comp_name = in_comp_name;
				m_wrap_mode = in_wrap_mode;
			}
		}

		/// <summary>
		/// Composition name and wrap mode per State, indexed by its int value; a null entry makes
		/// changeComposition ignore that state.
		/// </summary>
		private CompParam[] m_comp_param; 

		private ConsoleSpawnerBase m_spawner;
		private GameConsole.ButtonFeedbackDelegate m_feedback_func = null;
		private GameConsole.ButtonFeedbackDelegate m_effect_func = null;

		private bool m_is_active = false;
		private bool m_deactivate_requested = false;
		/// <summary>
		/// Set by toggleTouchArea(false); both push handlers return early while it is set, even if
		/// changeComposition has registered a touch area again.
		/// </summary>
		private bool m_ignore_touch_flag = false;

		//推下アニメーションスキップフラグ
		private bool m_enable_push_animation_skip;

		public ActionButton( ActionButton.Type			in_type,
							ConsoleSpawnerBase			in_spawner,
							string						in_comp_name_on_loop,
							string						in_comp_name_on_pushed,
							string						in_comp_name_off_loop,
							string						in_comp_name_off_pushed,
							string						in_comp_name_disable,
							bool						in_enable_push_animation_skip = false,
							RectOffset					in_touch_rect_ofs = null )
		{
			m_type = in_type;
			m_spawner = in_spawner;

			m_comp_param = new CompParam[(int)State.MAX];

			// An empty name leaves that state's entry null. Pushed states play Once so their end
			// time can be reached; the others loop.
			if ( in_comp_name_on_loop != string.Empty )
			{
				m_comp_param[(int)State.ON_LOOP] = new CompParam( in_comp_name_on_loop, WrapMode.Loop );
			}
			if ( in_comp_name_on_pushed != string.Empty )
			{
				m_comp_param[(int)State.ON_PUSHED] = new CompParam( in_comp_name_on_pushed, WrapMode.Once );
			}
			if ( in_comp_name_off_loop != string.Empty )
			{
				m_comp_param[(int)State.OFF_LOOP] = new CompParam( in_comp_name_off_loop, WrapMode.Loop );
			}
			if ( in_comp_name_off_pushed != string.Empty )
			{
				m_comp_param[(int)State.OFF_PUSHED] = new CompParam( in_comp_name_off_pushed, WrapMode.Once );
			}
			if ( in_comp_name_disable != string.Empty )
			{
				m_comp_param[(int)State.DISABLE] = new CompParam( in_comp_name_disable, WrapMode.Loop );
			}

			// The ON_LOOP name must be non-empty, since its entry is read here without a null
			// check.
			CompParam	param = m_comp_param[(int)State.ON_LOOP];
			m_aep = m_spawner.spawn_parts( param.m_comp_name );

			if ( in_touch_rect_ofs != null )
			{
				m_touch_rect_ofs = in_touch_rect_ofs;
			}
			else
			{
				m_touch_rect_ofs = new RectOffset( 10, 10, 10, 10 );
			}
			
			m_ignore_touch_flag = false;

			m_enable_push_animation_skip = in_enable_push_animation_skip;

			// Marking the button active first lets deactivate run fully, leaving the new button
			// stopped and inactive.
			m_is_active = true;
			deactivate();
		}

		public void Dispose()
		{
			deactivate();

			if ( m_aep != null )
			{
				m_aep.Dispose();
			}
		}



		public static State getState( ActionButton in_button )
		{
			if ( in_button == null )
			{
				return State.MAX;
			}
			return in_button.getState();
		}

		public static bool isActive( ActionButton in_button )
		{
			if ( in_button == null )
			{
				return false;
			}
			return in_button.isActive();
		}

		/// <summary>
		/// Mirrors the two cases OnPushImpl acts on: any active button in ON_LOOP, or an active
		/// TOGGLE button in OFF_LOOP.
		/// </summary>
		public static bool isPushEnable( ActionButton in_button )
		{
			if ( in_button == null )
			{
				return false;
			}
			if ( !in_button.isActive() )
			{
				return false;
			}
			if ( in_button.getState() == State.ON_LOOP )
			{
				return true;
			}
			if ( in_button.m_type == Type.TOGGLE && in_button.getState() == State.OFF_LOOP )
			{
				return true;
			}
			return false;
		}



		public void activate()
		{
			if ( m_is_active )
			{
				return;
			}
			// changeComposition sees m_is_active still false and removes the touch area, so it is
			// added back explicitly before the flag is set.
			changeComposition( State.ON_LOOP );
			addTouchArea();
			m_is_active = true;
			m_deactivate_requested = false;
		}

		public void deactivate()
		{
			if ( !m_is_active )
			{
				return;
			}
			m_aep.Stop();
			removeTouchArea();
			m_feedback_func = null;
			m_effect_func = null;
			m_is_active = false;
			m_deactivate_requested = false;
		}

	
		
		public bool	isActive()
		{
			return m_is_active;
		}

		public void reqDeactivate()
		{
			if ( !m_is_active )
			{
				return;
			}
			
			if ( m_deactivate_requested )
			{
				return;
			}
			// Touch input is cut at once so no new push arrives; during a pushed animation the
			// deactivate waits for update to see the end time, otherwise it happens now.
			removeTouchArea();
			
			if ( m_state == State.ON_PUSHED || m_state == State.OFF_PUSHED )
			{
				m_deactivate_requested = true;
				return;
			}
			deactivate();
		}
		
		
		
		public State getState()
		{
			return m_state;
		}

		/// <summary>
		/// このボタンのゲームオブジェクトを取得する
		/// </summary>
		/// <returns>ゲームオブジェクト</returns>
		public GameObject getGameObject()
		{
			if(m_aep == null)
			{
				return null;
			}

			return m_aep.gameObject;
		}

		/// <summary>
		/// このボタンのAEPlayerを取得する
		/// </summary>
		/// <returns>AEPlayer</returns>
		public AEPlayer getAEPlayer()
		{
			return m_aep;
		}

		public void setFeedbackFunc( GameConsole.ButtonFeedbackDelegate feedback_func )
		{
			// Only the first delegate is kept; later calls are ignored until deactivate resets it
			// to null.
			if ( m_feedback_func != null )
			{
				return;
			}
			m_feedback_func = feedback_func;
		}

		public void setEffectFunc( GameConsole.ButtonFeedbackDelegate effect_func )
		{
			if ( m_effect_func != null )
			{
				return;
			}
			m_effect_func = effect_func;
		}

		public void restart()
		{
			changeComposition( State.ON_LOOP );
		}



		public void changeComposition( State in_state )
		{
			// Reloads the composition from the spawner's file asset on each change and restarts it
			// from time zero at speed 1. With no entry for the state, nothing changes, m_state
			// included.
			CompParam	param = m_comp_param[(int)in_state];
			if ( param == null )
			{
				return;
			}

			m_aep.Stop();
			m_aep.composition = FileManager.LoadComposition( m_spawner.getFileAsset(), param.m_comp_name );
			m_aep.wrapMode = param.m_wrap_mode;
			m_aep.speed = 1.0f;
			m_aep.Seek( 0 );
			m_aep.Play();
			
			m_state = in_state;
			
			//推下ステート遷移の際は実際にアニメーション再生させる必要が無いので最終フレームに移動させる
			if ( m_state == State.ON_PUSHED || m_state == State.OFF_PUSHED ) {
				if( m_enable_push_animation_skip )
				{
					m_aep.Seek( m_aep.endTime );
				}
			}
			
			// Registered while active and not DISABLE, removed otherwise; for pushed states
			// OnPushImpl then removes it again unless the type is HOLD.
			if ( !m_is_active || ( m_state == State.DISABLE ) )
			{
				removeTouchArea();
			}
			else
			{
				addTouchArea();
			}
		}

		/// <summary>
		/// タッチエリアを有効/無効にする
		/// </summary>
		/// <param name="in_flag">設定フラグ</param>
		public void toggleTouchArea( bool in_flag )
		{
			if ( in_flag )
			{
				addTouchArea();
				m_ignore_touch_flag = false;
			}
			else
			{
				m_ignore_touch_flag = true;
				removeTouchArea();
			}
		}

		/// <summary>
		/// 有効条件(有効/無効)を切り換える
		/// </summary>
		/// <param name="in_flag">切り替えフラグ</param>
		public bool changeEnableCondition( bool in_flag )
		{
			bool	ret_flag = false;
			
			// An inactive button is activated for the duration, which already puts it in ON_LOOP,
			// and deactivated again before returning.
			bool	active_flag = m_is_active;
			if ( !active_flag )
			{
				activate();
			}
			
			State	state = m_state;
			if ( !in_flag )
			{
				if ( state != State.DISABLE )
				{
					changeComposition( State.DISABLE );
					ret_flag = true;
				}
			}
			else
			{
				// A true request leaves OFF_LOOP alone. Example: an active button in DISABLE asked
				// for true switches to ON_LOOP and returns true; an inactive one asked for true is
				// already in ON_LOOP after activate and returns false.
				if ( ( state != State.OFF_LOOP ) && ( state != State.ON_LOOP ) )
				{
					changeComposition( State.ON_LOOP );
					ret_flag = true;
				}
			}

			if ( !active_flag )
			{
				deactivate();
			}
			
			return ret_flag;
		}



		private void addTouchArea()
		{
			if ( m_aep == null )
			{
				return;
			}
			if ( m_touch_area != null )
			{
				return;
			}

			// The collider starts with an empty rect; setupTouchArea gives it the button's
			// on-screen rect and margin before it is registered in the GameConsole group.
			MJM.Collider2D.ICollider2D	collider = new MJM.Collider2D.RectCollider( new Rect() );
			m_touch_area = new TouchArea( m_aep.name, collider, 0 );
			setupTouchArea( m_touch_rect_ofs );

			TouchManager.AddTouchArea( m_touch_area, TouchAreaGroupName.GameConsole );
			m_touch_area.FingerTouchBeginEventHandler += OnPush;
			// Lifting the finger and sliding off both count as a release, which only HOLD buttons
			// act on.
			m_touch_area.FingerTouchEndEventHandler += OnPushEnd;
			m_touch_area.FingerTouchExitedEventHandler += OnPushEnd;
		}

		private void removeTouchArea()
		{
			if ( m_touch_area == null )
			{
				return;
			}
			m_touch_area.FingerTouchBeginEventHandler -= OnPush;
			m_touch_area.FingerTouchEndEventHandler -= OnPushEnd;
			m_touch_area.FingerTouchExitedEventHandler -= OnPushEnd;
			TouchManager.RemoveTouchArea( m_touch_area );
			m_touch_area = null;
		}



		private void OnPushImpl( object sender, bool is_touched )
		{
			if ( m_ignore_touch_flag )
			{
				return;
			}

			if ( m_state == State.ON_LOOP )
			{
				changeComposition( State.ON_PUSHED );
				if ( m_type == Type.HOLD )
				{
					// HOLD keeps its touch area so the release reaches OnPushEnd, and loops the
					// pushed animation until then.
					m_aep.wrapMode = WrapMode.Loop;
				}
				else
				{
					removeTouchArea();
				}
				if ( m_feedback_func != null )
				{
					// First argument: true for the ON side, false for the OFF side. Second: false
					// when no touch object is given, as with remotePush.
					m_feedback_func( true, is_touched );
				}
				if ( m_effect_func != null )
				{
					m_effect_func( true, is_touched );
				}
			}
			if ( m_type == Type.TOGGLE && m_state == State.OFF_LOOP )
			{
				changeComposition( State.OFF_PUSHED );
				removeTouchArea();

				if ( m_feedback_func != null )
				{
					m_feedback_func( false, is_touched );
				}
				if ( m_effect_func != null )
				{
					m_effect_func( false, is_touched );
				}
			}
		}

		private void OnPush( object sender, ITouch touch )
		{
			OnPushImpl( sender, touch != null );
		}

		public void OnPushKeyboard()
		{
			OnPushImpl( null, true );
		}

		private void OnPushEnd( object sender, ITouch touch )
		{
			if ( m_ignore_touch_flag )
			{
				return;
			}

			// A HOLD release returns to ON_LOOP and calls only the feedback delegate, with false.
			if ( m_type == Type.HOLD && m_state == State.ON_PUSHED )
			{
				changeComposition( State.ON_LOOP );
				if ( m_feedback_func != null )
				{
					m_feedback_func( false, touch != null );
				}
			}
		}
		
		/// <summary>
		/// ボタンの推下を外部から要求する
		/// </summary>
		public void remotePush()
		{
			OnPush( null , null );
		}
		
		//! 更新
		public bool update()
		{
			// Returns true only for a PUSH button in ON_PUSHED, including the frame its animation
			// ends, so a caller polling it sees the push.
			bool	ret_flag = false;
			if ( !m_is_active )
			{
				return ret_flag;
			}

			if ( m_type == Type.PUSH )
			{
				if ( m_state == State.ON_PUSHED )
				{
					ret_flag = true;//プッシュステートチェンジ直後のフレームでtrueを返したい
					
					if ( m_aep.currentTime >= m_aep.endTime )
					{
						// Set directly rather than through changeComposition, so the last pushed
						// frame stays on screen, stopped, and no touch area is registered again.
						m_state = State.DISABLE;
						m_aep.Stop();

						if ( m_deactivate_requested )
						{
							deactivate();
						}
					}
				}
			}
			else if ( m_type == Type.PUSH_IDLE )
			{
				if ( m_state == State.ON_PUSHED )
				{
					if ( m_aep.currentTime >= m_aep.endTime )
					{
						changeComposition( State.OFF_LOOP );
						// Deactivating after changeComposition also removes the touch area that
						// call may have registered.
						if ( m_deactivate_requested )
						{
							deactivate();
						}
					}
				}
			}
			else if ( m_type == Type.HOLD )
			{
				if ( m_state == State.ON_PUSHED )
				{
					// The held animation loops and its release cannot arrive once the touch area
					// is gone, so a requested deactivate is not made to wait for the end time.
					if ( m_deactivate_requested || m_aep.currentTime >= m_aep.endTime )
					{
						// Without a request an ended animation changes nothing; the button waits
						// in ON_PUSHED for OnPushEnd.
						if ( m_deactivate_requested )
						{
							deactivate();
						}
					}
				}
			}
			else if ( m_type == Type.TOGGLE )
			{
				if ( m_state == State.ON_PUSHED )
				{
					if ( m_aep.currentTime >= m_aep.endTime )
					{
						changeComposition( State.OFF_LOOP );
						if ( m_deactivate_requested )
						{
							deactivate();
						}
						else
						{
							addTouchArea();
						}
					}
				}
				else if ( m_state == State.OFF_PUSHED )
				{
					if ( m_aep.currentTime >= m_aep.endTime )
					{
						changeComposition( State.ON_LOOP );
						if ( m_deactivate_requested )
						{
							deactivate();
						}
						else
						{
							addTouchArea();
						}
					}
				}
			}

			// Runs every active frame so the collider follows the button's current screen rect; it
			// does nothing without a touch area.
			setupTouchArea( m_touch_rect_ofs );

			return ret_flag;
		}

		void setupTouchArea( RectOffset in_rect_ofs )
		{
			if ( m_touch_area != null )
			{
				Camera	camera;
				GameObject	gobj = m_aep.gameObject;
				// Walks from the player's object toward the root: a Camera found ends the walk
				// after one more step up and is kept, and reaching the root ends it with the
				// root's own lookup.
				for ( ; ; )
				{
					camera = gobj.GetComponent<Camera>();
					if ( gobj.transform.parent == null )
					{
						break;
					}
					gobj = gobj.transform.parent.gameObject;
					if ( camera != null )
					{
						break;
					}
				}

				// The rect is replaced before expanding, so margins never add up across frames.
				m_touch_area.Collider.ColliderRect = Conversion.AEItemToRect( camera, m_aep );

				if ( in_rect_ofs != null )
				{
					// Margins are given for a 640-pixel-tall screen: a margin of 10 on a
					// 1080-pixel screen scales by 1.6875 to CeilToInt(16.875) = 17.
					float	screen_scale = Screen.height / 640.0f;
					RectOffset	expansion = new RectOffset(	Mathf.CeilToInt( in_rect_ofs.left * screen_scale ),
																Mathf.CeilToInt( in_rect_ofs.right * screen_scale ),
																Mathf.CeilToInt( in_rect_ofs.top * screen_scale ),
																Mathf.CeilToInt( in_rect_ofs.bottom * screen_scale ) );

					m_touch_area.Collider.Expand( expansion );
				}
			}
		}
	}
}
