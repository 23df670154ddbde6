/*
 * Drives a spotlight overlay made of a scaled spot sprite and four black quads that fill the
 * screen around it, all on one screen and priority. requestFadeIn rebuilds the sprites and starts
 * FADE_IN. update then steps the alpha each frame through FADE_IN, WAITING and FADE_OUT, and
 * setPosition moves the spot and resizes the quads around it. A finished fade-out clears and
 * destroys the sprites, after which update and setPosition return at once until the next
 * requestFadeIn. The spot and the four quads are created and destroyed together, so a non-null
 * spot means all four quads exist.
 */
using UnityEngine;
using DraveBex;

namespace Game.Console
{
	/// <summary>
	/// ゴッドハンド誘導に使用するスポットの管理クラス
	/// </summary>
	public class GodHandSpot
	{
		//
		//	定数
		//
		readonly float SPOT_SCALE		= 10f;
		//
		//	列挙
		//
		enum Step{
			SLEEP,
			FADE_IN,
			WAITING,
			FADE_OUT,
		};//色変の状態

		//
		//	変数
		//
		Texture2D	m_spot_texture = null;
		Material	m_spot_material = null;
		AESprite	m_spot_sprite = null;
		/// <summary>
		/// Quads around the spot, indexed 0 top, 1 bottom, 2 left and 3 right as set in
		/// setPosition; each is a 1x1 sprite whose local scale becomes its size.
		/// </summary>
		AESprite[] m_black_sprite = null;
		/// <summary>
		/// Peak strength of the fade: m_alpha runs from 0 to 1 and is multiplied by this value, so
		/// the default peaks at 0.75.
		/// </summary>
		float		m_base_alpha = 0.75f;
		float		m_alpha = 0f;
		float		m_timer = 0f;
		float		m_fadein_time = 0.2f;
		float		m_fadeout_time = 0.5f;
		Step		m_step = Step.SLEEP;
		AEScreens	m_disp_screen = AEScreens.GameConsoleAvatar;
		int			m_disp_priority = -49;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GodHandSpot(){
			m_spot_texture = Resources.Load( "Texture/GAME/spot" ) as Texture2D;
			m_spot_texture.name = "GodHandSpot texture";
			m_spot_material = ObjDisp.ObjDispUtil.createTextureMaterial( m_spot_texture, "Custom/Transparent2D" );
			m_spot_material.name = "GodHandSpot material";
			m_spot_sprite = null;
			m_black_sprite = new AESprite[4];
			for( int i=0; i<4; ++i ){
				m_black_sprite[i] = null;
			}
		}

		/// <summary>
		/// スポットスプライトを生成
		/// </summary>
		public void createSpotSprites(){
			// Disposing first means a repeated call replaces the old sprites instead of leaving
			// them in the scene.
			disposeSpotSprites();
			m_spot_sprite = AEItemCreator.CreateAESprite( "hand_spot", m_spot_texture.width, m_spot_texture.height, m_disp_screen );
			m_spot_sprite.priority	= m_disp_priority;
			m_spot_sprite.material = m_spot_material;
			var go = m_spot_sprite.gameObject;
			AEFunctions.SetAnchorPoint( go, LayoutPivot.MiddleCenter );
			GameConsole.ConnectToLayoutPivot( go, m_disp_screen, LayoutBase.BOTTOM_LEFT, LayoutMode.SAFE_AREA );
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3( SPOT_SCALE, SPOT_SCALE, SPOT_SCALE );

			//  四方の黒い背景作成
			for( int i=0; i<4; ++i ){
				// Each quad is 1x1 with a top-left anchor, so setPosition can set its position to
				// a corner and its local scale to its width and height.
				m_black_sprite[i] = AEItemCreator.CreateAESprite( "hand_spot_extention"+i, 1, 1, m_disp_screen );
				go = m_black_sprite[i].gameObject;
				AEFunctions.SetAnchorPoint( go, LayoutPivot.TopLeft );
				GameConsole.ConnectToLayoutPivot( go, m_disp_screen, LayoutBase.BOTTOM_LEFT, LayoutMode.SAFE_AREA );
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				m_black_sprite[i].priority	= m_disp_priority;
			}
			// Leaves every sprite inactive and fully transparent in SLEEP; requestFadeIn turns
			// only the spot back on.
			clear();
		}
		/// <summary>
		/// スポットスプライトを削除
		/// </summary>
		public void disposeSpotSprites(){
			for( int i=0; i<4; ++i ){
				if( m_black_sprite[i] != null ){
					GameObject.Destroy( m_black_sprite[i].gameObject );
					m_black_sprite[i] = null;
				}
			}
			if( m_spot_sprite != null ){
				GameObject.Destroy( m_spot_sprite.gameObject );
				m_spot_sprite = null;
			}
		}

		/// <summary>
		/// クリアしてアクティブ状態から抜ける
		/// </summary>
		public void clear(){
			m_step = Step.SLEEP;
			if( m_spot_sprite != null ){
				m_spot_sprite.gameObject.SetActive(false);
				m_spot_sprite.color = new Color( 1f, 1f, 1f, 0f );
			}
			for( int i=0; i<4; ++i ){
				if( m_black_sprite[i] != null ){
					m_black_sprite[i].gameObject.SetActive(false);
					m_black_sprite[i].color = new Color( 0f, 0f, 0f, 0f );
				}
			}
		}
		/// <summary>
		/// 	色変開始する
		/// </summary>
		/// <param name="in_screen"> in_screen=AEScreen.GameConsoleHuro or GameConsoleCut, AEScreen.GameConsoleHud.  </param>
		/// <param name="in_priority"> in_priority=色変表示するプライオリティ. </param>
		/// <param name="in_max_alpha"> in_max_alpha= 色変の強さ. </param>
		public void requestFadeIn( AEScreens in_screen, int in_priority, float in_max_alpha ){
			// A repeated request with the same screen, priority and strength while fading in or
			// fully shown is ignored, so the fade does not restart. Any change, or a request while
			// asleep or fading out, rebuilds the sprites.
			if( m_step == Step.FADE_IN || m_step == Step.WAITING ){
				if( m_disp_screen == in_screen && m_disp_priority == in_priority && m_base_alpha == in_max_alpha ){
					return;
				}
			}
			// These must be stored before createSpotSprites, which reads them when it builds the
			// new sprites.
			m_disp_screen = in_screen;
			m_disp_priority = in_priority;
			m_base_alpha = in_max_alpha;
			createSpotSprites();
			m_step = Step.FADE_IN;
			m_alpha = 0f;
			m_timer = 0f;
			// Only the spot is shown here; the quads stay hidden until setPosition activates the
			// ones that have room.
			m_spot_sprite.gameObject.SetActive(true);
		}

		/// <summary>
		/// 色変を終了
		/// </summary>
		public void requestFadeOut(){
			// Without sprites there is nothing to fade. The fade-out starts from full strength,
			// whatever alpha the fade-in had reached.
			if( m_spot_sprite == null ){
				return;
			}
			m_step = Step.FADE_OUT;
			m_timer = 0f;
			m_alpha = 1f;
		}

		/// <summary>
		/// 色変を更新
		/// </summary>
		public void update(){
			if( m_spot_sprite == null ){
				return;
			}
			switch( m_step ){
				case Step.FADE_IN:
					m_timer += Time.deltaTime;
					// With the 0.2 s fade-in, a timer of 0.1 s gives m_alpha 0.5 and a drawn alpha
					// of 0.5 × 0.75 = 0.375. Once the timer reaches 0.2 s the step moves to
					// WAITING, where nothing changes until requestFadeOut.
					m_alpha = Mathf.Clamp01( m_timer/m_fadein_time );
					Color sc = new Color( 1f, 1f, 1f, m_alpha * m_base_alpha );
					Color bc = new Color( 0f, 0f, 0f, m_alpha * m_base_alpha );
					m_spot_sprite.color = sc;
					for( int i=0; i<4; ++i ){
						m_black_sprite[i].color = bc;
					}
					if( m_alpha >= 1f ){
						m_step = Step.WAITING;
					}
					break;
				case Step.FADE_OUT:
					m_timer += Time.deltaTime;
					// Mirror of the fade-in over 0.5 s: at 0.25 s m_alpha is 0.5, and at 0.5 s it
					// reaches 0 and the sprites are cleared and destroyed.
					m_alpha = 1f - Mathf.Clamp01( m_timer/m_fadeout_time );
					sc = new Color( 1f, 1f, 1f, m_alpha * m_base_alpha );
					bc = new Color( 0f, 0f, 0f, m_alpha * m_base_alpha );
					m_spot_sprite.color = sc;
					for( int i=0; i<4; ++i ){
						m_black_sprite[i].color = bc;
					}
					if( m_alpha <= 0f ){
						clear();
						disposeSpotSprites();
					}
					break;
			}
		}

		/// <summary>
		/// スポットの位置座標を設定
		/// </summary>
		/// <param name='in_pos_2d'>
		/// In position 2d.
		/// </param>
		public void setPosition( Vector3 in_pos_2d ){
			int w = MJM.ScreenUtil.TARGET_WIDTH;
			int h = MJM.ScreenUtil.TARGET_HEIGHT;
			if( m_spot_sprite == null ){
				return;
			}
			// Half extents are in the same scaled screen units as in_pos_2d; for example, a
			// 64-pixel texture at resolution scale 1 gives 64 × 10 × 0.5 = 320.
			var half_w = m_spot_sprite.width * SPOT_SCALE * MJM.ScreenUtil.getResolutionScale() * 0.5f;
			var half_h = m_spot_sprite.height * SPOT_SCALE * MJM.ScreenUtil.getResolutionScale() * 0.5f;
			// y grows downward here: the top edge is y minus the half height, and the top quad
			// spans from y 0 down to it.
			float top_y = in_pos_2d.y-half_h;
			float bottom_y = in_pos_2d.y+half_h;
			float right_x = in_pos_2d.x+half_w;
			float left_x = in_pos_2d.x-half_w;

			//  四方の黒い減光エリアの位置とサイズを設定
			//  上
			if( top_y > 0f ){
				m_black_sprite[0].gameObject.SetActive(true);
				m_black_sprite[0].transform.localPosition = new Vector3( 0f, 0f, 0f );
				m_black_sprite[0].transform.localScale = new Vector3( w, top_y, 1f );
			}else{
				m_black_sprite[0].gameObject.SetActive(false);
			}
			//  下
			if( bottom_y < h ){
				m_black_sprite[1].gameObject.SetActive(true);
				m_black_sprite[1].transform.localPosition = new Vector3( 0f, bottom_y, 0f );
				m_black_sprite[1].transform.localScale = new Vector3( w, h-bottom_y, 1f );
			}else{
				m_black_sprite[1].gameObject.SetActive(false);
			}
			//  左・右
			float clamped_top_y = Mathf.Max( top_y, 0f );
			float clamped_bottom_y = Mathf.Min( bottom_y, h );
			if( clamped_top_y < clamped_bottom_y ){
				if( left_x > 0f ){
					m_black_sprite[2].gameObject.SetActive(true);
					m_black_sprite[2].transform.localPosition = new Vector3( 0f, clamped_top_y, 0f );
					m_black_sprite[2].transform.localScale = new Vector3( left_x, clamped_bottom_y-clamped_top_y, 1f );
				}else{
					m_black_sprite[2].gameObject.SetActive(false);
				}
				if( right_x < w ){
					m_black_sprite[3].gameObject.SetActive(true);
					m_black_sprite[3].transform.localPosition = new Vector3( right_x, clamped_top_y, 0f );
					m_black_sprite[3].transform.localScale = new Vector3( w-right_x, clamped_bottom_y-clamped_top_y, 1f );
				}else{
					m_black_sprite[3].gameObject.SetActive(false);
				}
			}
			var go = m_spot_sprite.gameObject;
			// The positions above are screen points; they are converted into the bottom-left
			// pivot's local space only after all sizes are worked out.
			go.transform.localPosition = MJM.ScreenUtil.ScreenPointToPositionOnPivot( in_pos_2d, LayoutBase.BOTTOM_LEFT );
			for( int i=0; i<4; ++i ){
				// Hidden quads are skipped so that their old transforms are not converted a second
				// time.
				if( !m_black_sprite[i].gameObject.activeSelf ){
					continue;
				}
				go = m_black_sprite[i].gameObject;
				go.transform.localPosition = MJM.ScreenUtil.ScreenPointToPositionOnPivot( go.transform.localPosition, LayoutBase.BOTTOM_LEFT );
				// Dividing by the resolution scale brings the sizes, which are measured in scaled
				// units like half_w, back to local units.
				go.transform.localScale /= MJM.ScreenUtil.getResolutionScale();
			}
		}
	}
}
