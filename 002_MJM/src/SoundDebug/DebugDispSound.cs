/*
 * Keeps the most recent 24 requested sound names, each with the frame it arrived on, and draws
 * them as rows in a debug-menu window. The constructor registers the drawing callback.
 * AddSoundName appends to the shared queue, and DispDebug reads it oldest first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SoundDebug
{
	/// =================================================================
	/// <summary>
	/// サウンド用デバッグ表示機能クラスです。
	/// </summary>
	public class DebugDispSound
	{
		/// <summary>
		/// デバッグ用表示データ
		/// </summary>
		private Queue<SoundDebugDispData> m_disp_data;

		/// <summary>
		/// デバッグ表示の登録と表示データの初期化をおこないます。
		/// </summary>
		public DebugDispSound()
		{
			DebugMenu.AddDebugDispFunc(new DebugMenu.DebugDispFunc( DispDebug ), "REQUEST SOUND DISP", false, true);

			m_disp_data = new Queue<SoundDebugDispData>();
		}

		/// =========================================================
		/// <summary>
		/// デバッグ表示をおこないます
		/// </summary>
		private void DispDebug()
		{
			GUI.Box( new Rect( 20, 20, 400, 500 ), "RequestFrame SoundName" );

			if( m_disp_data != null )
			{
				int disp_idx = 0;
				foreach( SoundDebugDispData disp_data in m_disp_data )
				{
					// フレーム数を表示する
					GUI.Label( new Rect( 30, 40 + disp_idx * 20, 400, 20 ), disp_data.request_frame.ToString() );
					// サウンドの名前を表示する
					GUI.Label( new Rect( 100, 40 + disp_idx * 20, 400, 20 ), disp_data.name );
					disp_idx++;
				}
			}
		}

		/// <summary>
		/// デバッグ表示のデータを追加します
		/// </summary>
		public void AddSoundName( string name )
		{
			m_disp_data.Enqueue( new SoundDebugDispData( Time.frameCount, name ) );
			// Names are added before the queue is trimmed. The 25th name raises the count to 25,
			// and then the oldest is dropped, so at most 24 rows are drawn, and they fit inside
			// the 500-pixel box.
			if( m_disp_data.Count > 24 )
			{
				m_disp_data.Dequeue();
			}
		}
	}

}//SoundDebug
