/*
 * Declares a win automatically by showing a dummy win button, then pressing it remotely after a
 * countdown unless its callback fires first. One more Update moves the step to FINISH, after which
 * isBusy returns false. If a win button is already active, the constructor returns early and sets
 * nothing.
 */
using UnityEngine;
using MJM;

namespace ObjDisp
{
	/**
	 * 進行の途中で自動的に「あがる」.
	 */
	public class AutoAgariEvent
	{
		public enum ActionType
		{
			RON,
			TSUMOAGARI,
		}

		public enum Step
		{
			WAIT_BUTTON,
			WAIT_UPDATE,
			FINISH,
		};

		Step	m_step;
		float	m_wait_timer;

		public AutoAgariEvent(ActionType in_type)
		{
			if( GameConsole.isAgariButtonActive() ){return;}

			GameConsole.closeConsoleOnAgari(true);

			if( in_type == ActionType.TSUMOAGARI )
			{
				// The second argument is true for tsumo and false for ron.
				GameConsole.reqDummyAgariButton(this.OnAgariButtonPushed, true);
			}
			else
			{
				GameConsole.reqDummyAgariButton(this.OnAgariButtonPushed, false);
			}

			// Update counts this down by frame time, so the dummy button is pressed about two
			// seconds after it appears.
			this.m_wait_timer = 2.0f;
			this.m_step = Step.WAIT_BUTTON;
		}

		public bool isBusy()
		{
			if(this.m_step == Step.FINISH){return false;}
			return true;
		}

		public void Update()
		{
			switch(this.m_step)
			{
				case Step.WAIT_BUTTON:
				{
					this.m_wait_timer -= Time.deltaTime;
					if(this.m_wait_timer <= 0){
						GameConsole.remotePushDummyAgariButton();
						this.m_step = Step.WAIT_UPDATE;
					}
				}
				break;
				
				case Step.WAIT_UPDATE:
				{
					// This step lasts exactly one Update call, so callers see isBusy true for one
					// frame after the press.
					this.m_step = Step.FINISH;
				}
				break;

				case Step.FINISH:
				{
					
				}
				break;
			}
		}

		//------------------------------------------

		private void OnAgariButtonPushed(bool flag, bool is_touched)
		{
			// Any push moves the step on, ending the countdown early.
			this.m_step = Step.WAIT_UPDATE;
		}
	}
}
