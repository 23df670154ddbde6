/*
 * Times intervals in real seconds from one start anchor and keeps per-category totals, counts,
 * minimum and maximum, then formats them into a log string. setBeginTimeAnchor must come first;
 * until then, recordTimeFromBeginTimeAnchor does nothing. The anchor stays set after each
 * recording, so several categories can be timed from the same start. clear resets the anchor and
 * every category.
 */
using UnityEngine;

namespace ObjDisp{
	public class RecordDispRequests {
		/// <summary>
		/// Indexed by CATEGORY values, one Record for each value below MAX.
		/// </summary>
		public Record[] m_records; //m_records[RECORD_CATEGORY]
		private float m_begin_time;
		private float m_end_time;
		/// <summary>
		/// True once an anchor is set; recordings are ignored while it is false.
		/// </summary>
		private bool m_queue;

		/* 計算パフォーマンス*/
		public RecordDispRequests(){
			m_records = new Record[(int)CATEGORY.MAX];
			for( int i = 0; i < (int)CATEGORY.MAX; ++i ){
				m_records[i] = new Record();
			}
			clear();
		}
		public void clear(){
			m_begin_time = 0.0f;
			m_end_time = 0.0f;
			m_queue = false;
			for( int i = 0; i < (int)CATEGORY.MAX; ++i ){
				Record r_cat = getRecord( (CATEGORY)i );
				if( r_cat == null ){ continue; }
				r_cat.clear();
			}
		}
		public void setBeginTimeAnchor(){
			m_begin_time = Time.realtimeSinceStartup;
			m_queue = true;
		}
		public void recordTimeFromBeginTimeAnchor( CATEGORY in_category ){
			if( !m_queue ){ return; }

			// MAX only counts the categories; passing it drops the anchor, so nothing is recorded
			// until setBeginTimeAnchor is called again.
			if( in_category == CATEGORY.MAX ){ // error.
				m_queue = false;
				return; 
			}

			m_end_time = Time.realtimeSinceStartup;
			float def = m_end_time - m_begin_time;
			Record r_cat = getRecord( in_category );
			if( r_cat != null ){
				r_cat.m_total_time += def;
				r_cat.m_record_num += 1;
				r_cat.m_max = Mathf.Max( def, r_cat.m_max );
				// -1 marks a category with no sample. For samples of 0.010 and 0.030, the total is
				// 0.04, the count 2, the minimum 0.01 and the maximum 0.03, since the first sample
				// always beats the -1 start.
				if( r_cat.m_min == -1 ){ r_cat.m_min = def; }
				else r_cat.m_min = Mathf.Min( def, r_cat.m_min );
			}
		}
		public string getLogString(){
			string logstring = string.Empty;
			for( int i = 0; i < (int)CATEGORY.MAX; ++i ){
				Record r_cat = getRecord( (CATEGORY)i );
				if( r_cat == null ){ continue; }
				// Categories never recorded still have a minimum of -1 and are left out of the
				// string.
				if( r_cat.m_min < 0 ){ continue; }

				// Entries are joined by two leading spaces with no line break, for example "
				// ACTION_DAHAI: average=0.02(0.04/2) max=0.03 min=0.01".
				logstring += "  "; 
				logstring += ((CATEGORY)i).ToString(); 
				logstring += ": average="; 
				// This rounds to three decimals, so 0.012345 becomes Round(12.345)=12, which times
				// 0.001 is 0.012.
				float roundup_avg = Mathf.Round(r_cat.getAverage() * 1000 ) * 0.001f;
				logstring += roundup_avg;
				logstring += "("; 
				float roundup_tot = Mathf.Round(r_cat.m_total_time * 1000 ) * 0.001f;
				logstring += roundup_tot; 
				logstring += "/"; 
				logstring += r_cat.m_record_num .ToString();
				logstring += ") max="; 
				float roundup_max = Mathf.Round(r_cat.m_max * 1000 ) * 0.001f;
				logstring += roundup_max; 
				logstring += " min="; 
				float roundup_min = Mathf.Round(r_cat.m_min * 1000 ) * 0.001f;
				logstring += roundup_min; 
			}
			return logstring;
		}

		private Record getRecord( CATEGORY in_category ){
			Record r_cat = null;
			if( m_records != null ){
				r_cat = m_records[ (int)in_category ];
			}
			return r_cat;
		}
		//end of calc performance.

		public enum CATEGORY{
			ACTION_DAHAI = 0,
			ACTION_NAKI  = 1,
			ACTION_AGARI = 2,
			REACTION_NAKI = 3,
			REACTION_AGARI = 4,
			/// <summary>
			/// MAX is the number of real categories and the length of m_records.
			/// </summary>
			MAX = 5,
		}
		//================================
		// クラス内クラス
		//================================
		public class Record{
			public float m_total_time;
			public int m_record_num;
			public float m_min;
			public float m_max;
			public Record(){
				clear();
			}
			public void clear(){
				m_total_time = 0;
				m_record_num = 0;
				m_min = -1;
				m_max = -1;
			}
			public float getAverage(){
				// A category with no samples averages 0 instead of dividing by zero.
				if( m_record_num == 0 ){ return 0.0f; }
				return m_total_time / m_record_num;
			}
		}
	}
}//end of namespace ObjDisp
