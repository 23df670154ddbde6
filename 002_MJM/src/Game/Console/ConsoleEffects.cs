/*
 * Queues and runs timed 2D animation effects on the game console screen: tile flashes, tsumo and
 * ron win flashes, and four reusable spotlights. Callers queue ReqArg requests through the add and
 * req methods. update, called each frame, counts down each request's wait, spawns its player
 * through requestEffect, fires the optional start and end delegates at offsets measured against
 * playback time, and destroys finished players. The spotlights are created once in the constructor
 * as an intro player and a loop player per slot. update hands each slot from intro to loop, and
 * clear hides them again. m_reqargs and the two spotlight arrays are the state all methods share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObjDisp;
using MJM;
using MJM.Device;
using AEU = DraveBex;

namespace Game.Console
{
	/// <summary>
	/// Has no base class, so nothing here runs on its own: the owner must call update every frame,
	/// or queued requests never spawn, never fire their delegates and are never released.
	/// </summary>
	public class ConsoleEffects
	{

		//----------------------------------------------------
		public ConsoleEffects ()
		{
			// The spotlight players are spawned here, in advance, so that reqSpotLight only has to
			// activate them, seek and play.
			m_reqargs = new List< ReqArg >();
			m_koge_effect = new KogeEffect();
			initSpotLights();
		}
		/// <summary>
		/// Stops, disposes and destroys every spawned player, including those kept by m_dont_close,
		/// and drops requests still waiting. Spotlights for seat 0 and seats 1 to 3 are only
		/// stopped and hidden, so they can be used again.
		/// </summary>
		public void clear()
		{
			if( m_reqargs != null )
			{
				foreach( ReqArg reqarg in m_reqargs )
				{
					if( reqarg.m_auth != null )
					{
						reqarg.m_auth.Stop();
						reqarg.m_auth.Dispose();
						GameObject.Destroy( reqarg.m_auth.gameObject );
					}
				}
				m_reqargs.Clear();
			}
			clearTsumoAgariSpotLight();
			clearRonSpotLight();
			if( m_koge_effect != null )
			{
				m_koge_effect.clear();
			}
		}
		/// <summary>
		/// The request is only appended; nothing is spawned until update sees its m_wait reach
		/// zero. It returns false only if the list is null, and the list is set only in the
		/// constructor.
		/// </summary>
		public bool addEffect( ReqArg in_reqarg )
		{
			if( m_reqargs == null ) {
				return false;
			}
			m_reqargs.Add( in_reqarg );
			return true;
		}
		/// <summary>
		/// True once any request has a spawned player, finished players kept by m_dont_close
		/// included; requests still waiting do not count.
		/// </summary>
		public bool isPaiEffectPlaying()
		{
			if( m_reqargs == null ) {
				return false;
			}
			foreach( ReqArg reqarg in m_reqargs )
			{
				if( reqarg.m_auth != null )
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// True when every spawned player has IsPlayEnd set; waiting requests are ignored, and an
		/// empty list gives true.
		/// </summary>
		public bool isPaiEffectCancelEnable()
		{
			if( m_reqargs == null ) {
				return true;
			}
			foreach( ReqArg reqarg in m_reqargs )
			{
				if( reqarg.m_auth != null )
				{
					if( reqarg.IsPlayEnd == false )
					{
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// True if any request has not spawned yet. A request whose spawn fails is removed by
		/// update, so it stops counting after that frame.
		/// </summary>
		public bool isPaiEffectWaiting()
		{
			if( m_reqargs == null ) {
				return false;
			}
			foreach( ReqArg reqarg in m_reqargs )
			{
				if( reqarg.m_auth == null )
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Each request moves from waiting (m_auth null), to Playing, to any other play state,
		/// where its end delegate and teardown are handled.
		/// </summary>
		public void update()
		{
			callbackSpotLights();
			if( m_reqargs != null ) 
			{
				// The walk runs backwards so RemoveAt does not shift entries not yet visited:
				// removing index 2 from [A,B,C] leaves A and B at 0 and 1, which come next.
				for( int ii=m_reqargs.Count-1; ii>=0; ii-- )
				{
					ReqArg reqarg = m_reqargs[ ii ];
					if( reqarg.m_auth == null )
					{
						// Example: with m_wait 0.5 and deltaTime 0.016, the wait drops to zero or
						// below on the 32nd frame; a wait of 0 spawns on the first update.
						reqarg.m_wait -= Time.deltaTime;
						if( reqarg.m_wait > 0.0f )
						{
							continue;
						}
						// If spawning fails the request is dropped, and neither of its delegates
						// is ever called.
						reqarg.m_auth = requestEffect( reqarg );
						if( reqarg.m_auth == null ) 
						{
							m_reqargs.RemoveAt( ii );
							continue;
						}
						// Vibration is requested only while IsDoraFlashEnable is set, and
						// DisableDoraFlashVibration is called right after; the other effect types
						// never vibrate.
						if( reqarg.m_effect_type == ReqArg.EffectType.MY_DORA_FLASH )
						{
							if ( VibrateUtil.IsDoraFlashEnable ) 
							{
								VibrateUtil.RequestVibration( VibrateUtil.Level.LOW, 0.0f );
								VibrateUtil.DisableDoraFlashVibration();
							}
						}
						// This is checked on the spawn frame too, so a zero offset can fire the
						// delegate at once; it is cleared after the call so it runs only once.
						if( reqarg.m_start_delegate != null )
						{
							if( reqarg.m_auth.currentTime >= reqarg.m_start_timing_offset )
							{
								reqarg.m_start_delegate( this );
								reqarg.m_start_delegate = null;
							}
						}
					}
					else if( reqarg.m_auth.playState == AEU.PlayState.Playing )
					{
						// While the player is playing, the start delegate is retried each frame
						// until currentTime reaches its offset.
						if( reqarg.m_start_delegate != null )
						{
							if( reqarg.m_auth.currentTime >= reqarg.m_start_timing_offset )
							{
								reqarg.m_start_delegate( this );
								reqarg.m_start_delegate = null;
							}
						}
						if( reqarg.m_end_delegate != null )
						{
							// A negative end offset fires the delegate that many seconds before
							// endTime while still playing; with endTime 2.0 and offset -0.3 it
							// fires once currentTime is 1.7 or more.
							if( reqarg.m_end_timing_offset < 0.0f )
							{
								if( reqarg.m_auth.currentTime >= reqarg.m_auth.endTime + reqarg.m_end_timing_offset )
								{
									reqarg.m_end_delegate( this );
									reqarg.m_end_delegate = null;
								}
							}
						}
					}
					else
					{
						// Here the player is no longer Playing. A positive end offset works as a
						// delay counted down after playback stops: 0.2 at 60 frames per second
						// waits about 12 frames. A zero offset, or a negative one that did not
						// fire while playing, fires at once.
						if( reqarg.m_end_delegate != null )
						{
							if( reqarg.m_end_timing_offset > 0.0f )
							{
								reqarg.m_end_timing_offset -= Time.deltaTime;
								//end_delegateがnullだと処理が落ちることがあるので明示にする
							}else if(reqarg.m_end_delegate != null)
							{
								reqarg.m_end_delegate( this );
								reqarg.m_end_delegate = null;
							}
						}
						// The request counts as ended only after its end delegate has run. With
						// m_dont_close the player and the entry stay in the list, so
						// isPaiEffectPlaying keeps reporting true until clear.
						if( reqarg.m_end_delegate == null )
						{
							reqarg.IsPlayEnd = true;
							if( !reqarg.m_dont_close )
							{
								reqarg.m_auth.Stop();
								reqarg.m_auth.Dispose();
								GameObject.Destroy( reqarg.m_auth.gameObject );
								m_reqargs.RemoveAt( ii );
								continue;
							}
						}
					}
				}
			}
		}

		//----------------------------------------------------
		private DraveBex.AEPlayer requestEffect( ReqArg in_reqarg )
		{
			// Spawns and places one player for the request's snap type; every failure returns
			// null, which makes update drop the request.
			if( in_reqarg.m_effect == null )
			{
				return null;
			}
			DraveBex.AEPlayer auth = null;
			switch( in_reqarg.m_snap_type )
			{
				// The player is attached under the tile's sprite at the tile's offset for
				// m_base_anchor. Its priority is one above the sprite so it draws over the tile,
				// and the sprite's layer is copied; m_priority and m_position are ignored here.
				case ReqArg.SnapType.SNAP_TO_2D_PAI:
				{
					if( in_reqarg.m_target_pai == null )
					{
						return null;
					}
					AEU.SpriteBase base_sprite = in_reqarg.m_target_pai.getAESpriteBase();
					if( base_sprite == null )
					{
						return null;
					}
					auth = GameConsole.spawnEffectParts2D( in_reqarg.m_effect );
					if( auth == null )
					{
						return null;
					}
					GameConsole.ConnectToLayoutPivot( auth.gameObject, in_reqarg.m_target_screen, in_reqarg.m_target_pivot, DraveBex.LayoutMode.SAFE_AREA );
					ObjDispUtil.attachToParent_Origin( auth.gameObject, base_sprite.gameObject );
					auth.gameObject.transform.localPosition = in_reqarg.m_target_pai.getChildCenterOffset( in_reqarg.m_base_anchor );
					auth.priority = base_sprite.priority + 1;
					auth.gameObject.layer = base_sprite.gameObject.layer;
				}
				break;
				// m_position is used as is for the local position under the chosen pivot, with
				// m_priority as the draw priority.
				case ReqArg.SnapType.SNAP_TO_2D_POSITION:
				{
					auth = GameConsole.spawnEffectParts2D( in_reqarg.m_effect );
					if( auth == null )
					{
						return null;
					}
					GameConsole.ConnectToLayoutPivot( auth.gameObject, in_reqarg.m_target_screen, in_reqarg.m_target_pivot, DraveBex.LayoutMode.SAFE_AREA );
					auth.gameObject.transform.localPosition = (Vector3)in_reqarg.m_position;
					auth.priority = in_reqarg.m_priority;
				}
				break;
				case ReqArg.SnapType.SNAP_TO_GAME_OBJECT:
				{
					// m_position is only a fallback. While the target object exists, the position
					// is recomputed from its current world position at spawn time, so an object
					// that moved during m_wait is followed. Unity's null comparison also treats a
					// destroyed object as null here.
					Vector3 pos = (Vector3)in_reqarg.m_position;
					if( in_reqarg.m_target_gobj != null )
					{
						pos = ObjDispUtil.DefaultWorldPosToScreenPoint( in_reqarg.m_target_gobj.transform.position );
						pos = ScreenUtil.ScreenPointToPositionOnPivot( pos, in_reqarg.m_target_pivot );
					}
					auth = GameConsole.spawnEffectParts2D( in_reqarg.m_effect );
					if( auth == null )
					{
						return null;
					}
					GameConsole.ConnectToLayoutPivot( auth.gameObject, in_reqarg.m_target_screen, in_reqarg.m_target_pivot, DraveBex.LayoutMode.SAFE_AREA );
					auth.gameObject.transform.localPosition = pos;
					auth.priority = in_reqarg.m_priority;
					// Only this branch adds the spotlight, god-hand spot, light recalculation and
					// KogeEffect. reqRonFlash uses SNAP_TO_2D_POSITION, so only reqRonFlash3D gets
					// them. The god-hand spot takes the raw screen point, without conversion to a
					// pivot.
					if( in_reqarg.m_effect_type == ReqArg.EffectType.RON_FLASH )
					{
						GameConsole.requestAgariEffectSpot();
						if( in_reqarg.m_target_gobj != null )
						{
							Vector3 spot_pos = ObjDispUtil.DefaultWorldPosToScreenPoint( in_reqarg.m_target_gobj.transform.position );
							GameConsole.setGodHandSpotPosition( spot_pos );
							DispManager.recalcLightPosOnAgariEffect( in_reqarg.m_target_gobj );
						}
						if( m_koge_effect != null )
						{
							m_koge_effect.request( in_reqarg.m_target_gobj );
						}
					}
				}
				break;
				// Any unknown snap type spawns nothing.
				default:
				return null;
			}
			if( auth != null )
			{
				// ClampForever holds the last frame instead of looping. update then waits for the
				// player to leave the Playing state before handling its end.
				auth.wrapMode = AEU.WrapMode.ClampForever;
				auth.Play();
				if( in_reqarg.m_start_se != null )
				{
					SoundManager.SourceCategory category = SoundManager.SourceCategory.SE_2D;
					SoundManager.requestSceneSE( in_reqarg.m_start_se, category, false, 0.0f, null );
				}
			}
			return auth;
		}

		//----------------------------------------------------
		public class ReqArg
		{
			/// <summary>
			/// In this class only two values change behaviour: MY_DORA_FLASH adds vibration in
			/// update, and RON_FLASH adds the extras in the game-object branch of requestEffect;
			/// the other values only tag the request.
			/// </summary>
			public enum EffectType
			{
				MY_DORA_FLASH,			//自分ドラ
				OTHER_DORA_FLASH,		//他家ドラ
				MY_PAI_LOCK,			//自分牌ロック
				MY_TSUMO_FLASH,			//自摸あがり牌
				RON_FLASH,				//ロンあがり牌
				MY_AGARI_TSUMO_SPARK,	//自摸あがり牌火花
				OTHER_TSUMO_FLASH,		//自摸あがり牌（他家親指し）
			};
			/// <summary>
			/// Picks which branch of requestEffect places the player.
			/// </summary>
			public enum SnapType
			{
				SNAP_TO_2D_PAI,		//2D　牌にくっつける
				SNAP_TO_2D_POSITION,//2D　指定位置にくっつける
				SNAP_TO_GAME_OBJECT,//GameObject　指定位置にくっつける
			};
			/// <summary>
			/// Effect name passed to spawnEffectParts2D; null makes requestEffect fail, and the
			/// request is dropped.
			/// </summary>
			public string m_effect;
			/// <summary>
			/// When true, the finished player is not destroyed and the entry stays in m_reqargs
			/// until clear.
			/// </summary>
			public bool m_dont_close;
			public SnapType m_snap_type;
			public EffectType m_effect_type;
			public Pai2D m_target_pai;
			/// <summary>
			/// Read only by the SNAP_TO_2D_PAI branch.
			/// </summary>
			public AEU.LayoutPivot m_base_anchor;
			/// <summary>
			/// Local position for SNAP_TO_2D_POSITION, and the fallback position for
			/// SNAP_TO_GAME_OBJECT.
			/// </summary>
			public Vector2 m_position;
			public int m_priority;
			public GameObject m_target_gobj;
			/// <summary>
			/// Seconds to wait before spawning, counted down with Time.deltaTime.
			/// </summary>
			public float m_wait;
			public DraveBex.AEScreens m_target_screen;
			public DraveBex.LayoutBase m_target_pivot;
			public string m_start_se;
			public bool m_is_mp3_se;
			public AEU.EventHandler m_start_delegate;
			/// <summary>
			/// Playback time at which m_start_delegate fires.
			/// </summary>
			public float m_start_timing_offset;
			public AEU.EventHandler m_end_delegate;
			/// <summary>
			/// Negative: seconds before endTime, while playing. Positive: a delay after playback
			/// stops.
			/// </summary>
			public float m_end_timing_offset;
			/// <summary>
			/// Null means not spawned yet; the three query methods and update's state choice depend
			/// on this.
			/// </summary>
			public DraveBex.AEPlayer m_auth;
			private bool m_is_play_end = false;
			public bool IsPlayEnd
			{
				get { return m_is_play_end; }
				set { m_is_play_end = value; }
			}
			/// <summary>
			/// m_effect_type is not set here, so it keeps its default, the first member
			/// MY_DORA_FLASH, and gets the dora vibration handling unless the caller changes it.
			/// </summary>
			public ReqArg()
			{
				m_effect = null;
				m_dont_close = false;
				m_snap_type		= SnapType.SNAP_TO_2D_PAI;
				m_target_pai	= null;
				m_base_anchor	= AEU.LayoutPivot.MiddleCenter;
				m_position		= Vector2.zero;
				m_priority 		= 0;
				m_target_gobj	= null;
				m_wait			= 0.0f;
				m_target_screen	= DraveBex.AEScreens.GameConsole;
				m_target_pivot	= DraveBex.LayoutBase.MIDDLE_CENTER;
				m_start_se		= null;
				m_is_mp3_se		= false;
				m_start_delegate = null;
				m_end_delegate = null;
				m_start_timing_offset = 0.0f;
				m_end_timing_offset = 0.0f;
				m_auth			= null;
				m_is_play_end = false;
			}
		};

		//----------------------------------------------------
		/*
		 * 引数の補助
		 */
		public class DoraFlashReqArg
		{
			/// <summary>
			/// Bundles the tile, wait, anchor and screen that the addDoraFlash overloads copy into
			/// a ReqArg.
			/// </summary>
			public Pai2D m_target_pai;
			public float m_wait;
			public AEU.LayoutPivot m_base_anchor;
			public DraveBex.AEScreens m_target_screen;
			public DoraFlashReqArg( Pai2D in_target, float in_wait, AEU.LayoutPivot in_base_anchor, DraveBex.AEScreens in_target_screen=DraveBex.AEScreens.GameConsole )
			{
				m_target_pai = in_target;
				m_wait = in_wait;
				m_base_anchor = in_base_anchor;
				m_target_screen = in_target_screen;
			}
		};

		//----------------------------------------------------
		/*
		 * エフェクトを背なかに追加する
		 * 滅多に呼ばないので、分かりやすさ優先でこうしておく
		 */
		public bool addDoraFlash( DoraFlashReqArg in_reqarg )
		{
			ReqArg reqarg = new ReqArg();
			reqarg.m_snap_type		= ReqArg.SnapType.SNAP_TO_2D_PAI;
			reqarg.m_effect_type	= ReqArg.EffectType.MY_DORA_FLASH;
			reqarg.m_effect			= "DORAFLASH";
			reqarg.m_target_pai		= in_reqarg.m_target_pai;
			reqarg.m_wait			= in_reqarg.m_wait;
			reqarg.m_target_screen	= in_reqarg.m_target_screen;
			reqarg.m_base_anchor	= in_reqarg.m_base_anchor;
			reqarg.m_start_se		= Sound.SoundDefines.GAME_SE_DORA_FLASH;
			reqarg.m_end_delegate	= null;
			return addEffect( reqarg );
		}
		/// <summary>
		/// Same as the overload above, plus a start delegate that runs once playback reaches
		/// m_start_timing_offset.
		/// </summary>
		public bool addDoraFlash( DoraFlashReqArg in_reqarg, float m_start_timing_offset, AEU.EventHandler in_start_delegate )
		{
			ReqArg reqarg = new ReqArg();
			reqarg.m_snap_type		= ReqArg.SnapType.SNAP_TO_2D_PAI;
			reqarg.m_effect_type	= ReqArg.EffectType.MY_DORA_FLASH;
			reqarg.m_effect			= "DORAFLASH";
			reqarg.m_target_pai		= in_reqarg.m_target_pai;
			reqarg.m_wait			= in_reqarg.m_wait;
			reqarg.m_target_screen	= in_reqarg.m_target_screen;
			reqarg.m_base_anchor	= in_reqarg.m_base_anchor;
			reqarg.m_start_se		= Sound.SoundDefines.GAME_SE_DORA_FLASH;
			reqarg.m_start_delegate = in_start_delegate;
			reqarg.m_start_timing_offset = m_start_timing_offset;
			return addEffect( reqarg );
		}
		/// <summary>
		/// Spawns at once instead of waiting for update, which also skips update's vibration check.
		/// The entry is added even if the spawn returned null; update then treats it as waiting
		/// with no wait left, tries once more on the next frame, and removes it if that fails too.
		/// </summary>
		private void reqDoraFlash( Pai2D in_pai, AEU.LayoutPivot in_base_anchor, DraveBex.AEScreens in_target_screen=DraveBex.AEScreens.GameConsole )
		{
			ReqArg reqarg = new ReqArg();
			reqarg.m_snap_type		= ReqArg.SnapType.SNAP_TO_2D_PAI;
			reqarg.m_effect_type	= ReqArg.EffectType.MY_DORA_FLASH;
			reqarg.m_effect			= "DORAFLASH";
			reqarg.m_target_pai		= in_pai;
			reqarg.m_base_anchor	= in_base_anchor;
			reqarg.m_wait 			= 0.0f;
			reqarg.m_target_screen	= in_target_screen;
			reqarg.m_start_se		= Sound.SoundDefines.GAME_SE_DORA_FLASH;
			reqarg.m_end_delegate	= null;
			reqarg.m_auth 			= requestEffect( reqarg );
			m_reqargs.Add( reqarg );
		}
		/// <summary>
		/// in_target_gobj is read at once, so it must not be null. Its TOP_LEFT-relative position
		/// is stored as the fallback. OTHER_DORA_FLASH gets no vibration.
		/// </summary>
		public bool addDoraFlash3D( GameObject in_target_gobj, float in_wait, AEU.EventHandler in_end_delegate, float in_end_timing_offset )
		{
			ReqArg reqarg = new ReqArg();
			reqarg.m_snap_type = ReqArg.SnapType.SNAP_TO_GAME_OBJECT;
			reqarg.m_effect_type = ReqArg.EffectType.OTHER_DORA_FLASH;
			reqarg.m_effect = "DORAFLASH";
			reqarg.m_target_gobj = in_target_gobj;
			Vector3 pos = ObjDispUtil.DefaultWorldPosToScreenPoint( in_target_gobj.transform.position );
			pos = ScreenUtil.ScreenPointToPositionOnPivot( pos, DraveBex.LayoutBase.TOP_LEFT );
			reqarg.m_position = (Vector2)pos;
			reqarg.m_priority = 0;
			reqarg.m_wait = in_wait;
			reqarg.m_target_screen = DraveBex.AEScreens.GameConsole;
			reqarg.m_target_pivot = DraveBex.LayoutBase.TOP_LEFT;
			reqarg.m_start_se = Sound.SoundDefines.GAME_SE_DORA_FLASH;
			reqarg.m_end_delegate = in_end_delegate;
			reqarg.m_end_timing_offset = in_end_timing_offset;
			return addEffect( reqarg );
		}

		//----------------------------------------------------
		/*
		 * 自摸が成立ったら花火をつける
		 */
		public void reqAgariTsumoSpark( Pai2D in_target_pai )
		{
			ReqArg reqarg = new ReqArg();
			reqarg.m_effect = "PAI_INAZMA";
			reqarg.m_start_se		= Sound.SoundDefines.GAME_SE_AGARI_HAI_TSUMO;
			reqarg.m_snap_type		= ReqArg.SnapType.SNAP_TO_2D_PAI;
			reqarg.m_effect_type	= ReqArg.EffectType.MY_AGARI_TSUMO_SPARK;
			reqarg.m_target_pai		= in_target_pai;
			reqarg.m_base_anchor	= AEU.LayoutPivot.BottomLeft;
			reqarg.m_target_screen	= DraveBex.AEScreens.GameConsole;
			reqarg.m_target_pivot	= DraveBex.LayoutBase.MIDDLE_CENTER;
			m_reqargs.Add( reqarg );
		}

		/*
		 * 自摸が成立ったので、牌の周りをフラッシュしてエフェクト
		 */
		public void reqTsumoAgariFlash( AGARI_EFFECT_LEVEL in_level, float in_wait, AEU.EventHandler in_start_delegate, AEU.EventHandler in_end_delegate, float in_end_timing_offset, Pai2D in_target_pai )
		{
			ReqArg reqarg = new ReqArg();
			switch( in_level )
			{
				case AGARI_EFFECT_LEVEL.SMALL:
				reqarg.m_effect = "TSUMO_S";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_TSUMO_AGARI_S;
				break;
				case AGARI_EFFECT_LEVEL.MIDDLE:
				reqarg.m_effect = "TSUMO_M";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_TSUMO_AGARI_M;
				break;
				case AGARI_EFFECT_LEVEL.LARGE:
				reqarg.m_effect = "TSUMO_L";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_TSUMO_AGARI_L;
				break;
			}
		
			switch( in_level )
			{
				case AGARI_EFFECT_LEVEL.SMALL:
				case AGARI_EFFECT_LEVEL.MIDDLE:
				case AGARI_EFFECT_LEVEL.LARGE:
					break;
				default:
				return;
			}

			reqarg.m_snap_type		= ReqArg.SnapType.SNAP_TO_2D_PAI;
			reqarg.m_effect_type	= ReqArg.EffectType.MY_TSUMO_FLASH;
			reqarg.m_target_pai		= in_target_pai;
			reqarg.m_base_anchor	= AEU.LayoutPivot.BottomLeft;
			reqarg.m_wait			= in_wait;
			reqarg.m_target_screen	= DraveBex.AEScreens.GameConsole;
			reqarg.m_target_pivot	= DraveBex.LayoutBase.MIDDLE_CENTER;
			reqarg.m_start_delegate	= in_start_delegate;
			reqarg.m_end_delegate	= in_end_delegate;
			reqarg.m_end_timing_offset = in_end_timing_offset;
			m_reqargs.Add( reqarg );
		}
		/// <summary>
		/// Same level mapping as the 2D version, but the effect is placed from a game object with a
		/// TOP_LEFT pivot, and no start delegate can be given.
		/// </summary>
		public void reqTsumoAgariFlash3D( AGARI_EFFECT_LEVEL in_level, float in_wait, AEU.EventHandler in_end_delegate, float in_end_timing_offset, GameObject in_target_gobj )
		{
			ReqArg reqarg = new ReqArg();
			switch( in_level )
			{
				case AGARI_EFFECT_LEVEL.SMALL:
				reqarg.m_effect = "TSUMO_S";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_TSUMO_AGARI_S;
				break;
				case AGARI_EFFECT_LEVEL.MIDDLE:
				reqarg.m_effect = "TSUMO_M";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_TSUMO_AGARI_M;
				break;
				case AGARI_EFFECT_LEVEL.LARGE:
				reqarg.m_effect = "TSUMO_L";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_TSUMO_AGARI_L;
				break;
				default:
				return;
			}

			reqarg.m_snap_type = ReqArg.SnapType.SNAP_TO_GAME_OBJECT;
			reqarg.m_effect_type = ReqArg.EffectType.OTHER_TSUMO_FLASH;
			reqarg.m_target_gobj = in_target_gobj;
			Vector3 pos = ObjDispUtil.DefaultWorldPosToScreenPoint( in_target_gobj.transform.position );
			pos = ScreenUtil.ScreenPointToPositionOnPivot( pos, DraveBex.LayoutBase.TOP_LEFT );
			reqarg.m_position = (Vector2)pos;
			reqarg.m_priority	= 0;
			reqarg.m_wait		= in_wait;
			reqarg.m_target_screen	= DraveBex.AEScreens.GameConsole;
			reqarg.m_target_pivot	= DraveBex.LayoutBase.TOP_LEFT;
			reqarg.m_end_delegate	= in_end_delegate;
			reqarg.m_end_timing_offset = in_end_timing_offset;
			m_reqargs.Add( reqarg );
		}

		/*
		 * ロンめ
		 */
		public void reqRonFlash( AGARI_EFFECT_LEVEL in_level, float in_wait, AEU.EventHandler in_start_delegate, AEU.EventHandler in_end_delegate, float in_end_timing_offset, Pai2D in_target_pai )
		{
			ReqArg reqarg = new ReqArg();
			switch( in_level )
			{
				case AGARI_EFFECT_LEVEL.SMALL:
				reqarg.m_effect = "LIGHTNING_S";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_RON_KAMINARI_S;
				reqarg.m_is_mp3_se = true;
				break;
				case AGARI_EFFECT_LEVEL.MIDDLE:
				reqarg.m_effect = "LIGHTNING_M";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_RON_KAMINARI_M;
				reqarg.m_is_mp3_se = true;
				break;
				case AGARI_EFFECT_LEVEL.LARGE:
				reqarg.m_effect = "LIGHTNING_L";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_RON_KAMINARI_L;
				reqarg.m_is_mp3_se = true;
				break;
			}
			switch( in_level )
			{
				case AGARI_EFFECT_LEVEL.SMALL:
				case AGARI_EFFECT_LEVEL.MIDDLE:
				case AGARI_EFFECT_LEVEL.LARGE:
					break;
				default:
				return;
			}

			reqarg.m_snap_type		= ReqArg.SnapType.SNAP_TO_2D_POSITION;
			reqarg.m_effect_type	= ReqArg.EffectType.RON_FLASH;
			reqarg.m_priority 		= 15;
			reqarg.m_position 		= in_target_pai.getPosition();
			GameObject gobj = in_target_pai.getGameObject( );
			if( gobj != null )
			{
				//捨て牌のグループ
				GameObject parent = gobj.transform.parent.gameObject;
				if( parent != null )
				{
					reqarg.m_position.x += parent.transform.localPosition.x;
					reqarg.m_position.y += parent.transform.localPosition.y;
				}
			}
			float scale = GameConsole.getNakihaiScale();
			reqarg.m_position.x *= scale;
			reqarg.m_position.y *= scale;
			reqarg.m_wait			= in_wait;
			reqarg.m_target_screen	= DraveBex.AEScreens.GameConsole;
			reqarg.m_target_pivot	= DraveBex.LayoutBase.BOTTOM_RIGHT;
			reqarg.m_start_delegate	= in_start_delegate;
			reqarg.m_end_delegate	= in_end_delegate;
			reqarg.m_end_timing_offset = in_end_timing_offset;
			m_reqargs.Add( reqarg );
		}
		/*
		 * ロンめ
		 */
		public void reqRonFlash3D( AGARI_EFFECT_LEVEL in_level, float in_wait, AEU.EventHandler in_start_delegate, AEU.EventHandler in_end_delegate, float in_end_timing_offset, GameObject in_target_gobj )
		{
			ReqArg reqarg = new ReqArg();
			switch( in_level )
			{
				case AGARI_EFFECT_LEVEL.SMALL:
				reqarg.m_effect = "LIGHTNING_S";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_RON_KAMINARI_S;
				reqarg.m_is_mp3_se = true;
				break;
				case AGARI_EFFECT_LEVEL.MIDDLE:
				reqarg.m_effect = "LIGHTNING_M";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_RON_KAMINARI_M;
				reqarg.m_is_mp3_se = true;
				break;
				case AGARI_EFFECT_LEVEL.LARGE:
				reqarg.m_effect = "LIGHTNING_L";
				reqarg.m_start_se = Sound.SoundDefines.GAME_SE_RON_KAMINARI_L;
				reqarg.m_is_mp3_se = true;
				break;
				default:
				return;
			}

			reqarg.m_snap_type = ReqArg.SnapType.SNAP_TO_GAME_OBJECT;
			reqarg.m_effect_type = ReqArg.EffectType.RON_FLASH;
			reqarg.m_target_gobj = in_target_gobj;
			Vector3 pos = ObjDispUtil.DefaultWorldPosToScreenPoint( in_target_gobj.transform.position );
			pos = ScreenUtil.ScreenPointToPositionOnPivot( pos, DraveBex.LayoutBase.TOP_LEFT );
			reqarg.m_position = (Vector2)pos;
			reqarg.m_priority	= 0;
			reqarg.m_wait		= in_wait;
			reqarg.m_target_screen	= DraveBex.AEScreens.GameConsole;
			reqarg.m_target_pivot	= DraveBex.LayoutBase.TOP_LEFT;
			reqarg.m_start_delegate	= in_start_delegate;
			reqarg.m_end_delegate	= in_end_delegate;
			reqarg.m_end_timing_offset = in_end_timing_offset;
			m_reqargs.Add( reqarg );
		}

		//----------------------------------------------------
		//自摸の明かり
		public void reqTsumoAgariSpotLight()
		{
			// Slot 0 is the tsumo spotlight; slots 1 to 3 are used for ron.
			reqSpotLight(0);
		}
		public void clearTsumoAgariSpotLight()
		{
			cancelSpotLight(0, false);
		}

		//ロンの明かり
		public void reqRonSpotLight( int in_target_seat, Vector3 in_target_pos )
		{
			Vector3 pos = new Vector3( in_target_pos.x, 0.0f, in_target_pos.z );
			Vector3 pos2 = ObjDispUtil.DefaultWorldPosToScreenPoint( pos );
			pos2 = ScreenUtil.ScreenPointToPositionOnPivot( pos2, DraveBex.LayoutBase.TOP_LEFT );
			reqSpotLight(in_target_seat);
			setSpotLightLocalPosition(in_target_seat, pos2);
		}
		public void clearRonSpotLight()
		{
			// Only slots 1 to 3 are hidden; slot 0 belongs to clearTsumoAgariSpotLight.
			for(int ii=1; ii<4; ii++)
			{
				cancelSpotLight(ii, false);
			}
		}

		//----------------------------------------------------
//スポットライト系の初期化
DraveBex.AEPlayer[] m_spot_intro_auth;
/// <summary>
/// Both arrays hold one player per slot, and a slot stays null if spawning failed; the methods
/// below check for that, except SpotDispose.
/// </summary>
DraveBex.AEPlayer[] m_spot_loop_auth;
/// <summary>
/// Each slot gets an intro player that holds its last frame and a _LOOP player that repeats. Slot 0
/// is anchored MIDDLE_CENTER, the others TOP_LEFT.
/// </summary>
private void initSpotLights()
{
	m_spot_intro_auth = new DraveBex.AEPlayer[ 4 ];
	m_spot_loop_auth = new DraveBex.AEPlayer[ 4 ];

	string[] names = new string[] { "SPOT_TSUMO", "SPOT_RIGHT", "SPOT_CENTER", "SPOT_LEFT" };
	for( int ii=0; ii<4; ii++ )
	{
		DraveBex.LayoutBase pivot = DraveBex.LayoutBase.TOP_LEFT;
		if( ii == 0 )
		{
			pivot = DraveBex.LayoutBase.MIDDLE_CENTER;
		}
		m_spot_intro_auth[ ii ] = createSpotAuth( names[ ii ], pivot, AEU.WrapMode.ClampForever );
		m_spot_loop_auth[ ii ] = createSpotAuth( names[ ii ] + "_LOOP", pivot, AEU.WrapMode.Loop );
	}
}
/// <summary>
/// Disposes both players of each slot without stopping them or destroying their GameObjects.
/// </summary>
public void SpotDispose()
{

	for( int ii=0; ii<4; ii++ )
	{
		m_spot_intro_auth[ ii ].Dispose();
		m_spot_loop_auth[ ii ].Dispose();
	}
}
/// <summary>
/// When a slot's intro player reports Paused, it is stopped and hidden, and the loop player is
/// shown and started from time 0.
/// </summary>
private void callbackSpotLights()
{
	for( int ii=0; ii<4; ii++ )
	{
		if( m_spot_intro_auth[ ii ] == null )
		{
			continue;
		}
		if( m_spot_intro_auth[ ii ].playState != AEU.PlayState.Paused )
		{
			continue;
		}
		m_spot_intro_auth[ ii ].Stop();
		m_spot_intro_auth[ ii ].gameObject.SetActive(false);

		if( m_spot_loop_auth[ ii ] == null )
		{
			continue;
		}
		m_spot_loop_auth[ ii ].gameObject.SetActive(true);
		m_spot_loop_auth[ ii ].Seek( 0.0f );
		m_spot_loop_auth[ ii ].Play();
	}
}

/// <summary>
/// A slot starts only if both players exist and both are Stopped, so repeat requests while a spot
/// is showing are ignored until cancelSpotLight stops them.
/// </summary>
private void reqSpotLight( int in_seat )
{
	if( m_spot_intro_auth == null )
	{
		return;
	}
	if( m_spot_intro_auth[ in_seat ] == null )
	{
		return;
	}
	if( m_spot_loop_auth[ in_seat ] == null )
	{
		return;
	}
	if( m_spot_intro_auth[ in_seat ].playState != AEU.PlayState.Stopped )
	{
		return;
	}
	if( m_spot_loop_auth[ in_seat ].playState != AEU.PlayState.Stopped )
	{
		return;
	}
	m_spot_intro_auth[ in_seat ].gameObject.SetActive(true);
	m_spot_intro_auth[ in_seat ].Seek( 0.0f );
	m_spot_intro_auth[ in_seat ].Play();
}
/// <summary>
/// z is forced to 0 so that only the 2D offset under the pivot changes.
/// </summary>
private void setSpotLightLocalPosition( int in_seat, Vector3 in_pos2d )
{
	in_pos2d.z = 0.0f;
	if( m_spot_intro_auth != null )
	{
		if( m_spot_intro_auth[ in_seat ] != null )
		{
			m_spot_intro_auth[ in_seat ].transform.localPosition = in_pos2d;
		}
	}
	if( m_spot_loop_auth != null )
	{
		if( m_spot_loop_auth[ in_seat ] != null )
		{
			m_spot_loop_auth[ in_seat ].transform.localPosition = in_pos2d;
		}
	}
}
/// <summary>
/// In this class it is called only with false, so the players are stopped and deactivated but kept
/// for reuse.
/// </summary>
private void cancelSpotLight( int in_seat, bool in_destroy_gobj )
{
	if( m_spot_intro_auth != null )
	{
		if( m_spot_intro_auth[ in_seat ] != null )
		{
			m_spot_intro_auth[ in_seat ].Stop();
			if( in_destroy_gobj )
			{
				m_spot_intro_auth[ in_seat ].Dispose();
				GameObject.Destroy( m_spot_intro_auth[ in_seat ].gameObject );
			}
			else
			{
				m_spot_intro_auth[ in_seat ].gameObject.SetActive(false);
			}
		}
	}
	if( m_spot_loop_auth != null )
	{
		if( m_spot_loop_auth[ in_seat ] != null )
		{
			m_spot_loop_auth[ in_seat ].Stop();
			if( in_destroy_gobj )
			{
				m_spot_loop_auth[ in_seat ].Dispose();
				GameObject.Destroy( m_spot_loop_auth[ in_seat ].gameObject );
			}
			else
			{
				m_spot_loop_auth[ in_seat ].gameObject.SetActive(false);
			}
		}
	}
}
/// <summary>
/// Priority -10 keeps spotlights below queued effects, whose default priority is 0. The player is
/// stopped and made inactive until reqSpotLight starts it.
/// </summary>
private DraveBex.AEPlayer createSpotAuth( string in_name, DraveBex.LayoutBase in_pivot, AEU.WrapMode in_wrap_mode )
{
	DraveBex.AEPlayer auth = GameConsole.spawnEffectParts2D( in_name );
	if( auth != null )
	{
		GameConsole.ConnectToLayoutPivot( auth.gameObject, DraveBex.AEScreens.GameConsole, in_pivot, DraveBex.LayoutMode.SAFE_AREA );
		auth.gameObject.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		auth.priority = -10;
		auth.wrapMode = in_wrap_mode;

		auth.Stop();
		auth.gameObject.SetActive(false);
	}
	return auth;
}
		//----------------------------------------------------
		private List< ReqArg > m_reqargs;
		/// <summary>
		/// Triggered only by the RON_FLASH game-object branch of requestEffect, and cleared by
		/// clear.
		/// </summary>
		private KogeEffect m_koge_effect;
	};
}
