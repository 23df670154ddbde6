/*
 * Reports the end of a BGM item download through the handler delegate below, carrying only an
 * error flag that is fixed at construction.
 */
using System;

namespace Sound
{
	public class BgmItemDownloadFinishEventArgs : EventArgs
	{
		private readonly bool m_is_error;
		
		public BgmItemDownloadFinishEventArgs(bool in_is_error)
		{
			m_is_error = in_is_error;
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
	}
	
	public delegate void BgmItemDownloadFinishEventHandler(BgmItemDownloadFinishEventArgs in_data);
}
