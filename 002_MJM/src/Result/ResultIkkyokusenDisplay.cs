/*
 * Plays a reward animation for a one-round mode result, picked by the reward type, and then counts
 * a gold figure up to the reward amount, with sound effects. OnUpdate runs a step machine, INIT,
 * WIN_WAIT_FADEIN, WIN_COUNTUP, WAIT_FINISH, FINISH, where m_timer is shared and set back to 0 as
 * each step advances, so it measures time spent in the current step. The skip handler registered
 * in INIT pushes the current step to its end state. OnExit releases the skip registration, every
 * sound effect and the animation player. A reward type with no animation mapping marks the display
 * finished at construction.
 */
using UnityEngine;
using AEU = DraveBex;

namespace Result
{
	public class ResultIkkyokusenDisplay : IScoreDisplay
	{
	    /// <summary>
	    /// Set only by the default branch of setAuthName or by the FINISH step, and never cleared.
	    /// </summary>
	    private bool	m_is_finish;
	    private IkkyokuData	m_args;
	    private DraveBex.AEPlayer	m_base_auth;
	    private float m_timer;

	    private Step m_step;

	    /// <summary>
	    /// Gold figure shown on screen. It starts at 0 and is clamped to RewardChip while counting.
	    /// </summary>
	    private int currentGold;

	    /// <summary>
	    /// Sound effect ids, where 0 means nothing to stop. The request callbacks set them back to
	    /// 0.
	    /// </summary>
	    private int logoSEID;
	    private int kanseiSEID;

	    /// <summary>
	    /// Id of the counting sound; 0 when none was requested or after CountSeStop.
	    /// </summary>
	    private int countSEID;

	    private DraveBex.FileManage.CompData	m_auth_name;

	    /// <summary>
	    /// Seconds the logo plays before counting starts. A skip also seeks the animation to this
	    /// time.
	    /// </summary>
	    private readonly float LOGO_DEMO_TIME = 3.0f;
	    /// <summary>
	    /// Taken off the animation's endTime, so a large count aims to end before this last stretch
	    /// of the animation.
	    /// </summary>
	    private readonly float LOGO_FADEOUT_TIME = 1.25f;
	    /// <summary>
	    /// Seconds the final figure stays on screen before FINISH.
	    /// </summary>
	    private readonly float END_WAIT_TIME = 5.0f;

	    private enum Step
	    {
	        INIT = 0,
	        WIN_WAIT_FADEIN,
	        WIN_COUNTUP,
	        WAIT_FINISH,
	        FINISH
	    }

	    public ResultIkkyokusenDisplay (IkkyokuData in_args)		// コンストラクタ
	    {
	        m_args = in_args;
	        setAuthName(m_args.RewardType);
	        m_step = Step.INIT;
	    }

	    public bool	IsFinish	// getterのみ
	    {
	        get { return m_is_finish; }
	    }

	    /// <summary>
	    /// Maps each known reward type to its animation composition. Any other type leaves
	    /// m_auth_name unset and finishes the display.
	    /// </summary>
	    void setAuthName(MJM.SpMode.SpecialModeData.IkkyokuData.RewardType rewardType)
	    {
	        switch (rewardType)
	        {
	          default:
	            m_is_finish = true;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Han1:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.HAN1;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Han2:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.HAN2;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Han3:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.HAN3;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Han4:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.HAN4;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Mangan:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.MANGAN;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Haneman:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.HANEMAN;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Baiman:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.BAIMAN;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Sanbaiman:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.BAIMAN3;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Jackpot:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.JACKPOT;
	            break;

	          case MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.SuperJackpot:
	            m_auth_name = DraveBex.FileSets.RESULT.JACKPOT.CompList.JACKPOT_SP;
	            break;
	        }
	    }

	    public	void OnEntry()							// 表示開始時のコールバック
	    {
	        // Resets only the timer and step. currentGold keeps its value.
	        m_timer = 0.0f;
	        m_step = Step.INIT;
	    }

	    public	void OnUpdate()							// 毎フレーム
	    {
	        // Added before the switch, so every step counts the frame it runs in.
	        m_timer += Time.deltaTime;

	        switch (m_step)
	        {
	            case Step.INIT:
	                m_base_auth = DraveBex.AEItemCreator.CreateAEPlayar(
	                        m_auth_name,
	                        DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.ItemMenu));
	                // ClampForever keeps the animation on its last frame after it ends, while
	                // counting and waiting go on.
	                m_base_auth.wrapMode = AEU.WrapMode.ClampForever;
	                m_base_auth.Play();
	                m_base_auth.priority = 0;

	                AEWidget.Footage.FontFootage txt_gold = m_base_auth.FindTextLayer("GET_G__TEXT");
	                if (txt_gold != null)
	                {
	                    // Shows the starting figure, 0 on first entry, with thousands separators,
	                    // e.g. 12,500G.
	                    txt_gold.Text = string.Format("{0:#,0}G", currentGold);
	                }

	                // The skip handler acts on whatever step is current when skip is pressed. In
	                // WIN_WAIT_FADEIN it sets the timer to the logo time so the next frame moves
	                // on, seeks the animation and stops the logo sounds. In WIN_COUNTUP it jumps
	                // the figure to RewardChip, so the next count frame plays the finish jingle.
	                // In WAIT_FINISH it ends the hold. INIT and FINISH are left as they are.
	                MJM.SequenceAuthController.SkipManager.SetSkip((object sender) =>
	                {
	                    switch (m_step)
	                    {
	                        case Step.INIT:
	                            break;
	                        case Step.WIN_WAIT_FADEIN:
	                            m_timer = LOGO_DEMO_TIME;
	                            if (m_base_auth != null)
	                            {
	                                m_base_auth.currentTime = LOGO_DEMO_TIME;
	                            }
	                            if (logoSEID != 0)
	                            {
	                                SoundManager.stopSE(logoSEID);
	                                logoSEID = 0;
	                            }
	                            if (kanseiSEID != 0)
	                            {
	                                SoundManager.stopSE(kanseiSEID);
	                                kanseiSEID = 0;
	                            }
	                            break;
	                        case Step.WIN_COUNTUP:
	                            currentGold = m_args.RewardChip;
	                            break;
	                        case Step.WAIT_FINISH:
	                            m_timer = END_WAIT_TIME;
	                            break;
	                    }
	                });

	                m_timer = 0.0f;
	                // The callback zeroes logoSEID, so a 0 tells the skip handler there is nothing
	                // to stop.
	                logoSEID = SoundManager.requestSceneSE(Sound.SoundDefines.RESUTL_SE_DOUBLE_UP_SUCCESS, SoundManager.SourceCategory.SE_2D, false, 0.5f,
	                    delegate ()
	                    {
	                        logoSEID = 0;
	                    }
	                );
	                // Only Jackpot and SuperJackpot get the second sound effect.
	                if (m_args.RewardType == MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Jackpot ||
	                    m_args.RewardType == MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.SuperJackpot)
	                {
	                    kanseiSEID = SoundManager.requestSceneSE(Sound.SoundDefines.TOURNAMENT_NOTICE_SE_CHAMPION, SoundManager.SourceCategory.SE_2D, false, 1.0f,
	                        delegate ()
	                        {
	                            kanseiSEID = 0;
	                        }
	                    );
	                }

	                m_step = Step.WIN_WAIT_FADEIN;
	                break;

	            case Step.WIN_WAIT_FADEIN:
	                if (m_timer < LOGO_DEMO_TIME)
	                {
	                    break;
	                }
	                // カウントアップ開始
	                m_timer = 0.0f;
	                m_step = Step.WIN_COUNTUP;
	                break;

	            case Step.WIN_COUNTUP:
	                // Speeds are gold per second scaled by this frame's deltaTime and truncated to
	                // int. At deltaTime 1/60: 250 gives 4 per frame, 750 gives 12, 6500 gives 108.
	                int normalCountSpeed = 250;
	                int maxCountSpeed = 750;
	                int superMaxCountSpeed = 6500;
	                int countSpeed = (int)(Time.deltaTime * normalCountSpeed);
	                float pitch = 1.0f;

	                // From 300 gold the speed and pitch step up, then again from 1000.
	                if (currentGold >= (normalCountSpeed + 50))
	                {
	                    countSpeed = (int)(Time.deltaTime * maxCountSpeed);
	                    pitch = 1.5f;
	                }

	                if (currentGold >= 1000)
	                {
	                    countSpeed = (int)(Time.deltaTime * superMaxCountSpeed);
	                    // Animation time left before the fade-out. If positive, the speed is
	                    // raised so the rest of the reward fits in it. Example: RewardChip 50000,
	                    // currentGold 2000, finishTime 2 s gives 24000 per second, so 400 per
	                    // frame at 1/60, which beats 108.
	                    float finishTime = (m_base_auth.endTime - LOGO_FADEOUT_TIME) - m_base_auth.currentTime;
	                    if (finishTime > 0.0f)
	                    {
	                        int adjustCountSpeed = (int)(Time.deltaTime * Mathf.CeilToInt((m_args.RewardChip - currentGold) / finishTime));
	                        countSpeed = Mathf.Max(countSpeed, adjustCountSpeed);
	                    }
	                    pitch = 2.0f;
	                }

	                // Holds the figure still for the first 2 s of counting for Jackpot and 4 s for
	                // SuperJackpot, counted from the timer reset when this step began.
	                if (m_args.RewardType == MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.Jackpot && m_timer < 2.0f)
	                {
	                    countSpeed = 0;
	                }
	                if (m_args.RewardType == MJM.SpMode.SpecialModeData.IkkyokuData.RewardType.SuperJackpot && m_timer < 4.0f)
	                {
	                    countSpeed = 0;
	                }

	                currentGold += countSpeed;
	                // Clamping keeps a large last step, or a skip, from going past the reward.
	                currentGold = Mathf.Min(currentGold, m_args.RewardChip);

	                // Starts the count sound only on frames that actually count and are not yet
	                // done.
	                if (countSEID == 0 &&
	                    countSpeed != 0 &&
	                    currentGold < m_args.RewardChip
	                )
	                {
	                    CountSeStart();
	                }

	                // Pitch is only pushed to the sound once a faster tier is reached. The 1.0
	                // default is never sent.
	                if (pitch > 1.0f &&
	                    countSEID != 0)
	                {
	                    SoundManager.changePitch_SystemSE(countSEID, pitch);
	                }

	                AEWidget.Footage.FontFootage txt = m_base_auth.FindTextLayer("GET_G__TEXT");
	                if (txt != null)
	                {
	                    txt.Text = string.Format("{0:#,0}G", currentGold);
	                }

	                if (currentGold >= m_args.RewardChip)
	                {
	                    CountSeStop();

	                    string tmpFinishSE = Sound.SoundDefines.RESUTL_SE_DOUBLE_UP_JINGLE1;
	                    // The jingle depends on the reward: 2000 or more gives JINGLE3, 250 to
	                    // 1999 gives JINGLE2 (e.g. 1500), and less gives JINGLE1.
	                    if (m_args.RewardChip >= 2000)
	                    {
	                        tmpFinishSE = Sound.SoundDefines.RESUTL_SE_DOUBLE_UP_JINGLE3;
	                    }
	                    else if (m_args.RewardChip >= 250)
	                    {
	                        tmpFinishSE = Sound.SoundDefines.RESUTL_SE_DOUBLE_UP_JINGLE2;
	                    }
	                    SoundManager.requestSceneSE(tmpFinishSE, SoundManager.SourceCategory.SE_2D, false);

	                    m_timer = 0.0f;
	                    m_step = Step.WAIT_FINISH;
	                }
	                break;

	            case Step.WAIT_FINISH:
	                if (m_timer < END_WAIT_TIME)
	                {
	                    break;
	                }

	                m_timer = 0.0f;
	                m_step = Step.FINISH;
	                break;

	            case Step.FINISH:
	                // Stays in FINISH, setting the flag again each frame until the caller leaves.
	                m_is_finish = true;
	                break;
	        }
	    }

	    public	void OnExit()							// 終了時のコールバック
	    {
	        // Called whatever step was reached, so it stops the count sound and all other effects
	        // and ends the scene BGM mute before disposing the animation.
	        MJM.SequenceAuthController.SkipManager.SkipEnd();

	        CountSeStop();
	        SoundManager.stopAllSE();
	        SoundManager.endMuteSceneBGM();

	        if (m_base_auth != null)
	        {
	            m_base_auth.Dispose();
	            m_base_auth = null;
	        }
	    }

	    public	void	OnGUI()							// GUI表示　デバッグ用
	    {

	    }

	    private void CountSeStart()
	    {
	        // A new sound is requested only when the current id is not playing, so calling this
	        // each frame does not stack sounds.
	        if (!SoundManager.isPlayingSE(countSEID))
	        {
	            // countSE再生
	            countSEID = SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SCORE_COUNT, SoundManager.SourceCategory.SE_2D, true);
	        }
	    }
	    /// <summary>
	    /// Safe to call repeatedly. It stops the sound only while an id is held.
	    /// </summary>
	    private void CountSeStop()
	    {
	        // countSEが再生中だったら削除
	        if (countSEID != 0)
	        {
	            SoundManager.stopSE(countSEID);
	            countSEID = 0;
	        }
	    }
	}
}
