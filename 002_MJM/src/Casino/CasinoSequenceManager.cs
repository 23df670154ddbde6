/*
 * Base manager for a casino scene. start creates the shared casino display, loads the scene BGM
 * and SE, and launches initTask. initTask loads add-on casino sounds, waits for the casino API,
 * then polls it until a session snapshot arrives or the timeout check fires. The two init flags
 * and IsTimeout let subclasses and sequences see how far init got. sessionData holds the manager's
 * copy of the player's balances: UpdateMySpSessionData keeps it current, and onDestroy writes its
 * gold and MJ chips back to the profile. CreateInitialSequence picks the first sequence from
 * pending recovery data, calling the casino API directly.
 */
using System;
using System.Collections;
using MJM.Casino;
using CasinoDisp;
using BribeVex;
using Sound;
using UnityEngine;

namespace Casino {
    abstract class CasinoSequenceManager : MJM.Sequence.SequenceManager<CasinoSequenceManager> {
        public int ModeID { get { return Menu.CasinoPlayAuthSequence.LastAuthModeID.Value; } }
        public abstract CasinoGameRule GameRule { get; }
        public CasinoCommonDisp CasinoCommonDisp;

        bool isSceneSoundLoaded = false;
        public bool IsSceneSoundLoaded { get { return isSceneSoundLoaded; } }
        bool isInitTaskFinished = false;
        protected bool IsInitTaskFinished { get { return isInitTaskFinished; } }
        BribeVex.CasinoAPI.CheckTimeout checkTimeout;
        public bool IsTimeout = false;

        System.Action m_exit_action = null;
        /// <summary>
        /// Only the first registered action is kept, and it runs once at the end of onDestroy,
        /// after the display has been disposed.
        /// </summary>
        public void SetExitAction( System.Action in_action ) {
            if( m_exit_action != null ) {
                //2回登録はだめかな
                return;
            }
            m_exit_action = in_action; 
        }

        protected CasinoAPI.spSessionData sessionData;
        public CasinoAPI.spSessionData MySpSessionData { get { return sessionData; } }
        /// <summary>
        /// プレイヤーステータスの変動に応じて現在の遊戯データを更新する
        /// </summary>
        /// <param name="in_player_status">プレイヤーステータス</param>
        public void UpdateMySpSessionData( CasinoDisp.Defines.CasinoPlayerStatus in_player_status ) {
            //遊戯データに何も持っていない
            if( sessionData == null ) {
                return;
            }
            // A new snapshot replaces the old one. Gold, MJ chips, casino chips and casino level
            // come from the status, while the open flag, win and both limits carry over. For
            // example, a status holding 1200 gold yields a snapshot with gold 1200 and the
            // previous winLimit unchanged.
            var before = sessionData;
            var fundage = in_player_status.CurrentFundage;
            sessionData = new CasinoAPI.spSessionData( 
                before.is_open, 
                fundage.Gold, 
                fundage.MjChip, 
                fundage.CasinoChip,
                in_player_status.CasinoLevel, 
                before.win , 
                before.winLimit, 
                before.doubleupLimit );
        }


        Coroutine m_init_task = null;
        protected override void start() {
            CasinoCommonDisp = new CasinoDisp.CasinoCommonDisp( CasinoDisp.CasinoCommonDisp.Usage.CASINO_SCENE, new CasinoDisp.CasinoCommonDisp.PriorityInfo(-47, -45, -46, -46, -19));

            SoundManager.loadSceneBGM(CasinoSound.Defines.CASINO_BGM_PATH);
            SoundManager.loadSceneSE (CasinoSound.Defines.CASINO_SE_PATH);

            // The timeout check is created before the coroutine is started, since the coroutine
            // reads it on its first step when nothing before it waits.
            checkTimeout = new CasinoAPI.CheckTimeout();
            m_init_task = CoroutineBeh.StartCoroutine( initTask() ); //初期化タスク
            IsTimeout = false;
        }
        IEnumerator initTask() {
            using( var loader = new AddonSoundLoader( AddonSoundInfo.SoundGroup.CASINO ) ) {
                loader.LoadFromDLResources( AddonSoundInfo.SoundCategory.ANY_CATEGORY, SoundManager.SoundDataScope.SCENE, null );
                while( loader.IsLoading ) {
                    yield return new WaitForEndOfFrame();
                }
            }
            // Set as soon as the sounds finish loading, whether or not the session fetch later
            // succeeds or times out.
            isSceneSoundLoaded = true;

            while( GlobalSceneManager.GetCasinoAPI() == null ) {
                yield return new WaitForEndOfFrame();
            }
            var casino = GlobalSceneManager.GetCasinoAPI();
            // Polls once per frame; the assignment inside the condition leaves sessionData holding
            // the first non-null snapshot.
            while( ( sessionData = casino.GetSpSessionData() ) == null ) {
                if( checkTimeout.IsTimeout() ) {
                    //通信がタイムアウトした場合
                    IsTimeout = true;
                    // On timeout the task ends with isInitTaskFinished still false and sessionData
                    // null, so onDestroy skips the profile write.
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
            m_init_task = null;
            isInitTaskFinished = true;
        }

        protected override void onDestroy() {
            if( m_init_task != null ) {
                CoroutineBeh.StopCoroutine( m_init_task );
                m_init_task = null;
            }
            {
                MJM.PlayerProfileData player_profile;
                // Only gold and MJ chips are written back; the casino chips and level in
                // sessionData are not copied into the profile. Nothing is saved if the session
                // never arrived or the profile can't be read.
                if( sessionData != null && MJM.UserDataManager.GetData<MJM.PlayerProfileData>( MJM.UserDataType.PlayerProfile , out player_profile ) ) {
                    player_profile.Gold = sessionData.gold;
                    player_profile.MJChip = sessionData.mjchip;
                    MJM.UserDataManager.SetData<MJM.PlayerProfileData>( MJM.UserDataType.PlayerProfile, player_profile );
                }
            }
            Clear();
            if( m_exit_action != null ) {
                m_exit_action.Invoke();
            }
        }

        public void Clear()
        {
            if (CasinoCommonDisp != null)
            {
                CasinoCommonDisp.Dispose();
                CasinoCommonDisp = null;
            }
        }

        protected override MJM.Sequence.SequenceBase<CasinoSequenceManager> CreateInitialSequence() {
            var casino = GlobalSceneManager.GetCasinoAPI();
            var rec = casino.GetSpRecoveryMode();
            var jan = GlobalSceneManager.GetJanQAPI();
            var rjan = jan != null ? jan.GetSpRecoverySelnoLix() : null;

            // A pending casino recovery wins over a pending SelnoLix recovery. Both resume through
            // InitialSequence with the recorded bet rate; with neither, play starts at the bet
            // menu.
            if (rec != null) {
                SoundManager.stopPlayingBGM();
                return new InitialSequence(rec.betRate, this);
            } else if (rjan != null) {
                SoundManager.stopPlayingBGM();
                Selnolix.SelnolixSequenceManager.RequestLoadingMask();
                return new InitialSequence(rjan.betRate, this);
            }
            return BetMenu.Create(this);
        }
    }
}
