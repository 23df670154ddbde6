/*
 * Plays the result background animation on the user screen until Dispose releases it.
 */
using System;
using DraveBex;
using FileSets = DraveBex.FileSets;
using MJM;
using AEU = DraveBex;

namespace Result
{
	public class ResultRankBgDisplay : IDisposable
	{
		private AEPlayer m_bg_auth;

		public ResultRankBgDisplay()
		{
			m_bg_auth = AEItemCreator.CreateAEPlayar(FileSets.RESULT.RESULTBG.CompList.RESULT_BG, AEScreens.User);
			if (m_bg_auth != null)
			{
				m_bg_auth.wrapMode = AEU.WrapMode.ClampForever;
				m_bg_auth.Play();
				m_bg_auth.priority = 0;
				// Stretches only horizontally to ORIGINAL_MAINVIEW_WIDTH; content half that wide
				// gets scale 2.
				m_bg_auth.transform.localScale = new UnityEngine.Vector3(ScreenUtil.ORIGINAL_MAINVIEW_WIDTH / m_bg_auth.contentSize.x, 1, 1);
			}
		}

		public void Dispose()
		{
			if (m_bg_auth != null)
			{
				// Clearing the field makes a second Dispose do nothing.
				m_bg_auth.Dispose();
				m_bg_auth = null;
			}
		}
	}
}
