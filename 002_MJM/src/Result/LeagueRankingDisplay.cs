/*
 * Animates how the local player's league rank changes, as a vertical stack of rank plates. The
 * constructor finds the player's rank in the Before list and the After list, then builds the
 * plates from Before. The caller then calls ReqStart and Update once per frame. Update steps
 * through START, POPUP, SCROLL, INSERT, MOVE_FIX and FINISH, and each step eases its motion with a
 * 0..1 ratio of m_timer over m_effect_time. When INSERT ends, the plates are rebuilt from the
 * After list, OnRankingMoveEnd gets the player's new plate position, and the score texts are
 * refreshed in a global coroutine. Skip jumps to the end of INSERT, and Dispose stops the sound
 * coroutine and releases every plate.
 */
using AEU = DraveBex;
namespace Result
{
	/// <summary>
	/// 順位表示をあらわす
	/// </summary>
	public class LeagueRankingDisplay : System.IDisposable
	{
		/// <summary>
		/// Durations in seconds that Update loads into m_effect_time for each step; SCROLL_BASE is
		/// the time for each rank moved.
		/// </summary>
		private struct WaitTime
		{
			public static readonly float PLATE_POP						= 0.25f;		// プレートがポップする時間
			public static readonly float SCROLL_BASE					= 0.1f;			// スクロールの基準時間
			public static readonly float DISP_NEXT_SCORE				= 1.5f;			// ギリギリスコアの表示時間
		}
		
		/// <summary>
		/// The declared order matters, because scrollSoundTask stops once m_step compares greater
		/// than SCROLL.
		/// </summary>
		private enum MoveStep
		{
			INIT = 0,				// 初期
			START,					// 開始
			POPUP,					// ポップ
			SCROLL,					// スクロール
			INSERT,					// 挿入
			MOVE_FIX,				// 移動準備
			FINISH,					// 完了
		}
		/// <summary>
		/// These values become AEPlayer priorities; createRankingPlates assigns only MY_BASE and
		/// OTHER_BASE, and the sprites on a plate take the plate's priority plus one.
		/// </summary>
		private enum Priority
		{
			OTHER_BASE = 0,			// それ以外の枠
			OTHER_DANI,				// それ以外の段位
			MY_BASE,				// 自分の枠
			MY_DANI,				// 自分の段位
		}
		/// <summary>
		/// ランキングプレートクラス
		/// </summary>
		private class RankingPlate : System.IDisposable
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public RankingPlate(DraveBex.AEPlayer in_auth, int in_rank, int in_user_id)
			{
				// The plate owns the AEPlayer passed in, and Dispose releases it.
				m_base        = in_auth;
				m_rank        = in_rank;
				m_user_id     = in_user_id;
				m_dani_sprite   = null;
				m_avatar_sprite = null;
			}

			/// <summary>
			/// プレートベース取得
			/// </summary>
			public DraveBex.AEPlayer PlateBase { get { return m_base; } }
			/// <summary>
			/// アバターのスプライト取得
			/// </summary>
			public DraveBex.AESprite AvatarSprite { get { return m_avatar_sprite; } }
			/// <summary>
			/// ユーザーID取得
			/// </summary>
			public int UserID { get { return m_user_id; } }

			/// <summary>
			/// 段位のテクスチャをセット
			/// </summary>
			public void setDaniTexture(UnityEngine.Texture in_texture, AEAuthScreenManager aeManager)
			{
				// The full 0..1 rect draws the whole dani texture; the sprite is then parented to
				// the plate and snapped to the plate's "DANI__POS" layer, so it follows the
				// plate's moves and scaling.
				m_dani_sprite = DraveBex.AEItemCreator.CreateAESprite( in_texture.name,
																	 aeManager,
																	 in_texture,
																	 new UnityEngine.Rect( 0, 0, 1, 1 ),
																	 false );
				// One above the base priority, so the dani image draws over its own plate.
				m_dani_sprite.priority = m_base.priority + 1;
				m_dani_sprite.transform.parent = m_base.transform;
				DraveBex.AEFunctions.SnapToAELayer( m_base, "DANI__POS", m_dani_sprite );
			}
			/// <summary>
			/// アバターのテクスチャをセット
			/// </summary>
			public void setAvatarTexture(UnityEngine.Texture in_texture, AEAuthScreenManager aeManager)
			{
				//アバターのスプライト生成
				m_avatar_sprite = DraveBex.AEItemCreator.CreateAESprite( in_texture.name,
																		  aeManager,
																		  in_texture,
																		  new UnityEngine.Rect( 0.15f, 
																		  						0.3f,
																		  						0.7f,
																		  						0.5f),
																		  true );
				// The sprite was built from the sub-rect at x 0.15, y 0.3 with width 0.7 and
				// height 0.5, not from the full texture; like the dani sprite, it is drawn one
				// priority above the base and follows it.
				m_avatar_sprite.priority = m_base.priority + 1;
				m_avatar_sprite.transform.parent = m_base.transform;
				DraveBex.AEFunctions.SnapToAELayer( m_base, "AVATAR__POS", m_avatar_sprite );

				// Centering the anchor makes the 0.65 scale shrink the avatar around its middle
				// instead of toward a corner.
				m_avatar_sprite.anchorPoint = new UnityEngine.Vector3(m_avatar_sprite.width * 0.5f, m_avatar_sprite.height * 0.5f, 0);		// 中心点を中央に
				float scale = 0.65f;
				m_avatar_sprite.transform.localScale = new UnityEngine.Vector3(scale, scale, 1.0f);
			}
			/// <summary>
			/// 廃棄処理
			/// </summary>
			public void Dispose()
			{
				//アバター用の画像
				if( m_avatar_sprite != null )
				{
					// The sprite's material is destroyed on its own, because Unity does not
					// destroy a material when the component that uses it is destroyed.
					UnityEngine.Object.Destroy( m_avatar_sprite.material );
					UnityEngine.Object.Destroy( m_avatar_sprite );
					m_avatar_sprite = null;
				}
				//段位用の画像
				if( m_dani_sprite != null )
				{
					UnityEngine.Object.Destroy( m_dani_sprite.material );
					UnityEngine.Object.Destroy( m_dani_sprite );
					m_dani_sprite = null;
				}
				//プレートベース
				if( m_base != null )
				{
					m_base.Dispose();
					m_base = null;
				}
			}
			/// <summary>
			/// 縦のオフセットヲセット
			/// </summary>
			public void SetLocalOffsetY(float in_offset)
			{
				// After Dispose m_base is null, so these layout calls do nothing on a disposed
				// plate.
				if( m_base == null ){ return; }
				// This also resets x and z to 0; only the vertical offset is kept.
				m_base.gameObject.transform.localPosition = new UnityEngine.Vector3( 0, in_offset, 0 );
			}
			/// <summary>
			/// 縦のオフセットを加算
			/// </summary>
			public void AddLocalOffsetY(float in_offset)
			{
				if( m_base == null ){ return; }
				// Unlike SetLocalOffsetY, this keeps the current x and z.
				UnityEngine.Vector3 current_offset = m_base.gameObject.transform.localPosition;
				current_offset.y += in_offset;
				m_base.gameObject.transform.localPosition = current_offset;
			}
			/// <summary>
			/// スケール値セット
			/// </summary>
			public void SetLocalScaleXY(float in_scale)
			{
				if( m_base == null ){ return; }
				// The z scale stays 1, so only the plate's on-screen size changes.
				m_base.gameObject.transform.localScale = new UnityEngine.Vector3( in_scale, in_scale, 1 );
			}
		
			private DraveBex.AEPlayer        m_base;
			/// <summary>
			/// The 1-based rank that createRankingPlates assigns; Update compares it with
			/// m_before_rank to find the player's plate.
			/// </summary>
			public  int                    m_rank;
			private DraveBex.AESprite        m_dani_sprite;			//段位画像
			private DraveBex.AESprite        m_avatar_sprite;			//アバター画像
			private int 		     	   m_user_id;			//ユーザーID
		}

		/// <summary>
		/// Receives the local position of the player's plate after the plates are rebuilt for the
		/// new rank.
		/// </summary>
		public delegate void OnRankingMoveEndHandler( UnityEngine.Vector3 in_flash_position );
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LeagueRankingDisplay(AEAuthScreenManager in_screen_manager, LeagueData.RankingData in_ranking_data, uint in_my_user_id, LeagueScoreDisplay in_parent)
		{
			//AEAuthScreenManagerのインスタンス保持
			m_screen_manager = in_screen_manager;

			m_ranking_data = in_ranking_data;
			m_my_user_id   = in_my_user_id;
			m_parent       = in_parent;

			// The member count decides, in calcRankingEdgeOffset, whether the first and last ranks
			// get an edge shift.
			m_nb_ranking = in_ranking_data.Members.Length;
			m_before_rank = 1;
			// The rank is 1 plus the player's index in Before; if the player is absent, the loop
			// ends with Before.Length + 1.
			foreach( LeagueData.RankingData.RankingElement it in in_ranking_data.Before )
			{
				// The uint id is widened to long so it can be compared with the element's UserID.
				if( it.UserID == System.Convert.ToInt64( m_my_user_id ) ){ break; }
				m_before_rank++;
			}

			m_after_rank = 1;
			foreach( LeagueData.RankingData.RankingElement it in in_ranking_data.After )
			{
				if( it.UserID == System.Convert.ToInt64( m_my_user_id ) ){ break; }
				m_after_rank++;
			}
			
			// Used as the avatar for CPU entries and for entries with user id 0.
			m_guest_texture   = UnityEngine.Resources.Load("Texture/CHARA/GUEST/CHARA_01") as UnityEngine.Texture2D;
			// The first layout is centered on the player's rank before the move.
			createRankingPlates( m_before_rank, m_ranking_data.Before );
		}

		/// <summary>
		/// プレイヤーの移動前順位
		/// </summary>
		public int PlayerBeforeRank { get { return m_before_rank; } }
		/// <summary>
		/// プレイヤーの移動後順位
		/// </summary>
		public int PlayerAfterRank { get { return m_after_rank; } }
		/// <summary>
		/// 終了済みか
		/// </summary>
		public bool IsFinished { get{ return m_is_finished; } }

		/// <summary>
		/// スクロール音のタスク
		/// </summary>
		private System.Collections.IEnumerator scrollSoundTask(int nb_se)
		{
			// A short delay before the first count tick.
			yield return new UnityEngine.WaitForSeconds(0.03f);
			
			// One tick plays every 0.1 s; the loop ends early once the step is past SCROLL, for
			// example after Skip forces INSERT.
			for(int i = 0; i < nb_se; ++i)
			{
				SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_SCORE_COUNT,
											  SoundManager.SourceCategory.SE_2D, false );
				yield return new UnityEngine.WaitForSeconds(0.1f);

				if( m_step > MoveStep.SCROLL ){ break; }
			}
			
			// Clearing the field tells Dispose that no coroutine is left to stop.
			m_scroll_sound_task = null;
		}

		//移動ステップ
		private MoveStep                      m_step;
		//順位データ
		private LeagueData.RankingData        m_ranking_data;
		//プレートのリスト
		private System.Collections.Generic.List<RankingPlate> m_plates = new System.Collections.Generic.List<RankingPlate>();
		//自分のユーザーID
		private uint						  m_my_user_id;
		//移動前の自分の順位
		private int                           m_before_rank = 1;
		//移動後の自分の順位
		private int                           m_after_rank = 1;
		//ランキングの人数
		private int                           m_nb_ranking = 1;
		//完了時のコールバック( 返し値 )
		public OnRankingMoveEndHandler        OnRankingMoveEnd;
		//親のスコアレンダラー
		private LeagueScoreDisplay            m_parent;

		/** AEベースの変数群 */
		private bool m_is_finished;								//終了済みか
		private AEAuthScreenManager	m_screen_manager;				//AEAuthScreenManagerのインスタンス

		/** お知らせシーンの固有アセット */
		private float m_plate_height;								//プレートの高さ
		private float m_plate_distance;								//プレート同士の距離

		/** お知らせシーンで使うテクスチャ */
		private UnityEngine.Texture2D m_guest_texture;				//ゲスト用の画像

		/** スクロール音を再生するタスク */
		private System.Collections.IEnumerator m_scroll_sound_task;

		// step-POPUP用の変数群
		private float m_plate_offset_dst;							// プレートの移動距離
		private float m_effect_time;								// 演出にかかる時間
		private float m_timer;										// 演出する際に必要なタイマー

		/// <summary>
		/// 更新
		/// </summary>
		public void Update()
		{
			//インゲーム演出用の値操作
			float inEffectTimeValue = 0.0f;
			// While m_effect_time is 0, as it is before START, the ratio stays 0. For example,
			// with PLATE_POP at 0.25 s and 0.1 s gone by, m_timer is 0.1 and the ratio is 0.4.
			if( m_effect_time > 0.0f )
			{
				m_timer = UnityEngine.Mathf.Clamp( m_timer + UnityEngine.Time.deltaTime, 0.0f, m_effect_time );
				inEffectTimeValue = m_timer / m_effect_time;
			}
				
			switch( m_step )
			{
			//-----------------------------------------------------------
			// 初期
			//-----------------------------------------------------------
			case MoveStep.INIT:
				break;
			//-----------------------------------------------------------
			// 開始
			//-----------------------------------------------------------
			case MoveStep.START:
				//順位が変わらない場合は、その場で表示
				if( m_before_rank == m_after_rank )
				{
					// With no change of rank there is no animation: only the score texts are
					// refreshed, and IsFinished turns true on the next Update.
					requestUpdateMyPlate();
					m_step = MoveStep.FINISH;
				}
				else
				{
					//元のプレートの監視対象外にするか
					foreach(RankingPlate plate in m_plates)
					{
						if( plate == null ){ continue; }
						// Hides the promotion and demotion markers on the player's old plate while
						// it moves.
						if( plate.m_rank == m_before_rank )
						{
							DraveBex.AEPlayer aeBase = plate.PlateBase;
							DraveBex.AEFunctions.SetVisibleLayerSwitch( aeBase.composition, "LEVEL_UP",   false );
							DraveBex.AEFunctions.SetVisibleLayerSwitch( aeBase.composition, "LEVEL_DOWN", false );
							break;
						}
					}

					//ポップ開始
					m_effect_time = WaitTime.PLATE_POP;
					// POPUP now runs for 0.25 s from a zero timer.
					m_timer       = 0;
					SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_TREASURE_APPEAR,
												  SoundManager.SourceCategory.SE_2D, false );
					m_step        = MoveStep.POPUP;
				}
				break;
			//-----------------------------------------------------------
			// ポップ
			//-----------------------------------------------------------
			case MoveStep.POPUP:
				// Over POPUP the player's plate grows from scale 1 to 1.2 and slides from its edge
				// offset to 0, the center. The other plates stay where they are.
				foreach(RankingPlate plate in m_plates)
				{
					if( plate.m_rank == m_before_rank )
					{
						// 矩形大きくしながらポップさせる
						plate.SetLocalScaleXY( CosLerp( 1, 1.2f, inEffectTimeValue ) );
						
						//変化前と変化後のオフセットを計算
						float plate_before_edge_offset = calcRankingEdgeOffset( m_plate_distance, m_before_rank );
						// The plate's position at 0 is the center that SCROLL holds it at.
						float plate_after_edge_offset  = 0;

						//座標へ反映
						plate.SetLocalOffsetY( UnityEngine.Mathf.Lerp( plate_before_edge_offset, plate_after_edge_offset, inEffectTimeValue ) );
					}
					else
					{
						//何もしない
					}
				}

				//指定時間経過したら次の状態へ
				if( inEffectTimeValue >= 1.0f )
				{
					//プレートの移動距離を計算
					m_plate_offset_dst  = calcPlateMoveDistance( m_plate_distance, m_before_rank, m_after_rank );
					// Shift for the other plates. Example with ten members and plate spacing d,
					// moving from rank 5 to rank 1: (1-5)d = -4d, plus edge(1) - edge(5) = d - 0,
					// gives -3d.
					m_plate_offset_dst += calcRankingEdgeOffset( m_plate_distance, m_after_rank ) - calcRankingEdgeOffset( m_plate_distance, m_before_rank );
					//スクロール音のタスク開始
					{
						// 0.1 s per rank moved, so 3 ranks give 0.3 s. The tick count is this
						// duration divided by the 0.1 s tick, rounded up.
						m_effect_time = WaitTime.SCROLL_BASE * UnityEngine.Mathf.Abs( m_after_rank - m_before_rank );
						int se_loop_count = UnityEngine.Mathf.CeilToInt( m_effect_time / 0.1f);
						if( se_loop_count > 0 )
						{
							m_scroll_sound_task = scrollSoundTask( se_loop_count );
							GlobalSceneManager.StartGlobalCoroutine( m_scroll_sound_task );
						}
					}
					// The timer restarts, so SCROLL's ratio runs 0..1 over the new duration.
					m_timer = 0;

					m_step = MoveStep.SCROLL;
				}
				break;
			//-----------------------------------------------------------
			// スクロール
			//-----------------------------------------------------------
			case MoveStep.SCROLL:
				//移動量を取得
				float plate_move_ofs = CosLerp( 0, m_plate_offset_dst, inEffectTimeValue );

				foreach(RankingPlate plate in m_plates)
				{
					// The player's plate stays at the center offset of 0 set in POPUP.
					if( plate.m_rank == m_before_rank )
					{
						//プレイヤーのは移動しない
					}
					else
					{
						//基準ランクのプレートから、位置関係をそのまま保持した位置を取得する
						float ranking_offset = calcPlateRankOffset( m_plate_distance, m_before_rank, plate.m_rank );
						      ranking_offset += calcRankingEdgeOffset( m_plate_distance, m_before_rank );
							  ranking_offset += plate_move_ofs;

						//座標へ反映
						plate.SetLocalOffsetY( ranking_offset );
					}
				}

				//指定時間経過したら次の状態へ
				if( inEffectTimeValue >= 1.0f )
				{
					// INSERT uses the same 0.25 s as POPUP.
					m_effect_time = WaitTime.PLATE_POP;
					m_timer       = 0;
					m_step        = MoveStep.INSERT;
				}
				break;
			//-----------------------------------------------------------
			// 挿入
			//-----------------------------------------------------------
			case MoveStep.INSERT:
				//基準とプレートの距離
				float scrolled_dst  = m_plate_offset_dst;
				//現在の位地へ挿し込む距離
				float insert_dst    = UnityEngine.Mathf.Lerp( 0.0f, m_plate_distance, inEffectTimeValue );

				// INSERT: the plates between the two ranks move one slot, d, to open a gap, while
				// the player's plate shrinks back to 1 and moves to the new rank's edge offset.
				// Moving up from 5 to 2, ranks 2 to 4 move down by d. Moving down, the ranks from
				// the old rank to the new one move up by d. The plates outside that range
				// `continue` and keep their final SCROLL position.
				foreach(RankingPlate plate in m_plates)
				{
					if( plate.m_rank == m_before_rank )
					{
						// 矩形大きくしながらポップさせる
						plate.SetLocalScaleXY( CosLerp( 1.2f, 1, inEffectTimeValue ) );

						//変化前と変化後のオフセットを計算
						float plate_before_edge_offset = 0;
						// At rank 1 or the last rank the plate ends one slot off center; anywhere
						// else it stays at 0.
						float plate_after_edge_offset  = calcRankingEdgeOffset( m_plate_distance, m_after_rank );

						//座標へ反映
						plate.SetLocalOffsetY( UnityEngine.Mathf.Lerp( plate_before_edge_offset, plate_after_edge_offset, inEffectTimeValue ) );
					}
					else
					{
						//基準ランクのプレートから、位置関係をそのまま保持した位置を取得する
						float ranking_offset = calcPlateRankOffset( m_plate_distance, m_before_rank, plate.m_rank );
						      ranking_offset += calcRankingEdgeOffset( m_plate_distance, m_before_rank );
							  // This is where SCROLL left the plate, since its ratio had reached
							  // 1.
							  ranking_offset += scrolled_dst;

						//移動後と移動前の兼ね合い
						if( m_after_rank < m_before_rank )
						{
							//移動後と移動後の間である必要アリ
							if( plate.m_rank < m_after_rank ){ continue; }
							//同じくだめ
							if( plate.m_rank > m_before_rank ){ continue; }
							//下へずらす
							plate.SetLocalOffsetY( ranking_offset - insert_dst );
						}
						else if( m_after_rank > m_before_rank )
						{
							//移動後の下はダメ
							if( plate.m_rank > m_after_rank ){ continue; }
							//移動後が上はダメ
							if( plate.m_rank < m_before_rank ){ continue; }
							//上へずらす
							plate.SetLocalOffsetY( ranking_offset + insert_dst );
						}
						else
						{
							//高さ合わせるだけ
							plate.SetLocalOffsetY( ranking_offset );
						}
						
					}
				}

				//指定時間経過したら次の状態へ( 開始から終始ステップへ行った場合は無変化で終了 )
				if( inEffectTimeValue >= 1.0f )
				{
					//プレートを再度作り直し
					createRankingPlates( m_after_rank, m_ranking_data.After );

					//移動後のランク位置へエフェクトをつける
					if( OnRankingMoveEnd != null )
					{
						// The plates were just rebuilt from After, so index m_after_rank - 1 is
						// taken as the player's new plate. The stop sound plays only when a
						// callback is registered.
						OnRankingMoveEnd( m_plates[ m_after_rank - 1 ].PlateBase.transform.localPosition );
						SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_CMN_STOP,
						                              SoundManager.SourceCategory.SE_2D, false );
					}

					//プレイヤーのソーシャルスコアを最新のものへセット
					requestUpdateMyPlate();
						
					// MOVE_FIX holds for 1.5 s so the border score message stays readable.
					m_effect_time = WaitTime.DISP_NEXT_SCORE;
					m_timer       = 0;
					m_step = MoveStep.MOVE_FIX;
				}
				break;
			//-----------------------------------------------------------
			// 移動準備
			//-----------------------------------------------------------
			case MoveStep.MOVE_FIX:
				//指定時間経過したら次の状態へ( 開始から終始ステップへ行った場合は無変化で終了 )
				if( inEffectTimeValue >= 1.0f ){ m_step = MoveStep.FINISH; }
				break;
			//-----------------------------------------------------------
			// 終了
			//-----------------------------------------------------------
			case MoveStep.FINISH:
				// FINISH only sets the flag; later Updates stay here.
				m_is_finished = true;
				break;
			}

			//範囲を超えたプレートは非表示に
			foreach(RankingPlate plate in m_plates)
			{
				//座標が範囲外
				if     ( plate.PlateBase.transform.localPosition.y >  m_plate_height * 2 )
				{
					// Plates farther than 2 plate heights from center are deactivated. With a
					// spacing of 1.2 heights, the plates at 0 and ±1.2 stay visible and those at
					// ±2.4 hide.
					plate.PlateBase.gameObject.SetActive( false );
				}
				else if( plate.PlateBase.transform.localPosition.y < -m_plate_height * 2 )
				{
					plate.PlateBase.gameObject.SetActive( false );
				}
				else
				{
					plate.PlateBase.gameObject.SetActive( true );

					// 画像を再度取得してしまった時は再度セットしないようにする
					{
						// The parent may finish loading an avatar later. The null check adds the
						// sprite only once and skips plates that already have one.
						if( plate.AvatarSprite == null )
						{
							UnityEngine.Texture avatarTexture = m_parent.getLoadedAvatarTexture(plate.UserID);
							if( avatarTexture != null )
							{
								plate.setAvatarTexture( avatarTexture, m_screen_manager );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 廃棄処理
		/// </summary>
		public void Dispose()
		{
			//スコアSEの停止要求
			if( m_scroll_sound_task != null )
			{
				// Stops the tick coroutine if it is still running.
				GlobalSceneManager.StopGlobalCoroutine(m_scroll_sound_task);
			}
			
			// プレートを削除
			foreach( RankingPlate plate in m_plates )
			{ 
				if( plate == null )
				{
					continue;
				}

				plate.Dispose();
			}
			// Every plate is disposed before the list is cleared.
			m_plates.Clear();

			//ゲスト用画像の破棄
			if( m_guest_texture != null )
			{
				// Only the reference is dropped.
				m_guest_texture = null;
			}
		}

		/// <summary>
		/// 自身のスコアのみ更新する要求をセット
		/// </summary>
		public void ReqUpdateMyScore()
		{
			// This runs only before ReqStart: the player's plate, still in the Before layout, is
			// given the player's After score.
			if( m_step != MoveStep.INIT ){ return; }			//初期段階以外は相応しくない
			
			//プレイヤーの移動が終わった値で、スコア関連を更新
			foreach(RankingPlate plate in m_plates)
			{
				if( plate == null ){ continue; }
				if( plate.m_rank == m_before_rank )
				{
					DraveBex.AEPlayer aeBase = plate.PlateBase;
					foreach( LeagueData.RankingData.RankingElement it in m_ranking_data.After )
					{
						// Only the element for the local user id is used.
						if( it.UserID != System.Convert.ToInt64( m_my_user_id ) ){ continue; }
						
						//アバターの隣のスコア
						AEWidget.Footage.FontFootage score_text = aeBase.FindTextLayer( "SCORE__TEXT" );
						if( score_text != null ) { score_text.Text = LeagueScoreDisplay.getScoreString( it.Score, false ); }
					}
					// At most one plate matches the old rank, so the search stops here.
					break;
				}
			}
		}

		/// <summary>
		/// 開始要求
		/// </summary>
		public void ReqStart()
		{
			// Only the first call after construction has any effect.
			if( m_step != MoveStep.INIT ){ return; }
			m_step = MoveStep.START;
		}

		/// <summary>
		/// スキップ実行
		/// </summary>
		public void Skip()
		{
			// Skip in POPUP, SCROLL or INSERT sets INSERT with a full timer. The next Update then
			// computes a ratio of 1 and runs INSERT's finishing branch: rebuild, callback and move
			// to MOVE_FIX. Skip in MOVE_FIX fills its timer, so FINISH follows on the next Update.
			switch( m_step )
			{
			case MoveStep.INIT:
			case MoveStep.START:
			case MoveStep.FINISH:
				//何もしない
				break;
			case MoveStep.POPUP:
			case MoveStep.SCROLL:
			case MoveStep.INSERT:
				{
					// Any positive value works, since only the ratio m_timer / m_effect_time, here
					// 1, is used.
					m_effect_time = 1.0f;       // 一応変更可能といてぽ
					m_timer = m_effect_time;
					m_step = MoveStep.INSERT;
				}
				break;
			case MoveStep.MOVE_FIX:
				// Filling the timer makes MOVE_FIX's check pass on the next Update.
				m_effect_time = 1.0f;       // 一応変更可能といてぽ
				m_timer = m_effect_time;
				break;
			}
		}

		/// <summary>
		/// プレイヤーの座標を更新
		/// </summary>
		private void requestUpdateMyPlate()
		{
			// Runs on the global coroutine runner, not on a component of this object.
			GlobalSceneManager.StartGlobalCoroutine( updateMyPlateTask() );
		}
		private System.Collections.IEnumerator updateMyPlateTask()
		{
			//一番最後まで描画されているオブジェクトでソーシャルスコアを取得・更新
			yield return new UnityEngine.WaitForEndOfFrame();
			{
				DraveBex.AEPlayer aeBase = m_plates[ m_after_rank - 1 ].PlateBase;
				
				//ギリギリスコア
				if( string.IsNullOrEmpty(m_ranking_data.BorderMessage) == false )
				{
					// The border message layer is shown only when BorderMessage is not empty.
					DraveBex.AEFunctions.SetVisibleLayerSwitch( aeBase.composition, "SCORE_MES", true );

					//次回への備考
					AEWidget.Footage.FontFootage remarks_text = aeBase.FindTextLayer( "NEXT_SCORE__TEXT" );
					if( remarks_text != null ) { remarks_text.Text = m_ranking_data.BorderMessage; }
					AEWidget.Footage.FontFootage remarks_text2 = aeBase.FindTextLayer( "NEXT_SCORE2__TEXT" );
					if( remarks_text2 != null ) { remarks_text2.Text = LeagueScoreDisplay.getScoreString(m_ranking_data.LeftScoreForBorder, false); }
				}

				//アバターの隣のスコア
				{
					// The player's score is taken from the After list.
					AEWidget.Footage.FontFootage score_text = aeBase.FindTextLayer( "SCORE__TEXT" );
					if( score_text != null )
					{
						foreach( LeagueData.RankingData.RankingElement it in m_ranking_data.After )
						{
							if( it.UserID != System.Convert.ToInt64( m_my_user_id ) ){ continue; }
							score_text.Text = LeagueScoreDisplay.getScoreString( it.Score, false );
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// 最初は速くて、後から遅くなる線形補間
		/// </summary>
		private float CosLerp(float in_from, float in_to, float in_ratio)
		{
			// Clamped to 0..1, then eased by 0.5 - cos(πt)/2, which is slow at both ends. For
			// example, t = 0.25 gives about 0.146 and t = 0.5 gives 0.5.
			float ratio = UnityEngine.Mathf.Clamp01( in_ratio );
			float cos_ratio = 0.5f - UnityEngine.Mathf.Cos( ratio * UnityEngine.Mathf.PI ) / 2.0f;;
			return UnityEngine.Mathf.Lerp( in_from, in_to, cos_ratio );
		}

		/// <summary>
		/// プレートの順位位置を計算する( プレート順位、描画の基準となる順位、プレートの高さ )
		/// </summary>
		private float calcPlateRankOffset(float in_plate_distance, int in_base_rank, int in_plate_rank)
		{
			// A larger rank number is placed lower: with base rank 5 and plate rank 7 the result
			// is -2d.
			return -( ( in_plate_rank - in_base_rank ) * in_plate_distance );
		}
		/// <summary>
		/// プレートの移動距離を計算する( 移動前のランキング、移動後のランキング、プレートの高さ )
		/// </summary>
		private float calcPlateMoveDistance(float in_plate_distance, int in_before_rank, int in_after_rank)
		{
			//ランキング差分をかける
			return ( in_after_rank - in_before_rank ) * in_plate_distance;
		}
		/// <summary>
		/// プレートの端との距離を計算する
		/// </summary>
		private float calcRankingEdgeOffset(float in_plate_distance, int in_player_rank)
		{
			// With 3 or more members, a player at rank 1 moves everything up one slot and a player
			// at the last rank moves everything down one slot. A visible plate then stays on both
			// sides of center. Fewer members give 0.
			float edge_offset = 0;
			if( m_nb_ranking >= 3 )
			{
				//上端と一番遠ければ
				if( in_player_rank == 1 ) { edge_offset += in_plate_distance; }
				//下端と一番遠ければ
				else if( in_player_rank == m_nb_ranking ) { edge_offset -= in_plate_distance; }
			}
			return edge_offset;
		}

		/// <summary>
		/// プレートを作成：( 自分のランキング、ランキングの要素 )
		/// </summary>
		private void createRankingPlates(int in_my_rank, LeagueData.RankingData.RankingElement[] in_elements)
		{
			// プレートを削除
			foreach( RankingPlate plate in m_plates )
			{
				// The old plates are released before the rebuild.
				if( plate == null ){ continue; }
				plate.Dispose();
			}
			m_plates.Clear();
			
			// _rank counts every element, including skipped ones, so ranks follow positions in the
			// element array.
			int _rank = 1;
			foreach( LeagueData.RankingData.RankingElement it in in_elements )
			{
				// 対応するメンバーを探す
				LeagueData.RankingData.MemberData member = null;
				foreach( LeagueData.RankingData.MemberData cur_member in m_ranking_data.Members		)
				{
					// A member matches only when both UserID and CPUID are equal.
					if( cur_member.UserID == it.UserID && cur_member.CPUID == it.CPUID )
					{	// 同じメンバーを見つけた
						member = cur_member;
						break;
					}
				}
				if(	member == null	)
				{	// メンバーが見つからなかったら
					// An element with no matching member still uses up its rank number but gets no
					// plate.
					_rank += 1;
					continue;
				}

				// ランキング情報から描画に使いそうな値だけ取る
				DraveBex.AEPlayer aeBase;
				// The bar style comes from Promotion first, then Demotion, and otherwise the
				// normal bar.
				if( it.Promotion )
				{
					aeBase = DraveBex.AEItemCreator.CreateAEPlayar( DraveBex.FileSets.RESULT.SEISEKI.CompList.RANK_BAR_RED, m_screen_manager );
				}
				else if( it.Demotion )
				{
					aeBase = DraveBex.AEItemCreator.CreateAEPlayar( DraveBex.FileSets.RESULT.SEISEKI.CompList.RANK_BAR_BLUE, m_screen_manager );
				}
				else
				{
					aeBase = DraveBex.AEItemCreator.CreateAEPlayar( DraveBex.FileSets.RESULT.SEISEKI.CompList.RANK_BAR_NORMAL, m_screen_manager );
				}

				// レイヤー非表示にできるみたい
				DraveBex.AEFunctions.SetVisibleLayerSwitch( aeBase.composition, "SCORE_MES", false );
				// The promotion and demotion markers follow the element's flags.
				DraveBex.AEFunctions.SetVisibleLayerSwitch( aeBase.composition, "LEVEL_UP",   it.Promotion );
				DraveBex.AEFunctions.SetVisibleLayerSwitch( aeBase.composition, "LEVEL_DOWN", it.Demotion );

				//ですが、色々と細かい設定をしていきます。まずは名前
				aeBase.gameObject.name = "RANK " + _rank;
				// The plate loops but is paused, so it shows a still frame.
				aeBase.wrapMode = AEU.WrapMode.Loop;
				
				//静止状態
				aeBase.Pause();

				//プライオリティを初期化( 自分の物と一致するモノ以外小さく )
				if( _rank == in_my_rank )
				{
					// The player's plate draws above the other plates.
					aeBase.priority = (int)Priority.MY_BASE;
				}
				else
				{
					aeBase.priority = (int)Priority.OTHER_BASE;
				}

				//枠外部にぶら下げる場合はコンテンツサイズを固定する
				DraveBex.AEFunctions.ConnectToLayoutPivot( aeBase.gameObject, m_screen_manager, DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA );
				
				// プレートのデータを作成
				
				// 順位テキスト
				AEWidget.Footage.FontFootage rank_text = aeBase.FindTextLayer("RANK__TEXT");
				if( rank_text != null )
				{
					rank_text.Text = _rank.ToString();
					// Ranks 10 to 19 always end in "th"; otherwise the last digit decides. For
					// example, 12 gives "12th", 21 gives "21st" and 23 gives "23rd".
					if( (_rank / 10) == 1 ) { rank_text.Text += "th"; }
					else if( (_rank % 10) == 1) { rank_text.Text += "st"; }
					else if( (_rank % 10) == 2) { rank_text.Text += "nd"; }
					else if( (_rank % 10) == 3) { rank_text.Text += "rd"; }
					else { rank_text.Text += "th"; }
				}

				// ニックネーム
				AEWidget.Footage.FontFootage name_text = aeBase.FindTextLayer("NAME__TEXT");
				if( name_text != null )
				{
					name_text.Text = member.Nickname;
				}
				// スコア
				AEWidget.Footage.FontFootage score_text = aeBase.FindTextLayer("SCORE__TEXT");
				if( score_text != null )
				{
					score_text.Text = LeagueScoreDisplay.getScoreString( it.Score, false );
				}

				//プレートデータをセット
				RankingPlate plate = new RankingPlate( aeBase, _rank, it.UserID );

				//段位のテクスチャをセット
				UnityEngine.Texture dani_texture = MJM.DaniTexture.GetDaniTexture( member.Dani.daniLevel );
				// When no dani texture exists for the level, the plate has no dani image.
				if( dani_texture != null )
				{
					plate.setDaniTexture( dani_texture, m_screen_manager );
				}

				//アバターの画像をセット
				UnityEngine.Texture avatar_texture;
				// CPU entries and user id 0 use the guest image. Otherwise the parent's loaded
				// avatar is used; if it is still null, Update adds it later.
				if( it.UserID == 0 || it.CPUID != 0 )
				{
					avatar_texture = m_guest_texture;
				}
				else
				{
					avatar_texture = m_parent.getLoadedAvatarTexture(it.UserID);
				}
				if( avatar_texture != null )
				{
					plate.setAvatarTexture( avatar_texture, m_screen_manager );
				}
				
				//プレートリストへ登録
				m_plates.Add( plate );
				//ランク順位加算
				_rank += 1;
			}
			// Both sizes come from the first plate, so at least one element must match a member.
			m_plate_height    = m_plates[0].PlateBase.contentSize.y;
			// Plates are 1.2 heights apart, which leaves a gap of 0.2 heights.
			m_plate_distance  = m_plate_height * 1.2f;

			//プレートの座標を初期化
			foreach(RankingPlate plate in m_plates)
			{
				//基準順位を基に基準座標を加算
				float ranking_offset = calcPlateRankOffset( m_plate_distance, in_my_rank, plate.m_rank );
				//プレイヤーランクのプレートより下の場合は、更に加算を行う
				ranking_offset += calcRankingEdgeOffset( m_plate_distance, in_my_rank );
				//レイアウト座標更新
				plate.SetLocalOffsetY( ranking_offset );
			}
		}
	}
}
