/*
 * Reports the end of a BGM item load through the handler delegate below. The report carries an
 * error flag and the loaded item's info, and only the constructor sets either one.
 */
using System;

namespace Sound
{
	public class BgmItemLoadFinishEventArgs : EventArgs
	{
		private readonly bool m_is_error;
		/// <summary>
		/// This field is not readonly like the error flag, but no member other than the constructor
		/// assigns it.
		/// </summary>
		private BgmItemInfo m_info;
		
		public BgmItemLoadFinishEventArgs(bool in_is_error, BgmItemInfo in_info)
		{
			m_is_error = in_is_error;
			m_info = in_info;
		}
		
		///<summary>
		///エラーが発生したか。
		///</summary>
		public bool IsError
		{
			get
			{
				return m_is_error;
			}
		}
		
		///<summary>
		///音楽情報
		///</summary>
		public BgmItemInfo Info
		{
			get
			{
				return m_info;
			}
		}
	}
	
	public delegate void BgmItemLoadFinishEventHandler(BgmItemLoadFinishEventArgs in_data);
}
