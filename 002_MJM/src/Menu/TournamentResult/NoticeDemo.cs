/*
 * Plays the tournament result notice as one global coroutine that runs up to four parts in order:
 * the stage result animation with timed sound effects, an earned-chip report, a versus screen
 * against a pro opponent with rank countdowns, and a second chip report for VsChip. Each part
 * creates AEPlayer animations on the menu screen, waits frame by frame until they stop playing or
 * a standalone skip button is pushed, and then disposes them. The countdown tables map an index
 * from 1 to 20 to a composition. CreateRankAuthTable turns both ranks into two queues, and
 * StartCountdownAuth drains them one composition at a time. Callers poll IsFinished, and Dispose,
 * called at the end of the coroutine or from outside, stops the coroutine and sets the finished
 * flag that later parts check.
 */
using FileSets = DraveBex.FileSets;
using FileManage = DraveBex.FileManage;
namespace Menu.TournamentResult
{
    using AEU = DraveBex;
    using DraveBex;
    using MJM;
    using MJM.Network;
    using Prj;
    using Sound;
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using Tournament;
    using UnityEngine;

    //=============================================
    // 表彰演出
    //=============================================
    public partial class NoticeDemo : IDisposable
    {
        // CDテーブル
        private static readonly FileManage.CompData[] m_normal_cd_data = new FileManage.CompData[]
        {
            FileSets.MENU.TOUR_KEKKA.CompList.CD01,
            FileSets.MENU.TOUR_KEKKA.CompList.CD01,FileSets.MENU.TOUR_KEKKA.CompList.CD02,FileSets.MENU.TOUR_KEKKA.CompList.CD03,FileSets.MENU.TOUR_KEKKA.CompList.CD04,FileSets.MENU.TOUR_KEKKA.CompList.CD05,
            FileSets.MENU.TOUR_KEKKA.CompList.CD06,FileSets.MENU.TOUR_KEKKA.CompList.CD07,FileSets.MENU.TOUR_KEKKA.CompList.CD08,FileSets.MENU.TOUR_KEKKA.CompList.CD09,FileSets.MENU.TOUR_KEKKA.CompList.CD10,
            FileSets.MENU.TOUR_KEKKA.CompList.CD11,FileSets.MENU.TOUR_KEKKA.CompList.CD12,FileSets.MENU.TOUR_KEKKA.CompList.CD13,FileSets.MENU.TOUR_KEKKA.CompList.CD14,FileSets.MENU.TOUR_KEKKA.CompList.CD15,
            FileSets.MENU.TOUR_KEKKA.CompList.CD16,FileSets.MENU.TOUR_KEKKA.CompList.CD17,FileSets.MENU.TOUR_KEKKA.CompList.CD18,FileSets.MENU.TOUR_KEKKA.CompList.CD19,FileSets.MENU.TOUR_KEKKA.CompList.CD20
        };
        /// <summary>
        /// Win-side countdown table, laid out like the normal table: index 0 repeats WIN_CD01 so
        /// that index i holds WIN_CDi for i from 1 to 20, and CreateRankAuthTable indexes it
        /// directly with the countdown value.
        /// </summary>
        private static readonly FileManage.CompData[] m_win_cd_data = new FileManage.CompData[]
        {
            FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD01,
            FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD01,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD02,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD03,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD04,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD05,
            FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD06,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD07,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD08,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD09,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD10,
            FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD11,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD12,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD13,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD14,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD15,
            FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD16,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD17,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD18,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD19,FileSets.MENU.TOUR_KEKKA.CompList.WIN_CD20
        };
        /// <summary>
        /// Lose-side countdown table, with the same layout of 21 entries where index i holds
        /// LOSE_CDi; in CreateRankAuthTable a side only ever takes the single entry at its own
        /// clamped rank from this table.
        /// </summary>
        private static readonly FileManage.CompData[] m_lose_cd_data = new FileManage.CompData[]
        {
            FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD01,
            FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD01,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD02,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD03,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD04,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD05,
            FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD06,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD07,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD08,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD09,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD10,
            FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD11,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD12,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD13,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD14,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD15,
            FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD16,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD17,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD18,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD19,FileSets.MENU.TOUR_KEKKA.CompList.LOSE_CD20
        };

        // 優先度オフセット
        private static readonly int m_prio_ofs_avatar = 1;              // アバタープレート
        /// <summary>
        /// These offsets are added to base_prio, so with base_prio 31 the avatar plates sit at 32
        /// and the countdown, win/lose and lightning players all sit at 33, above the base
        /// composition they are snapped into.
        /// </summary>
        private static readonly int m_prio_ofs_cd = 2;                  // CD (AEで指定したレイヤーのため値少なめ)
        /// <summary>
        /// Applied to the STAGE_WIN or STAGE_LOSE player that is snapped to the WIN_LOSE__POS
        /// layer.
        /// </summary>
        private static readonly int m_prio_ofs_win = 2;                 // 勝敗 (AEで指定したレイヤーのため値少なめ)
        /// <summary>
        /// Applied to the VS_INAZMA player that is snapped to the VS_INAZMA__POS layer.
        /// </summary>
        private static readonly int m_prio_ofs_inzm = 2;                // いなずま (AEで指定したレイヤーのため値少なめ)

        // CDパターン
        private static readonly int m_cd_start_max = 20;                // カウントダウン数値(最大)
        /// <summary>
        /// This is the lowest count any countdown starts from; CreateRankAuthTable raises it to the
        /// larger clamped rank, so ranks 3 and 7 start at 12 while rank 15 starts at 15. The upper
        /// bound above must stay below the length of the tables, which is 21.
        /// </summary>
        private static readonly int m_cd_start_def = 12;                // カウントダウン数値(基準値) 演出的に別れてるか怪しくなるので長めに

        // 演出中フラグ
        private bool m_is_finished;
        
        // CDタイプ
        enum CountDownType
        {
            /// <summary>
            /// GetCountDownType picks the type by which table a composition belongs to, and the
            /// type only chooses which sound StartCountdownAuth plays.
            /// </summary>
            Normal, // 通常速度
            Win,    // CD早い
            Lose,   // CD遅い
        }

        //-----------------------------------------
        // コルーチン
        private IEnumerator m_demo_task;
        //-----------------------------------------
        public NoticeDemo(Args in_args)
        {
            // The iterator is kept so that Dispose can stop this exact coroutine if it is called
            // from outside before the demo completes.
            this.m_demo_task = this.DemoTask(in_args);
            // Work starts as soon as the object is built. The caller does not need to call
            // anything else and only watches IsFinished.
            GlobalSceneManager.StartGlobalCoroutine(this.m_demo_task);
        }

        /// <summary>
        /// Becomes true only through Dispose, which runs either at the natural end of DemoTask or
        /// when an outside caller stops the demo.
        /// </summary>
        public bool IsFinished { get { return this.m_is_finished; } }

        /// <summary>
        /// The steps run in a fixed order, and every step after the first is gated by the finished
        /// flag and its own input: EarnedChip &gt; 0, ProUserID != 0, VsChip &gt; 0. All four steps
        /// reuse the local main_auth and the priority base_prio.
        /// </summary>
        private IEnumerator DemoTask(Args in_args)
        {
            // 共通パラメータ
            int base_prio = 31;

            // 勝敗演出
            var comp_list = new List<Prj.Tuple<StageID, StageResult, FileManage.CompData>>()
            {
                TupleUtil.Make(StageID.Stage1    , StageResult.GiveUp, FileSets.MENU.TOUR_KEKKA.CompList.STAGE01_GIVEUP),
                TupleUtil.Make(StageID.Stage1    , StageResult.Lose  , FileSets.MENU.TOUR_KEKKA.CompList.STAGE01_LOSE),
                TupleUtil.Make(StageID.Stage1    , StageResult.Win   , FileSets.MENU.TOUR_KEKKA.CompList.STAGE01_WIN),
                TupleUtil.Make(StageID.Stage2    , StageResult.GiveUp, FileSets.MENU.TOUR_KEKKA.CompList.STAGE02_GIVEUP),
                TupleUtil.Make(StageID.Stage2    , StageResult.Lose  , FileSets.MENU.TOUR_KEKKA.CompList.STAGE02_LOSE),
                TupleUtil.Make(StageID.Stage2    , StageResult.Win   , FileSets.MENU.TOUR_KEKKA.CompList.STAGE02_WIN),
                TupleUtil.Make(StageID.Stage3    , StageResult.GiveUp, FileSets.MENU.TOUR_KEKKA.CompList.STAGE03_GIVEUP),
                TupleUtil.Make(StageID.Stage3    , StageResult.Lose  , FileSets.MENU.TOUR_KEKKA.CompList.STAGE03_LOSE),
                TupleUtil.Make(StageID.Stage3    , StageResult.Win   , FileSets.MENU.TOUR_KEKKA.CompList.STAGE03_WIN),
                TupleUtil.Make(StageID.Final     , StageResult.GiveUp, FileSets.MENU.TOUR_KEKKA.CompList.STAGE04_GIVEUP),
                TupleUtil.Make(StageID.Final     , StageResult.Lose  , FileSets.MENU.TOUR_KEKKA.CompList.STAGE04_RANK),   // 勝敗なしで特別演出
                TupleUtil.Make(StageID.Final     , StageResult.Win   , FileSets.MENU.TOUR_KEKKA.CompList.STAGE04_WIN),
            };
            // Shared by every step below. Each step assigns it in a using statement, so the player
            // created for that step is disposed when the step's block ends.
            AEPlayer main_auth = null;

            // When no pair of stage and result matches, the first step is skipped entirely and the
            // demo moves on to the chip report. Only the first match is used.
            var matches = comp_list.FindAll(x => x.Item1 == in_args.Stage && x.Item2 == in_args.Result );
            if( matches.Count > 0 )
            {
                // For the Final stage with a Lose result, this is the rank composition, which gets
                // its text filled in just below.
                FileManage.CompData comp = matches[0].Item3;

                // WrapMode.Once lets playState leave Playing when the animation ends, and the
                // waiting loop at the end of this block relies on that.
                using( main_auth = AEItemCreator.CreateAEPlayar(comp, AEScreens.ItemMenu) )
                {
                    main_auth.priority = base_prio;
                    main_auth.wrapMode = AEU.WrapMode.Once;
                    main_auth.Play();

                    // テキスト
                    if( (string)comp == (string)FileSets.MENU.TOUR_KEKKA.CompList.STAGE04_RANK)
                    {
                        // The text layer may be missing from the composition, so it is
                        // null-checked before use.
                        var rankText = main_auth.FindTextLayer("RANK__TEXT");
                        if( rankText != null )
                        {
                            // For example, MyRank 3 produces "3位".
                            rankText.Text = in_args.MyRank.ToString() + "位";
                        }
                    }

                    // スイッチ
                    {
                        // Exactly one of the two switches is turned on for Tonpu or Sanma. For any
                        // other type, both are turned off.
                        var comp2 = main_auth.composition;

                        AEFunctions.SetVisibleLayerSwitch(comp2, "TON", in_args.Type == TournamentV2Type.Tonpu);
                        AEFunctions.SetVisibleLayerSwitch(comp2, "3MA", in_args.Type == TournamentV2Type.Sanma);
                    }

                    // 効果音
                    if( in_args.Stage == StageID.Final )
                    {
                        // The waits add up from the start of playback, so the Final win sounds
                        // fire at 1.5, 2.0, 2.75 and 3.5 seconds. These times are tuned against
                        // the animation rather than against any marker.
                        if( in_args.Result == StageResult.Win)
                        {
                            yield return new WaitForSeconds(1.5f);
                            SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_JINGLE, SoundManager.SourceCategory.SE_2D);
                            yield return new WaitForSeconds(0.5f);
                            SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_HIT, SoundManager.SourceCategory.SE_2D);
                            yield return new WaitForSeconds(0.75f);
                            SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_RANKED, SoundManager.SourceCategory.SE_2D);
                            yield return new WaitForSeconds(0.75f);
                            SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_CHAMPION, SoundManager.SourceCategory.SE_2D);
                        }
                        else if( in_args.Result == StageResult.Lose)
                        {
                            // The Final loss shows the rank composition, with the jingle at 1.0
                            // seconds and the ranked sound at 2.0 seconds.
                            yield return new WaitForSeconds(1.0f);
                            SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_JINGLE, SoundManager.SourceCategory.SE_2D);
                            yield return new WaitForSeconds(1.0f);
                            SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_RANKED, SoundManager.SourceCategory.SE_2D);
                        }
                        else
                        {
                            // Any other result, such as GiveUp, only plays the keep sound at 0.5
                            // seconds.
                            yield return new WaitForSeconds(0.5f);
                            SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_KEEP, SoundManager.SourceCategory.SE_2D);
                        }
                    }
                    else
                    {
                        // A non-Final win plays the jingle at 2.0 seconds and a hit at 2.5
                        // seconds. Stage3 then adds a second hit at 3.25 and the class-up sound at
                        // 4.0. Stage1 and Stage2 play class-up at 2.9.
                        if( in_args.Result == StageResult.Win)
                        {
                            yield return new WaitForSeconds(2.0f);
                            SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_JINGLE, SoundManager.SourceCategory.SE_2D);
                            yield return new WaitForSeconds(0.5f);
                            SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_HIT, SoundManager.SourceCategory.SE_2D);
                            if(in_args.Stage == StageID.Stage3)
                            {
                                yield return new WaitForSeconds(0.75f);
                                SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_HIT, SoundManager.SourceCategory.SE_2D);
                                yield return new WaitForSeconds(0.75f);
                                SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_CLASSUP, SoundManager.SourceCategory.SE_2D);
                            }
                            else
                            {
                                yield return new WaitForSeconds(0.4f);
                                SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_CLASSUP, SoundManager.SourceCategory.SE_2D);
                            }
                        }
                        else if( in_args.Result == StageResult.Lose)
                        {
                            // A non-Final loss waits longer than a give-up (1.5 against 0.5
                            // seconds) before the same keep sound.
                            yield return new WaitForSeconds(1.5f);
                            SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_KEEP, SoundManager.SourceCategory.SE_2D);
                        }
                        else
                        {
                            yield return new WaitForSeconds(0.5f);
                            SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_KEEP, SoundManager.SourceCategory.SE_2D);
                        }
                    }

                    // 再生を待つ
                    while( main_auth != null && main_auth.playState == PlayState.Playing ){ yield return new WaitForEndOfFrame(); }
                }
            }

            // チップ数報告
            if(!this.m_is_finished && in_args.EarnedChip > 0)
            {
                // スキップ用専用ボタン
                MJM.StandAloneSkipButton skip_button = null;
                // The same chip composition is used again in the VsChip step further down, with
                // the same layer logic.
                using( main_auth = AEItemCreator.CreateAEPlayar(FileSets.MENU.TOUR_KEKKA.CompList.CHIP, AEScreens.ItemMenu) )
                {
                    main_auth.priority = base_prio;
                    main_auth.wrapMode = AEU.WrapMode.Once;
                    main_auth.Play();

                    // 枚数とレイヤー
                    bool is_disp_50chip = (in_args.EarnedChip >= 1000);
                    // Exactly one of the two chip layers is shown. For example, 999 chips shows
                    // CHIP01 and 1000 chips shows CHIP50.
                    AEFunctions.FindLayer(main_auth, "CHIP50").videoActive = is_disp_50chip;
                    AEFunctions.FindLayer(main_auth, "CHIP01").videoActive = (!is_disp_50chip);
                    // The pattern match with a null check lets a composition without the text
                    // layer still play.
                    if(main_auth.FindTextLayer("CHIP__TEXT") is var num_text && num_text != null)
                    {
                        num_text.Text = in_args.EarnedChip.ToString();    // ロケールに埋め込まれているので中身自体は何であってもいい
                    }
                    
                    // The chip sound is requested once, right after playback starts, with no
                    // delay.
                    SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_CHIP, SoundManager.SourceCategory.SE_2D);

                    // The flag is captured by the listener's closure. It can only change between
                    // frames while the coroutine is suspended, so the waiting loop sees a push on
                    // its next check.
                    bool is_skipped = false;
                    // The button is created at base_prio on the System screen, so it is kept
                    // separate from the menu items being skipped.
                    skip_button = new StandAloneSkipButton(base_prio, AEFunctions.GetAEManager(DraveBex.AEScreens.System));
                    skip_button.OnPushAnimEnded.AddEventListener( (object sender) => { is_skipped = true; } );

                    // 再生を待つ
                    while( main_auth != null && main_auth.playState == PlayState.Playing && !is_skipped ){ yield return new WaitForEndOfFrame(); }

                    // The skip button is released here inside the using block, before main_auth is
                    // disposed.
                    if(skip_button != null)
                    {
                        skip_button.Dispose();
                    }
                }
            }

            // 対戦相手報告
            if(!this.m_is_finished && in_args.ProUserID != 0 )
            {
                // These two lists are queues of compositions that are played front to back.
                // StartCountdownAuth removes the head each time it starts one, and the countdown
                // loop ends when both are empty.
                var mycd_list = new List<FileManage.CompData>();    // 主のCDデータ配列
                var prcd_list = new List<FileManage.CompData>();    // 対戦相手のCDデータ配列
                // These players are created and released outside the using statement, so each one
                // must go through DisposeAuth, which disposes it and nulls it. That is why their
                // null checks in the loops stay meaningful.
                AEPlayer mycd_auth = null;  // 主のAEアセット
                AEPlayer prcd_auth = null;  // 相手のAEアセット
                AEPlayer inzm_auth = null;  // いなずまアセット
                AEPlayer win_auth = null;   // 勝ち負けアセット
                StandAloneSkipButton skip_button = null;   // スキップ用専用ボタン

                // The base composition holds the position layers that every other player in this
                // step is snapped to, and its markers pause, skip and skip_point drive the timing.
                using( main_auth = AEItemCreator.CreateAEPlayar(FileSets.MENU.TOUR_KEKKA.CompList.PROVS_BASE, AEScreens.ItemMenu) )
                {
                    main_auth.priority = base_prio;
                    main_auth.wrapMode = AEU.WrapMode.Once;
                    main_auth.Play();

                    // スイッチ
                    {
                        // Each group of switches turns on at most one layer, chosen from the
                        // tournament type and the stage.
                        var comp = main_auth.composition;

                        // 東南切替
                        AEFunctions.SetVisibleLayerSwitch(comp, "TON", in_args.Type == TournamentV2Type.Tonpu);
                        AEFunctions.SetVisibleLayerSwitch(comp, "3MA", in_args.Type == TournamentV2Type.Sanma);
                        // 回戦切替
                        AEFunctions.SetVisibleLayerSwitch(comp, "1ST", in_args.Stage == StageID.Stage1);
                        AEFunctions.SetVisibleLayerSwitch(comp, "2ND", in_args.Stage == StageID.Stage2);
                        AEFunctions.SetVisibleLayerSwitch(comp, "3RD", in_args.Stage == StageID.Stage3);
                        AEFunctions.SetVisibleLayerSwitch(comp, "4TH", in_args.Stage == StageID.Final);
                    }

                    // アバタープレート
                    var loader = new AvatarPlateLoader();
                    {
                        // ctr walks avt_pos_layer, so the plates are snapped to the position
                        // layers in the order CreateAvatars returns them.
                        int ctr = 0;
                        string[] avt_pos_layer = new string[]{
                            "MY_AVT__POS",
                            "PRO_AVT__POS"
                        };
                        // Without a session, the user's own plate is requested with ID 0.
                        UInt32 userID = 0;
                        if(NetworkSessionManager.sessionData != null)
                        {
                            userID = (UInt32)NetworkSessionManager.sessionData.UserID;
                        }
                        var avatar_plate_list = new List<TournamentAvatarPlate>();
                        var user_info_list = new List<AvatarPlateLoader.UserInfo>();
                        UserAccountType my_account_type = UserAccountType.Normal;
                        PlayerProfileData profile;
                        // If the profile cannot be read, the user's own plate falls back to the
                        // Normal account type.
                        if(UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out profile))
                        {
                            my_account_type = profile.AccountType;
                        }
                        // The user's own entry is added first and the opponent's second, matching
                        // the order of MY_AVT__POS and PRO_AVT__POS.
                        user_info_list.Add(new AvatarPlateLoader.UserInfo((int)userID, my_account_type));    // 自分
                        user_info_list.Add(new AvatarPlateLoader.UserInfo(in_args.ProUserID, UserAccountType.Pro));  // 相手

                        // The plate list is later released through loader.Dispose near the end of
                        // this step.
                        avatar_plate_list = loader.CreateAvatars(user_info_list, in_args.TournamentID);
                        foreach (TournamentAvatarPlate a in avatar_plate_list )
                        {
                            // Each plate is tied to the safe-area center layout and then kept
                            // snapped to its position layer, with a priority one above the base.
                            AEFunctions.ConnectToLayoutPivot(a.gameObject, AEScreens.ItemMenu, DraveBex.LayoutBase.CONTENT_CENTER, DraveBex.LayoutMode.SAFE_AREA);
                            // The permanent snap keeps the plate attached to the base
                            // composition's layer while that composition keeps playing.
                            AEFunctions.SnapToAELayerPermanent(main_auth, avt_pos_layer[ctr++], a.aeItem);
                            // The plate is made visible only after its position and priority have
                            // been set.
                            a.Priority = base_prio + m_prio_ofs_avatar;
                            a.ReqVisible(true);
                        }
                    }

                    // 自分 対 対戦者
                    inzm_auth = AEItemCreator.CreateAEPlayar(FileSets.MENU.TOUR_KEKKA.CompList.VS_INAZMA, AEScreens.ItemMenu);
                    // The lightning player is positioned now but stopped, and it starts only after
                    // the delays further down.
                    if (inzm_auth != null)
                    {
                        inzm_auth.priority = base_prio + m_prio_ofs_inzm;
                        inzm_auth.wrapMode = AEU.WrapMode.Once;
                        AEFunctions.SnapToAELayer(main_auth, "VS_INAZMA__POS", inzm_auth);
                        inzm_auth.Stop();
                    }

                    //===============================
                    // 結果
                    bool is_win = in_args.MyRank < in_args.ProRank;
                    // The result composition is created now but held paused, and it only plays
                    // after the countdowns finish.
                    FileManage.CompData result_comp = is_win ? FileSets.MENU.TOUR_KEKKA.CompList.STAGE_WIN : FileSets.MENU.TOUR_KEKKA.CompList.STAGE_LOSE;
                    win_auth = AEItemCreator.CreateAEPlayar(result_comp, AEScreens.ItemMenu);
                    win_auth.priority = base_prio + m_prio_ofs_win;
                    win_auth.wrapMode = AEU.WrapMode.Once;
                    AEFunctions.SnapToAELayer(main_auth, "WIN_LOSE__POS", win_auth);
                    // The pause holds the result composition until the countdowns below have
                    // finished.
                    win_auth.Pause();

                    // スキップボタン
                    bool is_skipped = false;
                    skip_button = new StandAloneSkipButton(base_prio, AEFunctions.GetAEManager(DraveBex.AEScreens.System));
                    skip_button.OnPushAnimEnded.AddEventListener( (object sender) => { is_skipped = true; } );

                    // ここで少し待つ
                    if( !is_skipped )
                    {
                        // This wait is skipped only if the button was already pushed.
                        yield return new WaitForSeconds(1.2f);
                    }
                    // The panel sound plays whether or not the step was skipped.
                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_BINGO_PANEL, SoundManager.SourceCategory.SE_2D);

                    if( !is_skipped )
                    {
                        yield return new WaitForSeconds(1.0f);
                    }
                    // The lightning player and its sound start together. The sound handle is kept
                    // so it can be stopped at the pause marker.
                    inzm_auth.Play();
                    // This handle is passed to stopSE once the pause marker is reached.
                    var inzm_se = SoundManager.requestSceneSE(SoundDefines.MENU_SE_INAZUMA, SoundManager.SourceCategory.SE_2D);
                    
                    //===============================
                    // アニメーション終了マーカーを見ながら表示
                    CreateRankAuthTable(is_win, in_args.MyRank, in_args.ProRank, ref mycd_list, ref prcd_list);

                    // 一時停止マーカーまで待つ
                    float pause_time = GetMarkerTime(main_auth, "pause");
                    // If the composition has no pause marker, GetMarkerTime gives 0 and the loop
                    // ends on the first frame where currentTime is above zero.
                    while( main_auth.currentTime <= pause_time && !is_skipped )
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    // The base composition holds on this frame while the countdowns play, and it
                    // resumes at the Play call further down.
                    main_auth.Pause();
                    // Stopping the lightning sound here stops it at the pause point, even though
                    // the lightning animation itself keeps its own playback.
                    SoundManager.stopSE(inzm_se);

                    // CountDown再生
                    while(true)
                    {
                        // スキップ時はその瞬間に最終値を出す
                        if( is_skipped )
                        {
                            // On a skip, each side's current countdown is replaced by the last
                            // entry of its queue. StartCountdownAuth plays that entry clamped
                            // forever, and the remaining queue is then cleared so the loop can
                            // end.
                            DisposeAuth(ref inzm_auth);

                            // 自分
                            if( mycd_list.Count > 0 )
                            {
                                DisposeAuth(ref mycd_auth);
                                StartCountdownAuth(ref mycd_auth, ref mycd_list, main_auth, base_prio + m_prio_ofs_cd, "MY_CD__POS", true, true);
                                // StartCountdownAuth removed only the head, so Clear drops the
                                // rest of the entries that were jumped over.
                                mycd_list.Clear();
                            }

                            // 相手
                            if( prcd_list.Count > 0 )
                            {
                                DisposeAuth(ref prcd_auth);
                                StartCountdownAuth(ref prcd_auth, ref prcd_list, main_auth, base_prio + m_prio_ofs_cd, "PRO_CD__POS", false, true);
                                prcd_list.Clear();
                            }
                            // Resetting the flag means the later waits in this step run at normal
                            // speed unless the button is pushed again.
                            is_skipped = false;
                        }

                        // The first countdown for this side starts as soon as the loop runs.
                        if( mycd_auth == null && mycd_list.Count > 0 )
                        {
                            StartCountdownAuth(ref mycd_auth, ref mycd_list, main_auth, base_prio + m_prio_ofs_cd, "MY_CD__POS", true, false);
                        }

                        // A countdown that has stopped playing is disposed and replaced by the
                        // next queued composition. This is how a side appears to hold its value
                        // while the other side's queue is still longer.
                        if( mycd_auth != null && mycd_auth.playState != PlayState.Playing && mycd_list.Count > 0 )
                        {
                            // The old player is disposed directly instead of through DisposeAuth,
                            // because StartCountdownAuth overwrites the reference on the next
                            // line.
                            mycd_auth.Dispose();
                            StartCountdownAuth(ref mycd_auth, ref mycd_list, main_auth, base_prio + m_prio_ofs_cd, "MY_CD__POS", true, false);
                        }
                        
                        if( prcd_auth == null && prcd_list.Count > 0 )
                        {
                            // The opponent's queue is drained independently, with the same start
                            // and replace rules as the user's own queue.
                            StartCountdownAuth(ref prcd_auth, ref prcd_list, main_auth, base_prio + m_prio_ofs_cd, "PRO_CD__POS", false, false);
                        }

                        if( prcd_auth != null && prcd_auth.playState != PlayState.Playing && prcd_list.Count > 0 )
                        {
                            prcd_auth.Dispose();
                            StartCountdownAuth(ref prcd_auth, ref prcd_list, main_auth, base_prio + m_prio_ofs_cd, "PRO_CD__POS", false, false);
                        }

                        // 終了条件
                        if( mycd_list.Count == 0 && prcd_list.Count == 0
                            )
                        {
                            // The loop ends once both queues are empty, which can happen while the
                            // last compositions are still playing.
                            break;
                        }
                        yield return new WaitForEndOfFrame();
                    }
                    
                    // CountDown再生終了を待つ
                    while( mycd_auth != null && mycd_auth.playState == PlayState.Playing ){ yield return new WaitForEndOfFrame(); }
                    
                    // is_skipped is true here only if the button was pushed again after the reset
                    // in the countdown loop.
                    if( !is_skipped )
                    {
                        // ここで少し間をとる
                        yield return new WaitForSeconds(1f);
                    }

                    // 続き開始
                    main_auth.Play();
                    // The base composition and the held result composition resume together.
                    win_auth.Play();
                    // Each slot holds the handle returned by requestSceneSE, with -1 meaning no
                    // sound. StopWinSE relies on that value to tell which slots are live.
                    int[] win_se = new int[]{-1, -1, -1, -1};     // win演出時に発生したSEのFOURCCを格納。途中スキップ時にここからストップする

                    // SE(skipされてなかったらだけど、skip するってことだけ考えて読めば判るハズ)
                    if(!is_skipped)
                    {
                        // The timing from the resumed playback is jingle at 0, hit at 0.5, ranked
                        // at 1.25 and champion at 2.0 seconds. Every step checks the flag, so a
                        // push stops the remaining sounds from being requested.
                        if(is_win)
                        {
                            // ジングル
                            if( !is_skipped )
                            {
                                win_se[0] = SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_JINGLE, SoundManager.SourceCategory.SE_2D);
                            }

                            // 引っかかる間をとる
                            if( !is_skipped )
                            {
                                yield return new WaitForSeconds(0.5f);
                            }

                            // 打音
                            if( !is_skipped )
                            {
                                win_se[1] = SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_HIT, SoundManager.SourceCategory.SE_2D);
                            }

                            // ランキングに間をとる
                            if( !is_skipped )
                            {
                                yield return new WaitForSeconds(0.75f);
                            }

                            // ランキング
                            if( !is_skipped )
                            {
                                win_se[2] = SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_RANKED, SoundManager.SourceCategory.SE_2D);
                            }

                            // チャンピオンの前に間をとる
                            if( !is_skipped )
                            {
                                yield return new WaitForSeconds(0.75f);
                            }

                            // チャンピオン
                            if( !is_skipped )
                            {
                                win_se[3] = SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_CHAMPION, SoundManager.SourceCategory.SE_2D);
                            }

                            // 止める
                            if( is_skipped )
                            {
                                // This stops only the sounds whose handles were stored before the
                                // push.
                                StopWinSE(win_se);
                            }
                        }
                        else
                        {
                            // 残念みたいになった時は音を出した瞬間に次へ行く（昇格で止める場所がない）
                            SoundManager.requestSceneSE(SoundDefines.LEAGUE_NOTICE_SE_KEEP, SoundManager.SourceCategory.SE_2D);

                            // skipマーカーまで待ってskip_pointマーカーへ飛ばす
                            float skip_start_time = GetMarkerTime(main_auth, "skip");
                            // The jump target is read once, before waiting for the skip marker.
                            float skip_end_time = GetMarkerTime(main_auth, "skip_point");
                            // The loop uses a strict less-than comparison against the skip marker,
                            // so it ends on the first frame at or past the marker, or on a push.
                            while( main_auth.currentTime < skip_start_time && !is_skipped )
                            {
                                yield return new WaitForEndOfFrame();
                            }
                            
                            // これでも間に合わないならスキップに関わらず強制的にSeekで飛ばす
                            main_auth.Seek(skip_end_time);
                        }
                    }

                    // 再生を待つ
                    while (
                        main_auth != null && main_auth.playState == PlayState.Playing && !is_skipped
                        )
                    {
                        // SKIPされる前から黄色だけ並ぶように
                        if(main_auth.endTime - main_auth.currentTime < 1.0f)
                        {
                            DisposeAuth(ref mycd_auth);
                            DisposeAuth(ref prcd_auth);
                        }
                        yield return new WaitForEndOfFrame();
                    }
                    // After a push, the countdowns are released at once and any win sounds that
                    // are still playing are stopped.
                    if( is_skipped )
                    {
                        DisposeAuth(ref mycd_auth);
                        DisposeAuth(ref prcd_auth);
                        
                        // こちらもスキップがあるとき用
                        StopWinSE(win_se);

                    }

                    // ロケール削除
                    loader.Dispose();

                    // Both helper players are released before the base composition's using block
                    // ends.
                    DisposeAuth(ref inzm_auth);
                    DisposeAuth(ref win_auth);

                    // スキップボタンは敢えてこの時点で殺す
                    if(skip_button != null)
                    {
                        // The skip button is released only after everything it could skip in this
                        // step has been cleaned up.
                        skip_button.Dispose();
                    }
                }
            }

            // チップ数報告
            if(!this.m_is_finished && in_args.VsChip > 0)
            {
                // スキップ用専用ボタン
                MJM.StandAloneSkipButton skip_button = null;
                // This mirrors the EarnedChip step, but uses VsChip for the count and the
                // 1000-chip layer threshold.
                using( main_auth = AEItemCreator.CreateAEPlayar(FileSets.MENU.TOUR_KEKKA.CompList.CHIP, AEScreens.ItemMenu) )
                {
                    main_auth.priority = base_prio;
                    main_auth.wrapMode = AEU.WrapMode.Once;
                    main_auth.Play();

                    // 枚数とレイヤー
                    bool is_disp_50chip = (in_args.VsChip >= 1000);
                    // Exactly one of the two chip layers is shown, following the same 1000-chip
                    // threshold as the earlier chip step.
                    AEFunctions.FindLayer(main_auth, "CHIP50").videoActive = is_disp_50chip;
                    AEFunctions.FindLayer(main_auth, "CHIP01").videoActive = (!is_disp_50chip);
                    // As in the earlier chip step, a missing text layer is tolerated.
                    if(main_auth.FindTextLayer("CHIP__TEXT") is var num_text && num_text != null)
                    {
                        num_text.Text = in_args.VsChip.ToString();    // ロケールに埋め込まれているので中身自体は何であってもいい
                    }

                    // The chip sound plays right after playback starts, as in the earlier chip
                    // step.
                    SoundManager.requestSceneSE(SoundDefines.TOURNAMENT_NOTICE_SE_CHIP, SoundManager.SourceCategory.SE_2D);

                    // This flag is local to this step, so a push made in an earlier step does not
                    // carry over.
                    bool is_skipped = false;
                    // A new skip button is created for this step only.
                    skip_button = new StandAloneSkipButton(base_prio, AEFunctions.GetAEManager(DraveBex.AEScreens.System));
                    // The listener only sets the flag, and the waiting loop checks it once per
                    // frame.
                    skip_button.OnPushAnimEnded.AddEventListener( (object sender) => { is_skipped = true; } );

                    // 再生を待つ
                    while( main_auth != null && main_auth.playState == PlayState.Playing && !is_skipped ){ yield return new WaitForEndOfFrame(); }
                }

                // スキップボタンは敢えてこの時点で殺す
                if(skip_button != null)
                {
                    // Unlike the first chip step, the button is released after main_auth's using
                    // block has already disposed the player.
                    skip_button.Dispose();
                }
            }

            // Clearing the field first means the Dispose call below only sets the finished flag
            // and does not try to stop the coroutine that is still running it.
            this.m_demo_task = null;

            // The demo reports itself finished as its last step.
            this.Dispose();

        }

        /// <summary>
        /// Calling this twice is harmless. An outside call stops the coroutine at its current yield
        /// and sets IsFinished, and the stored iterator is cleared so it is not stopped again.
        /// </summary>
        public void Dispose()
        {
            // 途中、イベントで外から殺された時も考慮
            if( m_demo_task != null )
            {
                // The same iterator object that the constructor started is passed here, so this
                // stops this demo's coroutine.
                GlobalSceneManager.StopGlobalCoroutine(this.m_demo_task);
                m_demo_task = null;
            }

            // The flag is set on both the outside path and the natural end of DemoTask.
            this.m_is_finished = true;
        }

        //---------------------------------------------
        // マーカー時間取得
        private float GetMarkerTime(AEPlayer ae_player, string marker_name )
        {
            // The first marker whose comment equals the name supplies the time. With no markers,
            // or no match, the result is 0.
            var comp = ae_player.composition;
            if( comp.markers != null )
            {
                foreach( var marker in comp.markers )
                {
                    if( marker.comment == marker_name )
                    {
                        // The marker's time is returned as is and compared against the player's
                        // currentTime by the callers.
                        return marker.time;
                    }
                }
            }
            // This fallback makes the callers' waits end early rather than hang.
            return 0.0f;
        }

        //---------------------------------------------
        // リザルトに表示するCDのアセットの作成
        private void CreateRankAuthTable( bool is_win, int myRank, int proRank, ref List<DraveBex.FileManage.CompData> mycd_list, ref List<DraveBex.FileManage.CompData> prcd_list )
        {
            // Both ranks are clamped to the range 1 to 20, and the count starts from the largest
            // of 12 and the two clamped ranks. It then runs down to 1, adding a composition per
            // side per step.
            var cd_start = NoticeDemo.m_cd_start_def;

            // For example, rank 0 becomes 1 and rank 25 becomes 20, which keeps every table index
            // within the range 1 to 20.
            var my_cd = Math.Min(NoticeDemo.m_cd_start_max, Math.Max(1, myRank));
            var pr_cd = Math.Min(NoticeDemo.m_cd_start_max, Math.Max(1, proRank));
            cd_start = Math.Max(cd_start, my_cd);
            cd_start = Math.Max(cd_start, pr_cd);

            // 大きい方から、(相手のcdが大きいうちは自分は止まり、追いついたら動き出すように)に、cd構成
            for( int i = cd_start; i > 0; --i )
            {
                // Win trace with ranks 3 and 7, starting at 12: the own queue gets CD12 to CD07,
                // then WIN_CD06 to WIN_CD03. The opponent queue gets CD12 to CD08, then LOSE_CD07.
                if( is_win == true )
                {
                    if( i >= pr_cd )
                    {
                        // The winner runs at normal pace down to and including the loser's rank,
                        // and then continues on the win table until it reaches its own rank.
                        mycd_list.Add(m_normal_cd_data[i]);
                    }
                    else if( i >= my_cd )
                    {
                        mycd_list.Add(m_win_cd_data[i]);
                    }

                    if( i > pr_cd )
                    {
                        // The loser has normal compositions strictly above its rank and a single
                        // lose composition at its rank.
                        prcd_list.Add(m_normal_cd_data[i]);
                    }
                    else if( i == pr_cd )
                    {
                        prcd_list.Add(m_lose_cd_data[i]);
                    }
                }
                else
                {
                    // Loss trace with own rank 7 and opponent rank 3: the own queue gets CD12 to
                    // CD08, then LOSE_CD07. The opponent queue gets CD12 to CD07, then WIN_CD06 to
                    // WIN_CD03.
                    if( i > my_cd )
                    {
                        mycd_list.Add(m_normal_cd_data[i]);
                    }
                    else if( i == my_cd )
                    {
                        mycd_list.Add(m_lose_cd_data[i]);
                    }

                    // With equal ranks, such as 5 and 5, the opponent gets normal compositions
                    // down to CD05 and no win-table entry, while the user ends on LOSE_CD05.
                    if( i >= my_cd )
                    {
                        prcd_list.Add(m_normal_cd_data[i]);
                    }
                    else if( i >= pr_cd )
                    {
                        prcd_list.Add(m_win_cd_data[i]);
                    }
                }
            }
        }

        //---------------------------------------------
        // CDアセット開始
        private void StartCountdownAuth(ref AEPlayer ae_player, ref List<FileManage.CompData> auth_list, AEPlayer parent_auth, int priority, string snap_layer, bool is_own, bool is_skip = false )
        {
            // On a skip the last queued composition is played, otherwise the head is played.
            // Callers only call this with a non-empty queue.
            int idx = is_skip ? auth_list.Count - 1 : 0;
            {
                ae_player = AEItemCreator.CreateAEPlayar(auth_list[idx], AEScreens.ItemMenu);
            }
            if (ae_player != null)
            {
                ae_player.priority = priority;
                // The last composition of a queue, or the one jumped to on a skip, is clamped
                // forever so the final number stays on screen. The others play once, so playState
                // leaves Playing and the countdown loop starts the next one.
                ae_player.wrapMode = auth_list.Count == 1 || is_skip ? AEU.WrapMode.ClampForever : AEU.WrapMode.Once;
                // The countdown's transform is snapped to the given layer of the base composition.
                AEFunctions.SnapToAELayer(parent_auth, snap_layer, ae_player.transform);
                ae_player.Play();

                // The sound is chosen from the queue's first entry, before it is removed below.
                CountDownType type = GetCountDownType(auth_list[0]);

                if( is_own )
                {
                    // For the user's own side, normal compositions use the move sound, win
                    // compositions the stop sound, and lose compositions the plate-appear sound.
                    string seName = SoundDefines.SYS_SE_CMN_MOVE;
                    if( type == CountDownType.Win )
                    {
                        seName = SoundDefines.SYS_SE_CMN_STOP;
                    }
                    if( type == CountDownType.Lose )
                    {
                        seName = SoundDefines.SYS_SE_CHARA_PLATE_APPEAR2;
                    }
                    SoundManager.requestSystemSE(seName, SoundManager.SourceCategory.SE_2D);
                }
                else
                {
                    // For the opponent's side, only win-table compositions get a sound.
                    if( type == CountDownType.Win )
                    {
                        SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D);
                    }
                }
            }
            // The head is removed even if the player could not be created, so the queue still
            // shrinks and the countdown loop still ends.
            auth_list.RemoveAt(0);        // 読み込みを指定した配列から削除
        }

        //---------------------------------------------
        // WIN SE キャンセル
        private void StopWinSE( int[] win_se )
        {
            // Each live handle is stopped and reset to -1, so a second call stops nothing twice.
            for( int i=0; i<win_se.Length; i++ )
            {
                if( win_se[i] != -1 )
                {
                    SoundManager.stopSE(win_se[i]);
                    win_se[i] = -1;
                }
            }
        }

        //---------------------------------------------
        // disposeして良い場合のみ（そうでないときはインスタンスは保持するが処理はしない）
        private void DisposeAuth(ref AEPlayer ae_player)
        {
            // Nulling the caller's reference lets the null checks in the countdown loop and the
            // repeated calls in the final wait treat the player as gone.
            if( ae_player != null )
            {
                ae_player.Dispose();
                ae_player = null;
            }
        }

        //---------------------------------------------
        // CDタイプの取得
        private CountDownType GetCountDownType(FileManage.CompData comp)
        {
            // Names are compared against the normal table first, then the win table, then the lose
            // table. A name found in none of the three defaults to Normal.
            if( m_normal_cd_data.Any( x => x.Name == comp.Name ) ){ return CountDownType.Normal; }
            if( m_win_cd_data.Any( x => x.Name == comp.Name ) ){ return CountDownType.Win; }
            if( m_lose_cd_data.Any( x => x.Name == comp.Name ) ){ return CountDownType.Lose; }
            return CountDownType.Normal;
        }
    }
}
