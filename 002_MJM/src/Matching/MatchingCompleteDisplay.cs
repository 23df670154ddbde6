/*
 * Shows the matching-complete screen: a title animation, four avatar plates pinned to layers of
 * the complete animation, jingles, and optional soudatu title and tournament info. The constructor
 * creates the plates hidden. Open starts the event animation and schedules the title with a
 * negative seek. Update, called every frame, reveals the plates once a title plays, starts the
 * jingles, and keeps the plates snapped to their layers. It sets IsFinish when the jingles end or
 * a request returns 0. Dispose releases the plates, the title player and the sub-displays.
 */
using System;
using AE;
using AEU = DraveBex;
using DraveBex;
using MJM;
using MJM.Avatar;
using MJM.Network.Playdata;
using BribeVex;
using Sound;
using Tournament;
using UnityEngine;
using FileSets = DraveBex.FileSets;

namespace Matching
{
    public class MatchingCompleteDisplay : IDisposable
    {
        /// <summary>
        /// Thrown by the constructor, carrying the seat index, when CreateAvatar_Advanced returns
        /// null for a seat.
        /// </summary>
        public class AvatarNotFoundException : Exception
        {
            public AvatarNotFoundException(int seat) : base(String.Format("Avatar not found (seat : {0})", seat))
            {
            }
        }

        /// <summary>
        /// Lower bound for the title delay whenever an event animation plays.
        /// </summary>
        const float titleDelayMin = 11.0f;

        public bool IsFinish { get; private set; }
        public event Action OnAvatarDispStart;

        AEPlayer player;
        AEPlayer eventPlayer;
        AvatarPlate[] avatars;
        bool avatarDispFlag;
        ILayer[] posLayers;

        AEPlayer titleAuthPlayer;
        int matchBgmUid = -1;
        int eventBgmUid = -1;
        SoudatuTitleDisplay soudatuTitle;
        Tournament.MatchingDisplay tournamentInfo;

        public MatchingCompleteDisplay(AEPlayer completeAuthPlayer, AEPlayer eventAuthPlayer)
        {
            // posLayers and avatars both cover seats 0 to 3, and Update indexes them together.
            posLayers = new ILayer[4];
            this.player = completeAuthPlayer;
            this.eventPlayer = eventAuthPlayer;
            for (int i = 0; i < posLayers.Length; i++)
            {
                // Layers AVT0__POS to AVT3__POS give each seat's plate position.
                posLayers[i] = this.player.composition.FindLayerByName(String.Format("AVT{0}__POS", i));
            }

            avatars = new AvatarPlate[4];
            for (int i = 0; i < avatars.Length; i++)
            {
                avatars[i] = AvatarUtil.CreateAvatar_Advanced(i);
                if (avatars[i] == null)
                {
                    throw new AvatarNotFoundException(i);
                }
                // Per the comment below, a higher priority draws on top. The title player uses 14,
                // above the plates' 11.
                avatars[i].Priority = 11;
                // リーグインの場合、リーグインプレート画像を上に表示するために優先度を上げる
                AvatarPlate_Advanced alliHit = avatars[i] as AvatarPlate_Advanced;
                if (alliHit != null) {
                    alliHit.LeaguePlatePriority = 15;
                }
                AEFunctions.SetAnchorPoint(avatars[i].aeItem, LayoutPivot.BottomLeft);
                avatars[i].Visible = false;
            }

            IsFinish = false;
        }

        /// <summary>
        /// The two players passed to the constructor are not destroyed here; only titleAuthPlayer,
        /// created in Open, is. Each field is nulled after release, so a second call skips it.
        /// </summary>
        public void Dispose()
        {
            if (avatars != null)
            {
                foreach (var avatar in avatars)
                {
                    avatar.Visible = false;
                    AvatarUtil.DestroyAvatar(avatar);
                }
                avatars = null;
            }

            if (titleAuthPlayer != null)
            {
                AEItemCreator.DestroyAEPlayer(titleAuthPlayer);
                titleAuthPlayer = null;
            }

            if (soudatuTitle != null)
            {
                soudatuTitle.Dispose();
                soudatuTitle = null;
            }

            if (tournamentInfo != null)
            {
                tournamentInfo.Dispose();
                tournamentInfo = null;
            }

            OnAvatarDispStart = null;
        }

        /// <summary>
        /// Delay example: an event animation ending at 8 is raised to 11, and a valid soudatu title
        /// starting at 11 pushes the title to 14. With no event player, the soudatu title starts at
        /// 0 and the title at 3. soudatuInfo only gates creation; the data itself comes from
        /// SpAPI.SortSoudatuInfo().
        /// </summary>
        public void Open(MJM.Network.Playdata.SoudatuInfo? soudatuInfo = null)
        {
            float soudatuTitleDelay = 0f;
            if (eventPlayer != null)
            {
                eventPlayer.Play();
                soudatuTitleDelay = eventPlayer.endTime;
                if (soudatuTitleDelay < titleDelayMin)
                {
                    soudatuTitleDelay = titleDelayMin;
                }
            }

            // 総打ち情報
            if (soudatuTitle == null && soudatuInfo != null)
            {
                soudatuTitle = new SoudatuTitleDisplay(SpAPI.SortSoudatuInfo());
                if (soudatuTitle.IsValid)
                {
                    soudatuTitle.Start(soudatuTitleDelay);
                    soudatuTitleDelay += 3.0f;
                }
            }

            if (titleAuthPlayer == null)
            {
                titleAuthPlayer = AEItemCreator.CreateAEPlayar("TITLE", FileSets.MATCHING.COMPLETE.FileSet, MatchingAEManager.Instance.UserScreenManager);
                titleAuthPlayer.wrapMode = AEU.WrapMode.ClampForever;
                titleAuthPlayer.priority = 14;
                titleAuthPlayer.Play();
                // Seeking to minus the delay keeps currentTime below 0 until the delay has passed,
                // which is what Update checks.
                titleAuthPlayer.Seek(-soudatuTitleDelay);
            }
        }

        public void Update()
        {
            // Once the title has reached time 0, the avatars, jingle and tournament info start;
            // each call guards itself so it runs once.
            if (titleAuthPlayer != null && titleAuthPlayer.currentTime >= 0)
            {
                avatarDispStart();
                startMatchBgm();
                startDispTournamentInfo();
            }

            // The soudatu title can reveal the avatars before the main title starts.
            if (soudatuTitle != null && soudatuTitle.IsTitlePlay)
            {
                avatarDispStart();
            }

            if (eventPlayer != null && eventPlayer.currentTime >= 0)
            {
                startEventBgm();
            }

            // Plates follow their layers every frame, whether visible or not.
            if (avatars != null)
            {
                for( int i = 0 ; i < avatars.Length ; ++i ){
                    AEFunctions.SnapToAELayer(player, posLayers[i], avatars[i].transform);
                }
            }

            callbackWaitBgm();
        }

        /// <summary>
        /// Runs once, guarded by avatarDispFlag. In three-player mode, the seat from
        /// SpAPI.GetSeat(3) stays hidden. The event fires only after the flag is set.
        /// </summary>
        void avatarDispStart()
        {
            if (avatarDispFlag)
            {
                return;
            }

            if (avatars != null)
            {
                int mySeat = SpAPI.GetSeat(3);
                for (int i = 0; i < avatars.Length; i++)
                {
                    if (GameModeUtil.IsSanma() && i == mySeat)
                    {
                        continue;
                    }
                    avatars[i].Visible = true;
                }
            }

            avatarDispFlag = true;

            if (OnAvatarDispStart != null)
            {
                OnAvatarDispStart();
            }
        }



        /// <summary>
        /// Starts the matching jingle once; matchBgmUid &gt;= 0 marks it as requested. A uid of 0
        /// sets IsFinish at once and skips the greeting voice.
        /// </summary>
        void startMatchBgm()
        {
            if (matchBgmUid >= 0)
            {
                return;
            }

            matchBgmUid = SoundManager.requestSceneBGM(SoundDefines.MATCHING_START_JINGLE, SoundManager.SourceCategory.JINGLE, false, 0f, null, true);

            SoundManager.stopAllSE();
            SoundManager.requestSceneSE(SoundDefines.MATCHING_SE_START_TELOP);
            if (matchBgmUid == 0)
            {
                IsFinish = true;
            }
            else
            {
                CharaVoiceInfo.requestMatchingGreetingVoice();
            }
        }



        /// <summary>
        /// Same pattern for the event jingle; a uid of 0 sets IsFinish at once.
        /// </summary>
        void startEventBgm()
        {
            if (eventBgmUid >= 0)
            {
                return;
            }

            eventBgmUid = SoundManager.requestSceneBGM(SoundDefines.MATCHING_EVENT_JINGLE, SoundManager.SourceCategory.JINGLE, false, 0f, null, true);
            if (eventBgmUid == 0)
            {
                IsFinish = true;
            }
        }



        /// <summary>
        /// IsFinish is set only after the matching jingle was requested and has stopped, and, when
        /// an event player exists, the event jingle has too. Example: if the event jingle has not
        /// started yet, eventBgmUid is -1 and this keeps waiting.
        /// </summary>
        void callbackWaitBgm()
        {
            if (matchBgmUid < 0)
            {
                return;
            }

            if (SoundManager.isPlayingSceneBGM(matchBgmUid))
            {
                return;
            }

            if (eventPlayer != null)
            {
                if (eventBgmUid < 0)
                {
                    return;
                }
                if (SoundManager.isPlayingSceneBGM(eventBgmUid))
                {
                    return;
                }
            }

            IsFinish = true;
        }


        /// <summary>
        /// Built at most once, and only for a TournamentV2 game whose three- or four-player menu
        /// data gives a known stage. Otherwise tournamentInfo stays null and the check repeats on
        /// later frames.
        /// </summary>
        void startDispTournamentInfo()
        {
            if (tournamentInfo != null)
            {
                return;
            }

            StageID stageID = StageID.Unknown;
            int? rank = null;
            bool? isRankIn = null;
            if (Tournament.Util.IsTournamentV2Game())
            {
                if (GameModeUtil.IsSanma())
                {
                    var menuData3ma = MJM.UserDataManager.GetData<Menu.TournamentV2ModeMenuData>(MJM.UserDataType.TournamentV2ModeMenuData3ma);
                    if (menuData3ma != null)
                    {
                        stageID = menuData3ma.Schedule.CurrentStageID;
                        rank = menuData3ma.UserData.CurrentRank;
                        isRankIn = menuData3ma.UserData.IsCurrentRankWin;
                    }
                }
                else
                {
                    var menuDataTon = MJM.UserDataManager.GetData<Menu.TournamentV2ModeMenuData>(MJM.UserDataType.TournamentV2ModeMenuDataTon);
                    if (menuDataTon != null)
                    {
                        stageID = menuDataTon.Schedule.CurrentStageID;
                        rank = menuDataTon.UserData.CurrentRank;
                        isRankIn = menuDataTon.UserData.IsCurrentRankWin;
                    }
                }
            }
            if (stageID == StageID.Unknown)
            {
                return;
            }

            Tournament.MatchingDisplay.Args args = new Tournament.MatchingDisplay.Args(stageID, rank, isRankIn);
            tournamentInfo = new Tournament.MatchingDisplay(args);
        }
    }
}
