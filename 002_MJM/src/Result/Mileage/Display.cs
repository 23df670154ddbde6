/*
 * Shows the mileage earned in a result as a one-button message dialog, whose button opens a member
 * rank info window. The constructor works out the earned and top-bonus miles and marks the display
 * finished when both are below 1, so OnEntry then builds nothing. OnEntry builds the dialog and
 * registers entry, update and exit as the next step of the inherited manager, which OnUpdate
 * advances through onUpdateSequenceManager. update counts a 10 second timer down, but pauses it
 * while the info window is open, and exit releases both UI objects.
 */
namespace Result.Mileage
{
	public class Display : MJM.SequenceAuthController.SequenceAuthController
	{
	    static readonly float MIRAGE_DEMO_WAIT_TIME = 10.0f;

	    MJM.SystemUI.MessageDialog m_dialog;
	    Menu.MemberRankInfoWindow m_info_window;

	    float m_wait_timer;

	    int m_earned_mile = 0;
	    int m_top_bonus = 0;

	    public Display(ResultParam resultParam, bool skipEnable)
	        : base(skipEnable)
	    {
	        IsFinish = false;

	        // With no mileage data both counts stay 0, so the display finishes at once.
	        MileageData mData = resultParam.mileageData;
	        if (mData != null)
	        {
	            m_top_bonus = mData.TopMileageBonus;
	            // The top bonus is taken out of the total gain. Example: BeforeMileage 100,
	            // AfterMileage 130, TopMileageBonus 10 gives 20 earned miles.
	            m_earned_mile = mData.AfterMileage - mData.BeforeMileage - m_top_bonus;
	        }

	        if (m_earned_mile < 1 && m_top_bonus < 1)
	        {
	            IsFinish = true;
	        }
	    }

	    /// <summary>
	    /// Disposes and nulls each object, so a second call from OnExit after exit does nothing.
	    /// </summary>
	    void onDispose()
	    {
	        if (m_info_window != null)
	        {
	            m_info_window.Dispose();
	            m_info_window = null;
	        }

	        if (m_dialog != null)
	        {
	            m_dialog.Dispose();
	            m_dialog = null;
	        }
	    }

	    public override void OnEntry()
	    {
	        base.OnEntry();

	        if (IsFinish) return;

	        string text = "マイル " + m_earned_mile + " 獲得";
	        if (m_top_bonus > 0)
	        {
	            text += "\n" + "TOP獲得ボーナス " + m_top_bonus + " マイル";
	        }

	        m_dialog = new MJM.SystemUI.MessageDialog(
	            text,
	            new MJM.SystemUI.MessageDialog.ButtonType[]{
	                MJM.SystemUI.MessageDialog.ButtonType.MileageRank
	            }
	        );
	        m_dialog.UseMask = false;
	        m_dialog.OnPush.AddEventListener((MJM.SystemUI.MessageDialog.ButtonType btn) =>
	        {
	            // The null check keeps repeated button presses from opening a second window while
	            // one is shown.
	            if (btn == MJM.SystemUI.MessageDialog.ButtonType.MileageRank && m_info_window == null)
	            {
	                m_info_window = new Menu.MemberRankInfoWindow();
	            }
	        });

	        manager.SetNext(entry, update, exit);
	    }

	    public override void OnExit()
	    {
	        base.OnExit();
	        onDispose();
	    }

	    public override void OnUpdate()
	    {
	        onUpdateSequenceManager();

	        // Releasing a finished window lets the button open a new one later.
	        if (m_info_window != null && m_info_window.IsFinish())
	        {
	            m_info_window.Dispose();
	            m_info_window = null;
	        }
	    }

	    protected override void onSkip(object sender)
	    {
	        IsFinish = true;
	    }

	    //----------------------------------
	    // Entry, Update, Exit
	    //----------------------------------
	    void entry()
	    {
	        m_wait_timer = MIRAGE_DEMO_WAIT_TIME;
	    }

	    bool update()
	    {
	        // The countdown is frozen while the info window is still open, so reading it never
	        // uses up the wait time.
	        if (m_info_window != null && !m_info_window.IsFinish())
	        {
	            return false;
	        }

	        m_wait_timer -= UnityEngine.Time.deltaTime;
	        if(m_wait_timer <= 0.0f)
	        {
	            return true;
	        }

	        return false;
	    }

	    bool exit()
	    {
	        onDispose();
	        IsFinish = true;
	        return true;
	    }
	    //----------------------------------
	}
}
