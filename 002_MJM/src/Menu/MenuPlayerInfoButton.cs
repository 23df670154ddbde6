/*
 * Builds and refreshes a player-info button: a member-rank button whose visual frame carries two
 * rule panels, one filled from the four-player (4nin) profile data and one from the three-player
 * (3nin) data. MenuPlayerInfoButton owns a MemberRankInfoButton, asks it to rebuild first, then
 * snaps the two panels onto that button's item and fills each with a dani texture, a league-grade
 * texture and a rating text. Visibility, pausing, per-frame updates and disposal flow down from
 * the outer class to the inner one and the panels. MemberRankInfoButton rebuilds its button only
 * when the member rank changes, and opens a league-info window after the push animation ends.
 */
using UnityEngine;
using AEU = DraveBex;

namespace Menu
{
	// プレイヤー情報周りのボタン。
	public class MenuPlayerInfoButton : System.IDisposable
	{
		public MenuPlayerInfoButton( DraveBex.AEPlayer in_base_player, AEAuthFileSet in_fileset, AEAuthScreenManager in_screen_manager )
		{
			m_base_player		= in_base_player;
			m_fileset			= in_fileset;
			m_screen_manager	= in_screen_manager;

			// Reflesh uses m_base_button with no null check, so the button has to exist before the
			// call below.
			m_base_button = new MemberRankInfoButton();

			Reflesh();
		}

		public bool IsVisible{
			get{ return is_visible; }
			set
			{
				is_visible = value;

				if (	m_base_button != null )
				{
					m_base_button.IsVisible = is_visible;
				}
				
				// Besides the rank button, the two rule panels are shown or hidden by switching
				// their videoActive flag.
				if(m_sanma_base != null){ m_sanma_base.videoActive = is_visible; }
				if(m_tonpu_base != null){ m_tonpu_base.videoActive = is_visible; }
			}
		}

		/// <summary>
		/// Releases the two rule panels first and then the rank button, setting each field to null
		/// so a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if ( m_sanma_base != null )
			{
				m_sanma_base.Dispose();
				m_sanma_base = null;
			}
			
			if ( m_tonpu_base != null )
			{
				m_tonpu_base.Dispose();
				m_tonpu_base = null;
			}
			
			if ( m_base_button != null )
			{
				m_base_button.Dispose();
				m_base_button = null;	
			}
		}

		public void Update()
		{
			if ( m_base_button != null )
			{
				m_base_button.Update();	
			}
		}

		public void Pause(bool in_flag)
		{
			if ( m_base_button != null )
			{
				m_base_button.Pause(in_flag);	
			}
		}

		// 表示リフレッシュ。
		public void Reflesh()
		{	
			// 段位。
			m_base_button.RefleshButton();

			// 4Manと3Manのタイプ
			DraveBex.AEFunctions.SnapToAELayer( m_base_player, "MRANK_BUTTON__POS", m_base_button.Button.aeItem );
			
			// The two rule panels are built only when the button's item is a PlayerBase, because
			// they are snapped onto its layers.
			if ( m_base_button.Button.aeItem as AEU.PlayerBase != null )
			{
				// 段位と同じように組み込む。
				AEU.PlayerBase	row_base = m_base_button.Button.aeItem as AEU.PlayerBase;

				{
					// Reflesh can run more than once, so any panel from an earlier call is
					// disposed before it is replaced.
					if ( m_tonpu_base != null )
					{
						m_tonpu_base.Dispose();
					}

					m_tonpu_base = createRuleBase( DraveBex.FileSets.CMN.USERDATA.CompList.DANI_4MA_WAKU );
					DraveBex.AEFunctions.SnapToAELayer( row_base, "DANI_4MA_WAKU__POS", m_tonpu_base );
				}

				{
					if ( m_sanma_base != null )
					{
						m_sanma_base.Dispose();
					}

					m_sanma_base = createRuleBase( DraveBex.FileSets.CMN.USERDATA.CompList.DANI_3MA_WAKU );
					DraveBex.AEFunctions.SnapToAELayer( row_base, "DANI_3MA_WAKU__POS", m_sanma_base );
				}

				MJM.PlayerProfileData	profile_data;
				if ( MJM.UserDataManager.GetData<MJM.PlayerProfileData>( MJM.UserDataType.PlayerProfile, out profile_data ) )
				{
					// A league that is null in the profile leaves its grade as Unknown.
					MJM.LeagueGrade	league_g = MJM.LeagueGrade.Unknown;
					if ( profile_data.League4nin != null )
					{
						league_g = profile_data.League4nin.Grade;
					}
					
					MJM.LeagueGrade	league_s = MJM.LeagueGrade.Unknown;
					if ( profile_data.League3nin != null )
					{
						league_s = profile_data.League3nin.Grade;
					}
					
					setParameterToRuleBase( m_tonpu_base, profile_data.Dani4nin, league_g, profile_data.Rating4nin );
					setParameterToRuleBase( m_sanma_base, profile_data.Dani3nin, league_s, profile_data.Rating3nin );
				}
				else
				{
					// With no profile data, both panels get KYU_9, an Unknown league and a rating
					// of 0; 0 is under the rating threshold, so the R text is emptied and the icon
					// hidden.
					setParameterToRuleBase( m_tonpu_base, new MJM.DaniData( MJM.DaniLevel.KYU_9 ), MJM.LeagueGrade.Unknown, 0 );
					setParameterToRuleBase( m_sanma_base, new MJM.DaniData( MJM.DaniLevel.KYU_9 ), MJM.LeagueGrade.Unknown, 0 );	
				}
			}
		}

		private DraveBex.AEPlayer createRuleBase( DraveBex.FileManage.CompData in_comp )
		{
			// Each panel loops, plays at once and gets priority 29, one above the 28 given to the
			// rank button.
			DraveBex.AEPlayer ret = DraveBex.AEItemCreator.CreateAEPlayar( in_comp, m_fileset, m_screen_manager );
			ret.wrapMode = AEU.WrapMode.Loop;
			ret.priority = 29;
			ret.Play();
			return ret;
		}

		private void setParameterToRuleBase( DraveBex.AEPlayer in_rule_base, MJM.DaniData in_dani, MJM.LeagueGrade in_league_grade, int in_r )
		{
			// Rが1600以上かどうかを検査。
			bool is_show_r = true;
			// The rating is shown only from 160000000 upward; any such value has at least nine
			// digits.
			if ( in_r < 160000000 )
			{
				is_show_r = false;
			}
			
			// 段位テクスチャ表記
			Texture	t = MJM.DaniTexture.GetDaniTexture( in_dani.daniLevel );
			MJM.DaniType	dani_type = MJM.DaniData.GetDaniType( in_dani.daniLevel );
			AE.ILayer 	dani_layer = null;
			// One of four layers is picked from two flags, the upper or lower dani type and
			// whether the rating is shown. Only the picked layer receives the dani texture and is
			// made visible.
			if ( !is_show_r )
			{
				if ( dani_type == MJM.DaniType.UPPER )
				{
					dani_layer = DraveBex.AEFunctions.FindLayer( in_rule_base, "HILV_NOR__POS" );
				}
				else
				{
					dani_layer = DraveBex.AEFunctions.FindLayer( in_rule_base, "LOWLV_NOR__POS" );
				}
			}
			else
			{
				if ( dani_type == MJM.DaniType.UPPER )
				{
					dani_layer = DraveBex.AEFunctions.FindLayer( in_rule_base, "HILV_R__POS" );
				}
				else
				{
					dani_layer = DraveBex.AEFunctions.FindLayer( in_rule_base, "LOWLV_R__POS" );
				}
			}
			
			in_rule_base.OverrideLayer( dani_layer, t );
			dani_layer.videoActive = true;

			//	リーグ段位
			Texture	league_grade_tex = MJM.LeagueUtil.GetLeagueGradeTexture( in_league_grade );
			// The league layer is touched only when a texture exists for the grade; otherwise it
			// stays as the panel left it.
			if ( league_grade_tex != null )
			{
				AE.ILayer	league_grade_lay = DraveBex.AEFunctions.FindLayer( in_rule_base, "LEAGUE__POS" );
				in_rule_base.OverrideLayer( league_grade_lay, league_grade_tex );
				league_grade_lay.videoActive = true;
			}

			//	レート
			AEWidget.Footage.FontFootage	r_txt_layer = in_rule_base.FindTextLayer( "RATING__TEXT" );
			
			// ドットを間に入れないと行けないので
			if ( is_show_r )
			{
				string	r = in_r.ToString();
				
				// Since a shown rating has nine or more digits, this branch always runs for it.
				// For example, 165000000 becomes "165000000", then head "1650" and tail "0",
				// giving "1650.0".
				if ( r.Length >= 5 )
				{
					string head = r.Substring( 0, 4 );
					string tail = r.Substring( 4, 1 );
					r_txt_layer.Text = string.Format( "{0}.{1}", head, tail );
				}
			}
			else
			{
				r_txt_layer.Text = string.Empty;
				
				// A hidden rating also hides the R_ICON layer, so no icon is left next to empty
				// text.
				AE.ILayer r_icon_layer = in_rule_base.composition.FindLayerByName( "R_ICON" );
				r_icon_layer.videoActive = false;
			}
		}

		private bool						is_visible = true;
		private DraveBex.AEPlayer				m_base_player;
		private AEAuthFileSet				m_fileset;
		private AEAuthScreenManager			m_screen_manager;

		private MemberRankInfoButton		m_base_button;
		/// <summary>
		/// Panel filled from the 4nin dani, league and rating.
		/// </summary>
		private DraveBex.AEPlayer				m_tonpu_base;
		/// <summary>
		/// Panel filled from the 3nin dani, league and rating.
		/// </summary>
		private DraveBex.AEPlayer				m_sanma_base;
	}

	// 会員ランクで表示するリーグ情報ボタン
	public class MemberRankInfoButton : System.IDisposable
	{
		public MemberRankInfoButton()
		{
			
		}

		public AEWidget.LoopPushPauseMarkerButton Button{
			get{ return m_button; }
		}

		public bool IsVisible{
			get{ return is_visible; }
			set
			{
				is_visible = value;

				if ( m_button != null )
				{
					m_button.Visible = is_visible;	
				}
			}
		}

		// ボタン作成、更新。
		public AEWidget.LoopPushPauseMarkerButton RefleshButton()
		{
			MJM.MemberRank	member_rank = MJM.MemberRank.Unknown;
			MJM.PlayerProfileData	profile_data;
			if ( MJM.UserDataManager.GetData<MJM.PlayerProfileData>( MJM.UserDataType.PlayerProfile, out profile_data ) )
			{
				member_rank = profile_data.MemberRank;
			}
			// If neither the three-player nor the four-player league data exists, the rank is
			// treated as Unknown, whatever the profile says.
			if ( profile_data.League3nin == null && profile_data.League4nin == null )
			{
				member_rank = MJM.MemberRank.Unknown;
			}
			
			if ( m_button != null )
			{
				// For an unchanged rank the existing button is kept and only its visibility is
				// applied again. A changed rank disposes it through clear() and builds a new one.
				if ( member_rank == m_member_rank )
				{
					m_button.Visible = is_visible;
					// 表示更新必要なし。
					return m_button;
				}
				
				clear();
			}
			
			m_member_rank = member_rank;
			
			string[] image_compname = 
			{
				"MRANK_BUTTON_BASIC",
				"MRANK_BUTTON_NORMAL",
				"MRANK_BUTTON_SILVER",
				"MRANK_BUTTON_GOLD",
				"MRANK_BUTTON_DIAMOND"
			};

			// Rank values at or beyond the array length fall back to Unknown before the array is
			// indexed.
			if ( (int)m_member_rank >= image_compname.Length )
			{
				m_member_rank = MJM.MemberRank.Unknown;
			}
			
			string compname = image_compname[(int)m_member_rank];
			
			//	各段位ボタンを作る
			if ( ! string.IsNullOrEmpty( compname ) )
			{
				m_button = new AEWidget.LoopPushPauseMarkerButton(
					"AE/CMN/USERDATA",
					compname,
					28,
					DraveBex.AEScreens.User
				);
				
				m_button.Visible = is_visible;

				// A button for the Unknown rank is made untouchable and gets no listeners.
				if ( m_member_rank == MJM.MemberRank.Unknown )
				{
					// ゲストなら触らない。
					m_button.IsTouchable = false;
				}
				else
				{
					m_button.OnPush.AddEventListener(delegate(object sender)
					{
						SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false );
					});
					
					m_button.OnPushAnimEnded.AddEventListener(delegate(object sender)
					{
						// A window is opened only when none is open, so repeated pushes do not
						// stack windows.
						if ( m_window == null )
						{
							m_window = new MenuLeagueInfoWindow( MenuLeagueInfoWindow.Mode.USER_INFO );
						}
					});
				}
			}

			return m_button;
		}

		public void Update()
		{
			// Once a window reports it has finished, it is disposed here, which lets the next push
			// open a new one.
			if ( m_window != null && m_window.IsFinish() )
			{
				m_window.Dispose();
				m_window = null;
			}
		}

		public void Dispose()
		{
			if ( m_window != null )
			{
				m_window.Dispose();
				m_window = null;
			}

			clear();
		}

		public void Pause( bool in_flag )
		{
			// Pause and resume apply only to a button that exists and is visible.
			if ( m_button != null && m_button.Visible )
			{
				if ( in_flag )
				{
					m_button.Pause();
				}
				else
				{
					m_button.Play();
				}
			}
		}

		private void clear()
		{
			if ( m_button != null )
			{
				m_button.Dispose();
				m_button = null;				
			}
			
			// Resetting the rank here lets the next RefleshButton compare against Unknown.
			m_member_rank = MJM.MemberRank.Unknown;
		}

		// ボタン
		private AEWidget.LoopPushPauseMarkerButton	m_button;
		
		// 会員ランク
		private MJM.MemberRank						m_member_rank;

		// ボタンイベント処理ポイント用
		private MenuLeagueInfoWindow				m_window;
		/// <summary>
		/// Stored on its own so that a button created later starts with the last requested
		/// visibility.
		/// </summary>
		private bool								is_visible = true;
	}
}
