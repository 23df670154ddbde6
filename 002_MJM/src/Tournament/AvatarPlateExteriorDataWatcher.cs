/*
 * Tracks, per user and cache round, which pieces of avatar plate exterior data have been requested
 * but not yet received. A request adds an entry for the pair if none exists and raises the flag
 * for the requested target. A receipt clears that flag and is ignored for pairs never requested.
 * Entries are never removed here, so a pair stays tracked after all its data arrives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tournament
{
    class AvatarPlateExteriorDataWatcher
    {
		public enum WatchTarget
		{
			AvatarInfo,
			AvatarTexture,
			BgTexture,
			WakuTexture,
			SurfaceTexture,
			
			/// <summary>
			/// Count of targets, used to size the flag array; not a real target.
			/// </summary>
			Max
		}

		private class WatchingInfo
		{
			// ユーザID
			public readonly int UserID;
            public readonly int CacheRoundID;

            /// <summary>
            /// One flag per target, true while that target is awaited.
            /// </summary>
            private bool[] m_flags = new bool[(int)WatchTarget.Max];

			public WatchingInfo(int in_user_id, int in_cache_round_id)
			{
				UserID = in_user_id;
                CacheRoundID = in_cache_round_id;
			}

			public void OnWaitBegin(WatchTarget in_target)
			{
				m_flags[(int)in_target] = true;
			}

			public void OnWaitEnd(WatchTarget in_target)
			{
				m_flags[(int)in_target] = false;
			}

			public bool IsWaitingAny {
				get {
					foreach (var flag in m_flags) {
						if (flag) { return true; }
					}
					return false;
				}
			}

			public bool IsMatch(int in_user_id, int in_cache_round_id)
			{
				if (this.UserID != in_user_id) { return false; }
                if (this.CacheRoundID != in_cache_round_id) { return false; }
				return true;
			}
		}
		
		private List<WatchingInfo> m_watch_list = new List<WatchingInfo>();
		
		public AvatarPlateExteriorDataWatcher()
		{
		}

		public void OnExteriorDataRequested(int in_user_id, int in_cache_round_id, WatchTarget in_target)
		{
			// Adding only when absent keeps at most one entry per pair, so the loop below raises a
			// single flag.
			if ( this.m_watch_list.Exists(x => x.IsMatch(in_user_id, in_cache_round_id)) )
			{
			}
			else
			{
				this.m_watch_list.Add( new WatchingInfo(in_user_id, in_cache_round_id) );
			}
			
			foreach ( var item in this.m_watch_list )
			{
				if ( item.IsMatch( in_user_id, in_cache_round_id ) )
				{
					item.OnWaitBegin( in_target );
				}
			}
		}

		public void OnExteriorDataReceived(int in_user_id, int in_cache_round_id, WatchTarget in_target)
		{
			if ( this.m_watch_list.Exists( x => x.IsMatch( in_user_id, in_cache_round_id ) ) == false )
			{
				// リストに無いものを受信の場合なのでスルー
				return;
			}
			
			foreach ( var item in this.m_watch_list )
			{
				if ( item.IsMatch( in_user_id, in_cache_round_id ) )
				{
					item.OnWaitEnd( in_target );
				}
			}
		}

		public bool IsWaitingAnyExteriorData(int in_user_id, int in_cache_round_id)
		{
			foreach ( var item in this.m_watch_list )
			{
				if ( item.IsMatch( in_user_id, in_cache_round_id ) )
				{
					// Returns the first match. For example, after requesting AvatarTexture and
					// BgTexture and receiving only AvatarTexture, this stays true until BgTexture
					// arrives.
					return item.IsWaitingAny;
				}
			}
			// An untracked pair reads as not waiting.
			return false;
		}
    }
}
