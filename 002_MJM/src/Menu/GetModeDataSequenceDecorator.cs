/*
 * Wraps another menu sequence and, before letting it start, fetches the data for the chosen mode
 * from the application server and stores it for later screens. OnEntry only launches the task
 * coroutine; the coroutine sends the request, waits frame by frame for the callback, and writes
 * tickets, league data, the win-streak record and tournament data into the parent and into
 * UserDataManager. It then either runs the wrapped sequence's OnEntry and sets isTargetBegin, or
 * sets needReturnMainMenu. Those two flags gate OnUpdate, OnGUI, IsFinish and CreateNextSequence,
 * so the wrapped sequence is never updated or drawn before its entry has run.
 */
namespace Menu
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Net;
    using UnityEngine;
    using MJM;
    using MJM.Network.Playdata;
    using MJM.Sequence;
    using MJM.SystemUI;
    using MJM.Item;
    using AEWidget;
    using DraveBex;
    using Menu.Internal;

    /// <summary>
    /// チケット取得シーケンスデコレーター
    /// </summary>
    class GetModeDataSequenceDecorator : SequenceDecorator<MenuSequenceManager>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetModeDataSequenceDecorator(SequenceBase<MenuSequenceManager> target, MainModeType mainModeType, MenuSequenceManager parent)
            : base(target, parent)
        {
            // Kept in a field because the checks after the request compare against it, not against
            // the coroutine argument.
            this.mode = mainModeType;
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnEntry()
        {
            // base.OnEntry is not called here; the wrapped sequence is entered later from the
            // coroutine through callBaseOnEntry, once the server data is stored.
            this.parent.StartCoroutine(this.task(this.mode));
        }
        /// <summary>
        /// 更新
        /// </summary>
        public override void OnUpdate()
        {
            //戻り判定ならデコレーター外をブロック
            if (this.needReturnMainMenu == true)
            {
                // Once the return path is chosen, the wrapped sequence is never updated, even if
                // it was entered.
                return;
            }

            // While the request is pending the wrapped sequence has not had its OnEntry, so
            // updating it here would run it uninitialized.
            if (this.isTargetBegin == true)
            {
                base.OnUpdate();
            }
        }
        /// <summary>
        /// GUI更新
        /// </summary>
        public override void OnGUI()
        {
            //戻り判定ならデコレーター外をブロック
            if (this.needReturnMainMenu == true)
            {
                return;
            }

            if (this.isTargetBegin == true)
            {
                base.OnGUI();
            }
        }
        /// <summary>
        /// 終了判定
        /// </summary>
        public override bool IsFinish()
        {
            // Finishing at once makes the manager call CreateNextSequence, which then returns the
            // error dialog.
            if (this.needReturnMainMenu == true)
            {
                return true;
            }

            // Keeps this sequence alive while the coroutine is still waiting for the server.
            if (this.isTargetBegin == false)
            {
                return false;
            }

            return base.IsFinish();
        }

        /// <summary>
        /// タスク
        /// </summary>
        private IEnumerator task(MainModeType mainMenuType)
        {
            //チケットの消化
            this.parent.ModePlayTicket = null;
            // The ticket is cleared before the request, so a failed request leaves ModePlayTicket
            // null.
            this.parent.UsePlayTicket = true;

            // リーグ
            PlayerLeagueData league4nin = null;
            PlayerLeagueData league3nin = null;

            PlayerLeagueResult leagueResult4nin = null;
            PlayerLeagueResult leagueResult3nin = null;

            // WUP
            int? wupStraightVictories = null;

            // 大会
            TournamentV2ModeMenuData tournament_v2_ton = null;
            TournamentV2ModeMenuData tournament_v2_3ma = null;
            TournamentV2ModeMenuParam tournament_v2_param_ton = null;
            TournamentV2ModeMenuParam tournament_v2_param_3ma = null;

            // success is set only on a successful response; received is set on any response, so
            // failures still end the wait loop.
            bool success = false;
            bool received = false;

            // The callback fills the locals declared above through the closure; on failure they
            // all stay null.
            MJM.Network.ApplicationServerAPI.RequestModeData(mainMenuType, (bool success_, HttpStatusCode status_
                    , PlayTicket ticket_, bool canUseTicket_
                    , PlayerLeagueData league4nin_, PlayerLeagueData league3nin_
                    , PlayerLeagueResult leagueResult4nin_, PlayerLeagueResult leagueResult3nin_
                    , int? wupStraightVictories_
                    , TournamentV2ModeMenuData tournament_v2_ton_
                    , TournamentV2ModeMenuParam tournament_v2_param_ton_
                    , TournamentV2ModeMenuData tournament_v2_3ma_
                    , TournamentV2ModeMenuParam tournament_v2_param_3ma_) =>
            {
                // Set before the success check so the wait loop ends for failed responses as well.
                received = true;

                if (success_ == true)
                {
                    success = success_;

                    //チケット(使用済み)
                    this.parent.ModePlayTicket = ticket_;

                    //チケット使用可能かどうかの判定を保存しておく
                    //チケットを消費することが出来るかどうか
                    this.parent.CanUseTicket = canUseTicket_;

                    // リーグ4人
                    league4nin = league4nin_;
                    // リーグ3人
                    league3nin = league3nin_;

                    // リーグ4人：相対期間の成績
                    leagueResult4nin = leagueResult4nin_;
                    // リーグ3人：相対期間の成績
                    leagueResult3nin = leagueResult3nin_;

                    // WUP：最大連勝記録
                    wupStraightVictories = wupStraightVictories_;

                    // 東三
                    tournament_v2_ton = tournament_v2_ton_;
                    // 三麻
                    tournament_v2_3ma = tournament_v2_3ma_;

                    // 東三モードメニュー用パラメータ
                    tournament_v2_param_ton = tournament_v2_param_ton_;
                    // 三麻モードメニュー用パラメータ
                    tournament_v2_param_3ma = tournament_v2_param_3ma_;
                }
            });

            //通信完了待ち
            using (new BusyAuth("GetTicketSquenceDecorator", true))
            {
                // Polls once per frame; the loop ends only when the callback sets received.
                while (received == false)
                {
                    yield return null;
                }
            }

            // プレイヤープロフィールにリーグのデータを格納する
            PlayerProfileData profile;
            // The profile is written only on success and only if one is already stored; null
            // league values are written as they are.
            if (success == true && UserDataManager.GetData(UserDataType.PlayerProfile, out profile))
            {
                profile.League4nin = league4nin;
                profile.League3nin = league3nin;

                UserDataManager.SetData(UserDataType.PlayerProfile, profile);
            }

            // リーグ成績
            if (leagueResult4nin != null)
            {
                // League results are only overwritten, never removed, so a null result keeps the
                // previously stored value.
                UserDataManager.SetData(UserDataType.LeagueResult4nin, leagueResult4nin);
            }
            if (leagueResult3nin != null)
            {
                UserDataManager.SetData(UserDataType.LeagueResult3nin, leagueResult3nin);
            }

            // WUP
            if (wupStraightVictories != null)
            {
                // Unlike the league results, the streak and tournament entries are removed when
                // absent, so stale values from an earlier request don't survive.
                UserDataManager.SetData(UserDataType.DoubleupStraightVictories, wupStraightVictories.Value);
            }
            else
            {
                UserDataManager.RemoveData<int>(UserDataType.DoubleupStraightVictories);
            }

            // 大会
            if (tournament_v2_ton != null)
            {
                UserDataManager.SetData(UserDataType.TournamentV2ModeMenuDataTon, tournament_v2_ton);
            }
            else
            {
                UserDataManager.RemoveData<TournamentV2ModeMenuData>(UserDataType.TournamentV2ModeMenuDataTon);
            }
            if (tournament_v2_param_ton != null)
            {
                UserDataManager.SetData(UserDataType.TournamentV2ModeMenuParamTon, tournament_v2_param_ton);
            }
            else
            {
                UserDataManager.RemoveData<TournamentV2ModeMenuParam>(UserDataType.TournamentV2ModeMenuParamTon);
            }
            if (tournament_v2_3ma != null)
            {
                UserDataManager.SetData(UserDataType.TournamentV2ModeMenuData3ma, tournament_v2_3ma);
            }
            else
            {
                UserDataManager.RemoveData<TournamentV2ModeMenuData>(UserDataType.TournamentV2ModeMenuData3ma);
            }
            if (tournament_v2_param_3ma != null)
            {
                UserDataManager.SetData(UserDataType.TournamentV2ModeMenuParam3ma, tournament_v2_param_3ma);
            }
            else
            {
                UserDataManager.RemoveData<TournamentV2ModeMenuParam>(UserDataType.TournamentV2ModeMenuParam3ma);
            }

            // 特別モード
            {
                MJM.SpMode.SpecialModeData data;
                // For event C with a double-up setting, a missing streak record, whether from
                // failure or an empty field, sends the user back to the main menu.
                if (mode == MainModeType.OfficialEventC
                    && MJM.UserDataManager.GetData(UserDataType.EventCSetting, out data)
                    && data != null
                    && data.Doubleup != null
                    && wupStraightVictories == null)
                {
                    //当該イベントがダブルアップを持つのに連勝記録が取得できなかった場合、戻りダイアログを行う
                    this.needReturnMainMenu = true;
                }
            }
            // 大会
            if (mode == MainModeType.TournamentV2)
            {
                // Example: ton data and param present, 3ma both null gives false; ton data present
                // but ton param null, with 3ma null, stays true.
                bool hasError = true; // 少なくとも、取得できたパラメータの数が1以上出なければエラー
                if (tournament_v2_ton != null && tournament_v2_param_ton != null) hasError = false; // 東三でパラメータを取得できれば、エラーではない
                if (tournament_v2_3ma != null && tournament_v2_param_3ma != null) hasError = false; // 三麻でパラメータを取得できれば、エラーではない
                this.needReturnMainMenu = hasError; // どちらも取得できてなかったら、クエスト選択画面には遷移しない
            }

            // The wrapped sequence is entered only on this path; otherwise IsFinish returns true
            // on the next check.
            if (this.needReturnMainMenu == false)
            {
                this.callBaseOnEntry();
                this.isTargetBegin = true;
            }
        }
        /// <summary>
        /// 次のシーケンスを作成する
        /// </summary>
        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            if (this.needReturnMainMenu == true)
            {
                // Shows the communication error dialog, which then leads to a freshly created main
                // menu.
                return new MessageDialogSequence<MenuSequenceManager>("サーバーと通信できません。",
                    MainMenu.Create(this.parent), this.parent);
            }
            return base.CreateNextSequence();
        }

        // コルーチンから基底のOnEntryを呼ぶため
        [System.Diagnostics.DebuggerHidden]
        void callBaseOnEntry()
        {
            base.OnEntry();
        }

        /// <summary>データを取得するメニュー種別</summary>
        private MainModeType mode;
        /// <summary>次シーケンスに飛ぶかどうか</summary>
        private bool isTargetBegin = false;
        /// <summary>メインメニューに戻るかどうか</summary>
        private bool needReturnMainMenu = false;
    }
}
