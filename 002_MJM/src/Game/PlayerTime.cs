/*
 * Tracks how long the local player thinks during a turn and how much of their allotted time bank
 * is left. A static table holds think limits, a free "qualify" grace period and a bank size.
 * getMyTimeParams picks one row from replay, offline, profile rank, game mode and dan level. The
 * constructor builds per-kind limit and grace arrays from that row. Awake starts timing a Dahai,
 * Naki or Agari decision, and Update must be called each frame while active. Update advances
 * ThinkTime, raises each event at most once per Awake and pushes gauge values to GameConsole.
 * Sleep stops the timer and deducts any time used beyond the grace period from the bank.
 */
using System;
using System.Linq;
using UnityEngine;
using MJM;

namespace Game
{
    public class PlayerTime
    {
        public const float MaxTime = 60f;

        /// <summary>
        /// These three flags make Update raise each event only once between one Awake and the next;
        /// Awake clears them.
        /// </summary>
        private bool isQualifyTimeNotifyDone;
        private bool isLimitOverNotifyDone;
        private bool isAllottedTimeEmptyNotifyDone;

        public delegate void EventHandler(object sender);

        public enum ThinkKind
        {
            Dahai,
            Naki,
            Agari,
        }

        /// <summary>
        /// One row of the time table. The *TimeToSpend properties subtract the grace period, so
        /// limit = TimeToSpend + Qualify gives back the raw think time.
        /// </summary>
        private class TimeParams {
            public readonly float DahaiThinkTime;
            public readonly float NakiThinkTime;
            public readonly float AgariThinkTime;
            public readonly float Qualify;
            public readonly float MaxTime;

            public TimeParams(float in_turn_time, float in_turn_time_naki, float in_turn_time_agari, float in_qualify,
                float in_max_time)
            {
                DahaiThinkTime = in_turn_time;
                NakiThinkTime = in_turn_time_naki;
                AgariThinkTime = in_turn_time_agari;
                Qualify = in_qualify;
                MaxTime = in_max_time;
            }
            public float DahaiTimeToSpend {
                get { return DahaiThinkTime - Qualify; }
            }
            public float NakiTimeToSpend {
                get { return NakiThinkTime - Qualify; }
            }
            public float AgariTimeToSpend {
                get { return AgariThinkTime - Qualify; }
            }
        }

        public enum TimeSettings
        {
            DEFAULT,
            LONGEST,
            LONG,
            MIDDLE,
            SHORT,
            PV_SLOW,
            MAX
        }

        /// <summary>
        /// Rows are indexed by (int)TimeSettings: DEFAULT, LONGEST, LONG, MIDDLE, SHORT, PV_SLOW.
        /// That makes six rows, which matches MAX. Column order is dahai, naki, agari, qualify, max
        /// bank.
        /// </summary>
        private static readonly TimeParams[] time_params = {    //!< 持ち時間とステージの対応テーブル
			new TimeParams(10f, 10f, 5f, 3f, 40f),
			new TimeParams(10f, 10f, 5f, 3f, 40f),
			new TimeParams(10f, 10f, 5f, 2.4f, 40f),
			new TimeParams(10f, 5f, 5f, 2f, 30f),
			new TimeParams(10f, 5f, 5f, 1.6f, 30f),
			new TimeParams(12f, 12f, 12f, 3f, 60f)
		};

        /// <summary>自身の持ち時間</summary>
        public static float MyMaxTime
        {
            get
            {
                return getMyTimeParams().MaxTime;
            }
        }

        public static float MyMaxGaugeTime
        {
            get
            {
                // Largest per-turn think time in the current row; with the LONGEST row, max(10,
                // 10, 5) = 10.
                return Mathf.Max(getMyTimeParams().DahaiThinkTime,
                    getMyTimeParams().NakiThinkTime,
                    getMyTimeParams().AgariThinkTime
                );
            }
        }

        /// <summary>
        /// 切り替え可能なTimeParamsを返す関数
        /// 四麻ユーザーが三麻にいったら三麻ユーザーになる
        /// </summary>
        /// <returns>The my time parameters.</returns>
        private static TimeParams getMyTimeParams() {
            // Checks run in order and the first match wins. Replay, offline mode, a missing
            // profile and Diamond rank all get the LONGEST row before the slow-game and dan-level
            // checks are reached. The DEFAULT row is never returned here.
            if(BribeVex.SpAPI.IsReplayGSE()) {
                return time_params[(int) TimeSettings.LONGEST];
            }
            //オフラインなら ダイヤ同様最長持ち時間
            if (GameModeUtil.IsOfflineMode()) {
                return time_params[(int) TimeSettings.LONGEST];
            }

            PlayerProfileData profile;
            if (!UserDataManager.GetData (UserDataType.PlayerProfile, out profile)) {
                return time_params[(int) TimeSettings.LONGEST];
            }

            if (profile.MemberRank == MemberRank.Diamond) {
                return time_params[(int) TimeSettings.LONGEST];
            }
            if (
                GameModeUtil.CurrentGameModeAttribute == GameModeAttribute.SlowGame
            ) {
                return time_params[(int) TimeSettings.PV_SLOW];
            }
            // The four-player dan level is used unless the current mode is three-player, in which
            // case the three-player dan level replaces it.
            DaniLevel dani = profile.Dani4nin.daniLevel;
            if (GameModeUtil.IsSanma(GameModeUtil.CurrentGameMode)) {
                dani = profile.Dani3nin.daniLevel;
            }
            // The thresholds are checked from lowest to highest, so levels below KYU_5 get
            // LONGEST, those up to DAN_1 get LONG, those up to DAN_5 get MIDDLE, and the rest get
            // SHORT.
            if (dani < DaniLevel.KYU_5) {
                return time_params[(int) TimeSettings.LONGEST];
            }
            if (dani < DaniLevel.DAN_1) {
                return time_params[(int) TimeSettings.LONG];
            }
            if (dani < DaniLevel.DAN_5) {
                return time_params[(int) TimeSettings.MIDDLE];
            }
            return time_params[(int) TimeSettings.SHORT];
        }
        
        #region Members



        public bool IsActive { get; private set; }

        public ThinkKind Kind { get; private set; }

        public bool IsQualifyTime
        {
            get
            {
                // True while the active timer is still inside the grace period, in which no bank
                // time is spent.
                return (this.IsActive) ? (this.ThinkTime <= currentQualifySec) : false;
            }
        }

        public bool IsLimitOver
        {
            get
            {
                return (this.IsActive) ? (this.ThinkTime >= currentLimitSec) : false;
            }
        }

        public float AllottedTime
        {
            get
            {
                // Only think time beyond the grace period is charged. With a bank of 40, a grace
                // of 3 and ThinkTime 7, spent is 4 and AllottedTime is 36. The result can go below
                // zero while active, and Update treats that as the bank being empty.
                var spent_time = (this.ThinkTime <= currentQualifySec) ? 0 : this.ThinkTime - currentQualifySec;
                return allottedSec - spent_time;
            }
        }

        public float ThinkTime { get; private set; }

        public float RemainTime { get; private set; }

        /// <summary>
        /// Static, so setting it pauses ThinkTime updates for every PlayerTime instance.
        /// </summary>
        public static bool IsTimeStop { get; set; }

        private float allottedSec { get; set; }
        private float awakeSec { get; set; }
        private float[] limitSec { get; set; }
        private float currentLimitSec { get; set; }
        private float[] qualifySec { get; set; }
        private float currentQualifySec { get; set; }
        #endregion

        #region Events

        public event EventHandler QualifyTimeEnd;
        public event EventHandler LimitTimeEnd;
        public event EventHandler AllottedTimeEmpty;

        #endregion

        public PlayerTime() : this(MaxTime)
        {
        }
        public PlayerTime(float myAllottedTime)
        {
            // The bank is capped at the current row's MaxTime. With the LONGEST row, new
            // PlayerTime(60) stores 40.
            this.allottedSec = Math.Min(myAllottedTime, MyMaxTime);
            float qualify = getMyTimeParams().Qualify;
            float dahaiTime1 = getMyTimeParams().DahaiTimeToSpend;
            float dahaiTime2 = getMyTimeParams().NakiTimeToSpend;
            float agariTime = getMyTimeParams().AgariTimeToSpend;
            limitSec = new float[Enum.GetValues(typeof(ThinkKind)).Length];
            // Adding the grace period back gives the raw think time. For LONGEST, dahai is (10 -
            // 3) + 3 = 10.
            limitSec[(int)ThinkKind.Dahai] = dahaiTime1 + qualify;
            limitSec[(int)ThinkKind.Naki] = dahaiTime2 + qualify;
            limitSec[(int)ThinkKind.Agari] = agariTime + qualify;
            qualifySec = new float[Enum.GetValues(typeof(ThinkKind)).Length];
            qualifySec[(int)ThinkKind.Dahai] = qualify;
            qualifySec[(int)ThinkKind.Naki] = qualify;
            qualifySec[(int)ThinkKind.Agari] = qualify;
            // Until the first Awake, the Dahai limit and grace are current, so the gauge starts
            // from a dahai turn.
            this.currentLimitSec = limitSec[(int)ThinkKind.Dahai];
            this.currentQualifySec = qualifySec[(int)ThinkKind.Dahai];
            resetTimeGaugeParam (this.allottedSec);
        }

        public void Awake(ThinkKind kind)
        {
            // A second Awake while active is ignored, so Kind, start time and flags from the first
            // call stay in force until Sleep.
            if (!this.IsActive)
            {
                this.Kind = kind;
                // The start is recorded in unscaled real time, so Unity's time scale does not
                // affect think time.
                awakeSec = Time.realtimeSinceStartup;
                this.ThinkTime = 0f;
                isQualifyTimeNotifyDone = false;
                isLimitOverNotifyDone = false;
                isAllottedTimeEmptyNotifyDone = false;
                currentLimitSec = limitSec[(int)this.Kind];
                currentQualifySec = qualifySec[(int)this.Kind];
                if (this.Kind == ThinkKind.Agari)
                {
                    var agariTime = getMyTimeParams().AgariThinkTime;
                    // When the bank plus grace cannot cover the full agari time, the grace is
                    // stretched so the total limit still equals agari time. For example, a bank of
                    // 1, a grace of 3 and an agari time of 5 give 4 < 5, so the limit becomes 5
                    // and the grace becomes 4, and only the final second draws on the bank.
                    if (allottedSec + currentQualifySec < agariTime)
                    {
                        currentLimitSec = agariTime;
                        currentQualifySec = agariTime - allottedSec;
                    }
                }
                this.IsActive = true;
                AwayFromKeyboardWatcher.IsAwaken = true;
            }
            else
            {
            	if( BribeVex.SpAPI.IsReplayGSE() || BribeVex.SpAPI.IsRecoveryMode() ) {
            		return;
            	}
            }
        }

        public void Sleep()
        {
            if (IsActive)
            {
                this.IsActive = false;
                AwayFromKeyboardWatcher.IsAwaken = false;
                // Only time past the grace period is deducted, and the bank is clamped at zero.
                // Kind goes back to Dahai and the gauge is reset to match.
                if (ThinkTime > currentQualifySec)
                {
                    allottedSec -= this.ThinkTime - currentQualifySec;
                    if (allottedSec < 0f)
                    {
                        allottedSec = 0f;
                    }
                }
                ThinkTime = 0f;
                Kind = ThinkKind.Dahai;
                resetTimeGaugeParam (this.allottedSec);
            }
        }

        public void Update()
        {

            if (IsActive)
            {
                if (IsTimeStop == false) {
                    // Elapsed time is measured from the Awake timestamp and capped at the current
                    // limit, so ThinkTime never exceeds currentLimitSec.
                    ThinkTime = Time.realtimeSinceStartup - awakeSec;
                    ThinkTime = Mathf.Min (currentLimitSec, ThinkTime);
                }

                // The grace event needs ThinkTime to be strictly greater than the grace, while the
                // limit event fires once ThinkTime equals the limit. Because ThinkTime is capped
                // at the limit, equality is what triggers it.
                if (false == isQualifyTimeNotifyDone && ThinkTime > currentQualifySec)
                {
                    if (QualifyTimeEnd != null)
                        QualifyTimeEnd(this);
                    isQualifyTimeNotifyDone = true;
                }

                if (false == isLimitOverNotifyDone && ThinkTime >= currentLimitSec)
                {
                    if (LimitTimeEnd != null)
                        LimitTimeEnd(this);
                    isLimitOverNotifyDone = true;
                }

                // AllottedTime goes negative only when the time past the grace period exceeds the
                // remaining bank.
                if (false == isAllottedTimeEmptyNotifyDone && this.AllottedTime < 0)
                {
                    if (AllottedTimeEmpty != null)
                        AllottedTimeEmpty(this);
                    isAllottedTimeEmptyNotifyDone = true;
                }
                    
                updateTimeGaugeParam (allottedSec, currentLimitSec, AllottedTime, ThinkTime, currentQualifySec);
            }
        }
        
        private void updateTimeGaugeParam( float in_initial_rest_time, float in_think_time_max, float in_rest_time,
            float in_think_time, float in_qualify_time )
        {
            // The gauge turns on the alert when the remaining bank, clamped at zero, is under 10.
            var initialRestTime = Mathf.Max (in_initial_rest_time, 0);
            var restTime = Mathf.Max (in_rest_time, 0);

            bool alert_enable_flg = false;
            if (restTime < 10) {
                alert_enable_flg = true;
            }

            // Total turn time is the limit or bank plus grace, whichever is smaller. With a limit
            // of 10, a bank of 40 and a grace of 3, the total is 10. At think time 4 the remaining
            // player time is 6, and playerTime is 10 - 3 = 7.
            var total_time = Mathf.Min (in_think_time_max, initialRestTime + in_qualify_time);
            var player_time_remain = Mathf.Max( total_time - in_think_time, 0 );
            var playerTime = total_time - in_qualify_time;
            // With zero think time, as on reset, RemainTime keeps its previous value.
            if (in_think_time != 0) {
                this.RemainTime = total_time - ThinkTime;
                if(this.RemainTime < 0f) {
                    this.RemainTime = 0;
                }
            }

            GameConsole.setTimeGaugeParam( restTime, player_time_remain, playerTime, alert_enable_flg, MyMaxGaugeTime );
        }

        /// <summary>
        /// Shows an idle dahai turn: a full bank, the dahai limit and grace, and no think time.
        /// </summary>
        private void resetTimeGaugeParam( float in_rest_time ){
            var kind = (int)ThinkKind.Dahai;
            updateTimeGaugeParam (in_rest_time, limitSec[kind], in_rest_time, 0, qualifySec [kind]);
        }
    }
}
