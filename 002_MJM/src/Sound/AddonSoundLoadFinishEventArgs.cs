/*
 * Reports the end of an add-on sound load to listeners through the handler delegate below. The
 * report carries an error flag that is fixed at construction and the list of loaded sound info.
 */
using System;
using System.Collections.Generic;

namespace Sound
{
	public class AddonSoundLoadFinishEventArgs : EventArgs
	{
		private readonly bool m_is_error;
		/// <summary>
		/// Holds the caller's list reference as given, so later changes the caller makes to that
		/// list show through Info.
		/// </summary>
		private List<AddonSoundInfo> m_info;
		
		public AddonSoundLoadFinishEventArgs(bool in_is_error, List<AddonSoundInfo> in_info)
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
		
		public List<AddonSoundInfo> Info
		{
			get
			{
				return m_info;
			}
		}
	}
	
	public delegate void AddonSoundLoadFinishEventHandler(AddonSoundLoadFinishEventArgs in_data);
}
