/*
 * Helpers for league results. One loads a grade texture from Resources. LeagueNotice shows pending
 * 4-player and 3-player results stored in UserDataManager. CheckAndRequest reads both results,
 * opens a notice and deletes the stored results at once. When both results exist, the 3-player
 * notice is created only in the 4-player notice's completion callback, so the two appear one after
 * the other. m_league_notice holds the notice currently open, and IsBusy is true while it is set.
 */
using UnityEngine;

namespace MJM
{
	public static class LeagueUtil
	{

		/// <summary>
		/// Returns null for Unknown. Otherwise it loads the resource named after the enum value
		/// and returns null if that resource is absent.
		/// </summary>
		public static Texture GetLeagueGradeTexture( LeagueGrade in_grade )
		{
			if ( in_grade == LeagueGrade.Unknown )
			{
				return null;
			}

			// The resource path is built from the enum name, so each grade needs a texture named
			// exactly after its value.
			string path = "Texture/LeagueGrade/" + in_grade.ToString();
			Texture tex = Resources.Load( path, typeof( Texture ) ) as Texture;

			return tex;
		}

		/// <summary>
		/// リーグの結果表示クラス
		/// </summary>
		public static class LeagueNotice
		{
			private static bool m_is_disposed;

			public static void Init()
			{
				// Clears the flag that Dispose sets, so a queued second notice may open again.
				m_is_disposed = false;
			}

			public static void Dispose()
			{
				// Setting the flag before closing the current notice stops the chained 3-player
				// notice from being created afterwards.
				m_is_disposed = true;
				
				SafeDispose();
			}

			public static void CheckAndRequest()
			{
				PlayerLeagueResult league_result_4nin;
				PlayerLeagueResult league_result_3nin;

				UserDataManager.GetData<PlayerLeagueResult>( UserDataType.LeagueResult4nin, out league_result_4nin );
				UserDataManager.GetData<PlayerLeagueResult>( UserDataType.LeagueResult3nin, out league_result_3nin );

				// Request runs before the stored results are removed, so the notice gets the
				// result objects.
				Request( league_result_4nin, league_result_3nin );

				// 結果は表示のみして途中でゲーム終了しても結果は変更されないので削除
				if ( league_result_4nin != null )
				{
					UserDataManager.RemoveData<PlayerLeagueResult>( UserDataType.LeagueResult4nin );
				}
				if ( league_result_3nin != null )
				{
					UserDataManager.RemoveData<PlayerLeagueResult>( UserDataType.LeagueResult3nin );
				}
			}

			public static bool IsBusy
			{
				get
				{
					return ( m_league_notice != null );
				}
			}

			static private void SafeDispose()
			{
				if ( m_league_notice != null )
				{
					m_league_notice.Dispose();
					m_league_notice = null;
				}
			}

			static private void Request( PlayerLeagueResult league_result_4nin, PlayerLeagueResult league_result_3nin )
			{
				// SEロード
				if ( league_result_4nin != null || league_result_3nin != null )
				{
					DispUtil.LoadNoticeSound();
				}

				// Every notice created here uses these same two priority values.
				int base_prio = 31;
				int mask_prio = 30;

				if ( league_result_4nin != null )
				{
					if ( league_result_3nin != null )
					{
						// 4人麻雀の結果と3人麻雀の結果両方ある場合
						m_league_notice = new Menu.LeagueResultNotice( base_prio, mask_prio, league_result_4nin, false, () =>
						{
							// Clears the finished 4-player notice before the 3-player one is
							// assigned to the same field.
							SafeDispose();

							// Dispose判定がDestroyから来てるから、ここだけDisposeされてる
							if ( m_is_disposed == false )
							{
								// 順次終わったら出す
								m_league_notice = new Menu.LeagueResultNotice( base_prio, mask_prio, league_result_3nin, true, () =>
								{
									SafeDispose();
								} );
							}
						} );
					}
					else
					{
						// 4人麻雀の結果だけある場合
						m_league_notice = new Menu.LeagueResultNotice( base_prio, mask_prio, league_result_4nin, false, () =>
						{
							SafeDispose();
						} );
					}
				}
				else
				{
					// 3人麻雀の結果だけある場合
					if ( league_result_3nin != null )
					{
						m_league_notice = new Menu.LeagueResultNotice( base_prio, mask_prio, league_result_3nin, true, () =>
						{
							SafeDispose();
						} );
					}
				}
			}

			/// <summary>
			/// Null whenever no notice is open, which is what IsBusy checks.
			/// </summary>
			private static Menu.LeagueResultNotice	m_league_notice = null;

		}
	}
}
