/*
 * First matching sequence. On entry it resets the SpAPI matching state, loads the matching sound
 * and the AE set for any equipped card item, and dims the screen. IsFinish then holds until the
 * matching AE sets, the banner and those card sets are ready. CreateNextSequence picks the next
 * step: the cancel sequence if a resume tore down the network session, searching in multiplayer,
 * and the finish sequence otherwise.
 */
using DraveBex;
using MJM.Network.Playdata;
using MJM.Sequence;
using Sound;
using FileSets = DraveBex.FileSets;

namespace Matching
{
    class MatchingStartSequence : SequenceBase<MatchingSequenceManager>
    {
        /// <summary>
        /// Written only by OnApplicationPause, together with isCancel.
        /// </summary>
        private PlayCancelReason cancelReason;
        private bool isCancel;


        public MatchingStartSequence(MatchingSequenceManager parent) : base(parent)
        {
        }

        public override bool IsFinish()
        {
            // ローディングが完了していなければ進まない
            if (MatchingAEManager.IsLoaded()==false) return false;
            if (parent.Banner.IsLoaded() == false) return false;

            // These check IsLoading rather than IsLoaded, so a card set that OnEntry never
            // requested does not hold the sequence back.
            if (FileSets.CARD.BINGO.IsLoading) return false;
            if (FileSets.CARD.CHALLENGE.IsLoading) return false;
            return true;
        }

        public override SequenceBase<MatchingSequenceManager> CreateNextSequence()
        {
            // A cancel still waits for IsFinish, because the cancel flag is not part of that
            // check.
            if (isCancel)
            {
                return new MatchingCancelSequence(cancelReason, parent);
            }
            else if (MJM.GameModeUtil.IsMultiPlay())
            {
                //通常マッチング
                return new SearchingSequence(parent);
            }
            else
            {
                return new FinishMatchingSequence(parent);
            }
        }

        public override void OnEntry()
        {
            base.OnEntry();
            MJM.NpcManager.createCharacters();

            BribeVex.SpAPI.VsPlayerData player_data;
            Matching.MatchingAEManager.GetVsPlayerData(out player_data);
            BribeVex.SpAPI.InitMatchingInfo();
            BribeVex.SpAPI.Init(player_data, false);
            BribeVex.SpAPI.ClrGameStart();

            Sound.SoundUtil.disposeMenuBGM();
            SoundManager.loadSceneBGM(SoundDefines.MATCHING_BGM_PATH);
            SoundManager.loadSceneSE(SoundDefines.MATCHING_SE_PATH);

            // プレイヤーの歓声をロード
            CharaVoiceInfo.requestLoadGreetingVoice();

            if (MJM.GameModeUtil.IsMultiPlay())
            {
                // Multiplayer gets a fully opaque black plane; other modes get a half-transparent
                // one (alpha 0.5).
                ObjDisp.ObjDispUtil.reqFullScreenBlackPlane(new UnityEngine.Color(0f, 0f, 0f, 1.0f));
            }
            else
            {
                ObjDisp.ObjDispUtil.reqFullScreenBlackPlane(new UnityEngine.Color(0f, 0f, 0f, 0.5f));
            }

            // Card AE sets are loaded only in multiplayer with an equipped item, and only for
            // bingo or challenge items; IsFinish waits on whichever of these is still loading.
            if (MJM.GameModeUtil.IsMultiPlay() && MJM.CardItem.CardItemManager.IsEquip)
            {
                MJM.CardItem.CardItemHeader item = MJM.CardItem.CardItemManager.GetCardItem();
                if (item is MJM.CardItem.CardItemBingo)
                {
                    FileSets.CARD.BINGO.Load(true);
                }
                else if (item is MJM.CardItem.CardItemChallenge)
                {
                    FileSets.CARD.CHALLENGE.Load(true);
                }
            }
        }

        public override void OnApplicationPause(bool pause)
        {
            base.OnApplicationPause(pause);
            // Acts on resume (pause is false) while a network match is still unfinished. It
            // finishes and clears the session and marks the sequence cancelled with reason SLEEP.
            if (!pause && BribeVex.SpAPI.IsVsNetwork() && !BribeVex.SpAPI.IsMatchingFinish())
            {
                BribeVex.SpAPI.Finish(false);
                BribeVex.SpAPI.ClrVsPlayerData();
                BribeVex.SpAPI.DeleteMatchingInfo();
                BribeVex.SpAPI.SetVsNetwork(false);
                isCancel = true;
                cancelReason = PlayCancelReason.SLEEP;
                BribeVex.SpAPI.reason_of_interruption = BribeVex.SpAPI.ROI.SUSPENDED;
            }
        }
    }
}
