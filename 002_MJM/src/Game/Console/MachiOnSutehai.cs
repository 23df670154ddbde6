/*
 * Collects the ron, tsumo and no-yaku wait tiles and a furiten flag for one discard tile, then
 * merges them into a per-tile display list. The add methods and setFuriten are called first, and
 * finalize must run after them to build DispMachihai. clear resets all of this state, and copyTo
 * duplicates it into another instance.
 */
using System;
using System.Collections.Generic;
using MJM;

namespace Game.Console
{
	public class MachiOnSutehai
	{
		List<DispMachi> m_disp_machi;
		MJM.PaiNum m_sutehai;
		bool m_is_furiten;

		List<MJM.PaiNum> m_ron_machihai;
		List<MJM.PaiNum> m_tsumo_machihai;
		List<MJM.PaiNum> m_yakunashi_machihai;

		/// <summary>
		/// The parameterless constructor leaves every list null, so only the PaiNum constructor
		/// yields a usable instance.
		/// </summary>
		private MachiOnSutehai()
		{
		}

		public MachiOnSutehai( MJM.PaiNum in_sutehai )
		{
			m_disp_machi	     = new List<DispMachi>();
			m_sutehai			 = in_sutehai;
			m_is_furiten		 = false;
			m_ron_machihai		 = new List<MJM.PaiNum>();
			m_tsumo_machihai	 = new List<MJM.PaiNum>();
			m_yakunashi_machihai = new List<MJM.PaiNum>();
		}

		public List<DispMachi> DispMachihai
		{
			get{
				return	m_disp_machi;
			}
		}

		public MJM.PaiNum Sutehai
		{
			get{
				return	m_sutehai;
			}
		}

		public bool IsFuriten
		{
			get{
				return	m_is_furiten;
			}
		}

		public void clear()
		{
			m_disp_machi.Clear();
			m_ron_machihai.Clear();
			m_tsumo_machihai.Clear();
			m_yakunashi_machihai.Clear();
			m_is_furiten = false;
		}

		/// <summary>
		/// Each add method skips tiles already in its list, so repeated calls with overlapping
		/// lists keep one entry per tile.
		/// </summary>
		public void addRonMachihai( List<MJM.PaiNum> in_machihai )
		{
			foreach( var n in in_machihai ) {
				if( !this.m_ron_machihai.Contains( n ) ) {		// 重複無し
					this.m_ron_machihai.Add( n );
				}
			}
		}

		public void addTsumoMachihai( List<MJM.PaiNum> in_machihai )
		{
			foreach( var n in in_machihai ) {
				if( !this.m_tsumo_machihai.Contains( n ) ) {	// 重複無し
					this.m_tsumo_machihai.Add( n );
				}
			}
		}

		public void addYakuNashiMachihai( List<MJM.PaiNum> in_machihai )
		{
			foreach( var n in in_machihai ) {
				if( !this.m_yakunashi_machihai.Contains( n ) ) {	// 重複無し
					this.m_yakunashi_machihai.Add( n );
				}
			}
		}

		public void setFuriten()
		{
			m_is_furiten = true;
		}


		/// <summary>
		/// Later passes overwrite earlier ones in work, so ron wins over tsumo-only, and tsumo-only
		/// wins over no-yaku. For example, a tile in both the tsumo and ron lists ends up DEFAULT.
		/// Each PaiNum's integer value is used as the array index and must stay below the array's
		/// length.
		/// </summary>
		public void finalize()
		{
			DispMachi.Type[] work = new DispMachi.Type[37];
			for( int i = 0; i < work.Length; ++i ) {
				work[i] = DispMachi.Type.NONE;
			}
			// 反映順が重要

			// 1,役なし
			foreach( var n in m_yakunashi_machihai ) {
				work[( int ) n] = DispMachi.Type.YAKUNASHI;
			}
			// 2,ツモのみ
			foreach( var n in m_tsumo_machihai ) {
				work[( int ) n] = DispMachi.Type.TSUMO_ONLY;
			}
			// 3,ロン
			foreach( var n in m_ron_machihai ) {
				work[( int ) n] = DispMachi.Type.DEFAULT;
			}

			// worksから作成
			for( int i = 0; i < work.Length; ++i ) {
				if( work[i] == DispMachi.Type.NONE ) {
					continue;
				}
				// Scanning by index emits entries in ascending tile order. They are appended
				// without clearing m_disp_machi, so finalize should run once per filled instance.
				DispMachi machi = new DispMachi( ( MJM.PaiNum ) i, work[i] );
				m_disp_machi.Add( machi );
			}
		}

		/// <summary>
		/// Checks the raw lists rather than DispMachihai, so the result is valid before finalize
		/// runs.
		/// </summary>
		public bool isMachiExist()
		{
			if( m_yakunashi_machihai.Count > 0 ) {
				return true;
			}
			if( m_ron_machihai.Count > 0 ) {
				return true;
			}
			if( m_tsumo_machihai.Count > 0 ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// The destination is cleared first and then given this instance's tiles. DispMachi objects
		/// are added by reference, so both instances share them.
		/// </summary>
		public void copyTo( MachiOnSutehai in_dst )
		{
			in_dst.clear();

			in_dst.m_sutehai = m_sutehai;

			foreach( var n in m_ron_machihai ) {
				in_dst.m_ron_machihai.Add( n );
			}
			foreach( var n in m_tsumo_machihai ) {
				in_dst.m_tsumo_machihai.Add( n );
			}
			foreach( var n in m_yakunashi_machihai ) {
				in_dst.m_yakunashi_machihai.Add( n );
			}

			foreach( var n in m_disp_machi ) {
				in_dst.m_disp_machi.Add( n );
			}

			in_dst.m_is_furiten = m_is_furiten;
		}
	}
}
