/*
 * Runs the chip and gold result screen as a chain of timed states: a start wait, a count phase for
 * seats whose chip change is negative, a count phase for positive changes, then an end state that
 * snaps every animation and counter to its final value. The constructor fills per-seat count-up
 * data from the result and registers the main and part animations. OnEntry shows avatars, the
 * chip/gold layers and the ticket area, then queues the first entry/update/exit triple. Each exit
 * callback queues the next triple, so START, COUNT_UP_MINUS, COUNT_UP_PLUS and END always run in
 * that order. A skip jumps to END, or finishes the screen once END is reached, and seat 0's
 * counter also drives the player's own chip and gold totals.
 */
using UnityEngine;
using MJM.SequenceAuthController;
using AEU = DraveBex;

namespace Result
{
    class ResultChipDisplay : SequenceAuthController
    {

        /// <summary>
        /// Draw priorities: Base is given to the main sequence and Avatar to avatars snapped onto
        /// their parts, so avatars draw above the base animation.
        /// </summary>
        public enum ChipPriority
        {
            Base = 2,
            Avatar = 3,
            Parts = 4,
        }

        /// <summary>
        /// Stored as an int in the inherited sequence field. onSkip compares it with END, and
        /// updateCountUp compares it with COUNT_UP_MINUS to choose which sign of change to count.
        /// </summary>
        private enum ChipSequence
        {
            START = 0,
            COUNT_UP_MINUS = 1,
            COUNT_UP_PLUS = 2,
            END = 3,

            MAX,
        }

        /// <summary>
        /// Display state for four seats. Each index is the same seat index used for avatars and
        /// startCompNames.
        /// </summary>
        private class DispParam
        {
            /// <summary>
            /// Seconds between repeated count sounds after the first one.
            /// </summary>
            public readonly float seVal = 0.95f;
            /// <summary>
            /// Duration given to every InitCountUp call. It also sets the length of each count
            /// phase (this value plus 1.5 seconds).
            /// </summary>
            public readonly float chipCountUpTime = 1.5f;

            public bool[] vail = new bool[4];
            public ResultRankType[] rank = new ResultRankType[4];
            public DispCountUp[] addChipNum = new DispCountUp[4];
            public DispCountUp playerChip = new DispCountUp();
            public DispCountUp playerGold = new DispCountUp();

            /// <summary>
            /// A negative value means no count sound has played yet. updateCountUp then starts its
            /// sound schedule at the current time.
            /// </summary>
            public float nextSeTime = -1f;
            public string countSeName = string.Empty;

            /// <summary>
            /// Only the four per-seat slots are set up here. Each counter gets its range later from
            /// makeParameter, and only for valid seats.
            /// </summary>
            public DispParam()
            {
                for (int i = 0; i < addChipNum.Length; i++)
                {
                    vail[i] = false;
                    rank[i] = ResultRankType.RANK_NON;
                    addChipNum[i] = new DispCountUp();
                }
            }
        }

        private MjChipGold mjChipGold;

        private ResultAvatarDisplay[] avatars;

        private AuthParam mainAuthParam =
            new AuthParam("MAIN_SEQUENCE", (int)ChipPriority.Base, AEU.WrapMode.ClampForever);

        /// <summary>
        /// TITLE is requested in OnEntry, and each AVATAR_Pn part is requested per ranked seat in
        /// setAvatarAuth.
        /// </summary>
        private AuthParam[] partsAuthParams = new AuthParam[]
        {
            new AuthParam("TITLE", AEU.WrapMode.ClampForever),
            new AuthParam("AVATAR_P0", AEU.WrapMode.ClampForever),
            new AuthParam("AVATAR_P1", AEU.WrapMode.ClampForever),
            new AuthParam("AVATAR_P2", AEU.WrapMode.ClampForever),
            new AuthParam("AVATAR_P3", AEU.WrapMode.ClampForever),
        };

        /// <summary>
        /// Maps seat i to its avatar part name, so index 0 is AVATAR_P0.
        /// </summary>
        private string[] startCompNames = new string[]
        {
            "AVATAR_P0", "AVATAR_P1", "AVATAR_P2", "AVATAR_P3"
        };

        private DispParam dispParam = new DispParam();

        private string resultParamMessage = string.Empty;

        /// <summary>
        /// makeParameter runs first and reads resultParam.mjChipGold and rankPlayers. The avatar
        /// array is kept for OnEntry.
        /// </summary>
        public ResultChipDisplay(
            ResultParam resultParam, ResultAvatarDisplay[] avatars, bool skipEnable)
            : base(skipEnable)
        {
            makeParameter(resultParam);
            this.avatars = avatars;

            this.authController.setAuthParams(
                DraveBex.FileSets.RESULT.CHIP.FileSet,
                mainAuthParam, partsAuthParams, 
                4, null, false, null);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void OnEntry()
        {
            this.debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
            
            base.OnEntry();

            // These three steps run after base.OnEntry and work on MainAuth layers. setAvatarAuth
            // writes the pre-game chip and gold totals before any counting starts.
            this.setPlayerChipGoldKind();
            this.setAvatarAuth();
            this.setTicketSet(mjChipGold.useTicekt);

            this.authController.requestAuthParts(
                "TITLE", string.Empty, SnapMode.None);

            // Only the START state is queued here; every later state is queued by the previous
            // state's exit callback.
            this.manager.SetNext(
                entryStart,
                updateStart,
                exitStart
            );

            SoundManager.requestSceneSE(Sound.SoundDefines.RESULT_SE_CG_TELOP);

            this.callGCCollect(System.Reflection.MethodBase.GetCurrentMethod().Name);

            this.debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        public override void OnExit()
        {
            this.debugRecord.StartRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);

            base.OnExit();
            // Stops any count sound still playing as the screen leaves.
            SoundManager.stopAllSE(false);

            this.callGCCollect(System.Reflection.MethodBase.GetCurrentMethod().Name);

            this.debugRecord.EndRecord(System.Reflection.MethodBase.GetCurrentMethod().Name);

            //ログ出し
            this.writeLog(this.debugRecord.WriteLogRecord(), false);
        }

        public override void OnUpdate()
        {
            //マネージャーのアップデート処理。
            this.onUpdateSequenceManager();
        }

        protected override void debugDisp()
        {
            base.debugDisp();

            if (DebugMenu.GetSwitch(DebugMenu.MenuTitle.DEBUG_DISP_MENU, "RESULT PARAM DISP"))
            {
                // The overlay is sized as fractions of the screen, so it scales with resolution.
                // The label is offset 10 pixels right inside the box.
                Rect baseRect = new Rect(
                    0.020833334f * Screen.width,
                    0.03125f * Screen.height,
                    0.8333333f * Screen.width,
                    0.9375f * Screen.height);

                Rect textRect = new Rect(
                    baseRect.x + 10,
                    baseRect.y,
                    baseRect.width,
                    baseRect.height);

                GUI.Box(baseRect, string.Empty);
                GUI.Label(textRect, resultParamMessage);
            }
        }


        protected override void onSkip(object sender)
        {
            // Ignored once the screen is finished, or while the manager has not run its first
            // update.
            if (this.IsFinish || this.manager.Wait1stUpdate()) return;


            // Before END, jumps straight to END, which shows every final value and stops the count
            // sounds. At END, a second skip marks the screen finished.
            if (this.sequence < (int)ChipSequence.END)
            {
                this.manager.SetNext(
                    entryEnd,
                    updateEnd,
                    exitEnd
                );

                SoundManager.stopAllSE(false);
            }
            else
            {
                this.IsFinish = true;
            }
        }

        private void entryStart()
        {
            sequence = (int)ChipSequence.START;

            // Holds the opening title for 2 seconds before any counting.
            this.manager.StartRestTime(2.0f);
        }

        private bool updateStart()
        {

            // True once the rest time has run out.
            if (this.manager.IsFinishRestTime()) return true;

            return false;
        }
        private bool exitStart()
        {
            // チップ減りシーケンス処理を入れる。
            this.manager.SetNext(
                entryCountUpMinus,
                updateCountUp,
                exitCountUpMinus
            );

            return false;
        }

        private void entryCountUpMinus()
        {
            sequence = (int)ChipSequence.COUNT_UP_MINUS;

            // Phase length is chipCountUpTime plus 1.5 seconds, which is 3 seconds with the 1.5
            // default. Only seats with a negative change are started.
            this.manager.StartRestTime(dispParam.chipCountUpTime + 1.5f);

            for (int i = 0; i < dispParam.addChipNum.Length; i++)
            {
                if(dispParam.addChipNum[i].AddNum < 0)
                {
                    dispParam.addChipNum[i].StartCountUp();
                }
            }
            // Both player totals are started here, but updateCountUp only steps them while seat
            // 0's own counter is counting. For a gain, that happens in the plus phase.
            dispParam.playerChip.StartCountUp();
            dispParam.playerGold.StartCountUp();
            dispParam.countSeName = Sound.SoundDefines.RESULT_SE_DANI_COIN_DOWN;
        }

        private bool exitCountUpMinus()
        {
            // チップ増えシーケンス処理を入れる。
            this.manager.SetNext(
                entryCountUpPlus,
                updateCountUp,
                exitCountUpPlus
            );

            return false;
        }

        private void entryCountUpPlus()
        {
            sequence = (int)ChipSequence.COUNT_UP_PLUS;

            // Same 3-second window, for seats with a positive change. A seat whose change is zero
            // never counts in either phase.
            this.manager.StartRestTime(dispParam.chipCountUpTime + 1.5f);
            for (int i = 0; i < dispParam.addChipNum.Length; i++)
            {
                if (dispParam.addChipNum[i].AddNum > 0)
                {
                    dispParam.addChipNum[i].StartCountUp();
                }
            }

            dispParam.countSeName = Sound.SoundDefines.RESULT_SE_DANI_COIN_UP;
        }

        private bool exitCountUpPlus()
        {
            this.manager.SetNext(
                entryEnd,
                updateEnd,
                exitEnd
            );

            return false;
        }

        /// <summary>
        /// Shared update for both count phases; the current sequence picks which sign of change to
        /// step. An avatar is refreshed only when its counter reports CountReflesh, and the sound
        /// plays only while at least one counter is stepping.
        /// </summary>
        private bool updateCountUp()
        {
            if (this.manager.IsFinishRestTime()) return true;

            bool playSe = false;
            
            for (int i = 0; i < dispParam.addChipNum.Length; i++)
            {
                DispCountUp countUp = dispParam.addChipNum[i];

                bool cond = false;
                if (this.sequence == (int)ChipSequence.COUNT_UP_MINUS)
                {
                    cond = countUp.AddNum < 0;
                }
                else
                {
                    cond = countUp.AddNum > 0;
                }

                if(cond)
                {
                    playSe = true;
                    countUp.CountUp();
                    if(countUp.CountReflesh)
                    {
                        setChipAdd(i, countUp.Num);
                    }

                    if(i == 0)
                    {
                        // Gold counts first; the chip total starts advancing only after the gold
                        // counter has finished. The text is rewritten every frame while seat 0
                        // counts.
                        dispParam.playerGold.CountUp();
                        if (dispParam.playerGold.IsFinish)
                        {
                            dispParam.playerChip.CountUp();
                        }
                        setPlayerChipGold(dispParam.playerChip.Num, dispParam.playerGold.Num);
                    }
                }
            }

            // Sound schedule, for example a first sound at time 10.0: nextSeTime is set to 10.0,
            // so the next frame plays again and sets it to 10.95. After that, sounds play every
            // 0.95 seconds. nextSeTime is not reset between phases, so the plus phase continues
            // the same schedule.
            if(playSe && dispParam.nextSeTime < Time.time)
            {
                SoundManager.requestSceneSE(dispParam.countSeName);

                if(dispParam.nextSeTime < 0)
                {
                    dispParam.nextSeTime = Time.time;
                }
                else
                {
                    dispParam.nextSeTime = dispParam.nextSeTime + dispParam.seVal;
                }
            }

            return false;
        }

        /// <summary>
        /// Makes the end state match a finished run, whether it was reached normally or by
        /// skipping. The main and title animations seek to their last frame, and every counter is
        /// ended and written out. The screen then holds for 5 seconds.
        /// </summary>
        private void entryEnd()
        {
            sequence = (int)ChipSequence.END;

            this.manager.StartRestTime(5.0f);
            MainAuth.Seek(this.MainAuth.endTime);

            DraveBex.AEPlayer titlePlayer = this.authController.getAuthPartsPlayer(
                "TITLE", string.Empty);
            titlePlayer.Seek(titlePlayer.endTime);

            for (int i = 0; i < dispParam.addChipNum.Length; i++)
            {
                dispParam.addChipNum[i].EndCountUp();
                setChipAdd(i, dispParam.addChipNum[i].Num);
            }

            dispParam.playerChip.EndCountUp();
            dispParam.playerGold.EndCountUp();
            setPlayerChipGold(dispParam.playerChip.Num, dispParam.playerGold.Num);

        }

        private bool updateEnd()
        {
            if (this.manager.IsFinishRestTime()) return true;
            return false;
        }

        private bool exitEnd()
        {
            // Queues nothing, so the chain of states stops here.
            return true;
        }

        /// <summary>
        /// For each valid seat with an avatar, the avatar is shown. If the seat has a rank, it also
        /// gets that rank, its part animation jumps to the last frame, its chip change is shown as
        /// 0, and it is snapped into place. An unranked seat is shown but left unplaced.
        /// </summary>
        private void setAvatarAuth()
        {
            for (int i = 0; i < dispParam.rank.Length; i++)
            {
                if (avatars[i] == null) continue;
                if (!dispParam.vail[i]) continue;

                avatars[i].Disp(true);

                ResultRankType rank = dispParam.rank[i];

                if (rank == ResultRankType.RANK_NON) continue;

                avatars[i].SetRank(rank);

                string parts = startCompNames[i];

                DraveBex.AEPlayer tmp = this.authController.requestAuthParts(
                    parts, string.Empty, SnapMode.None);

                if (tmp == null) continue;

                tmp.Seek(tmp.endTime);

                this.setChipAdd(i, 0);

                if (i == 0)
                {
                    // Seat 0 starts from the pre-game totals, which the count phases then move
                    // toward the post-game totals.
                    this.setPlayerChipGold(
                        this.mjChipGold.beforeChipNum,
                        this.mjChipGold.beforeGoldNum);
                }

                this.snapAvatar(i);
            }
        }

        /// <summary>
        /// Centres the avatar's anchor, then snaps both the avatar item and its rank player to
        /// AVATAR__POS in the seat's part, at Avatar priority.
        /// </summary>
        private void snapAvatar(int seat)
        {
            if (avatars[seat] == null) return;
            if (!dispParam.vail[seat]) return;

            string parts = startCompNames[seat];
            DraveBex.AEPlayer tmp = this.authController.getAuthPartsPlayer(parts, string.Empty);

            if (tmp == null) return;

            avatars[seat].SetPriority((int)ChipPriority.Avatar);
            DraveBex.AEFunctions.SetAnchorPoint(avatars[seat].AeItem, AEU.LayoutPivot.MiddleCenter);
            DraveBex.AEFunctions.SnapToAELayer(
                tmp, "AVATAR__POS", avatars[seat].AeItem);

            DraveBex.AEFunctions.SnapToAELayer(
                tmp, "AVATAR__POS", avatars[seat].RankPlayer);
        }

        private void setChipAdd(int seat,int chip)
        {
            // Invalid seats and missing avatars are skipped silently.
            if (!dispParam.vail[seat]) return;
            if (avatars[seat] == null) return;

            avatars[seat].SetChip(chip);
        }

        private void setPlayerChipGoldKind()
        {
            string gold = "GOLD";
            string chip = "MJMCHIP";
            // Each layer is made visible only if MainAuth contains it; a missing layer is skipped.
            AE.ILayer goldLayer = DraveBex.AEFunctions.FindLayer(MainAuth, gold);
            AE.ILayer chipLayer = DraveBex.AEFunctions.FindLayer(MainAuth, chip);
            if(goldLayer != null)
            {
                this.authController.castAndSetVisibleLayer(goldLayer, gold);
            }
            if(chipLayer != null)
            {
                this.authController.castAndSetVisibleLayer(chipLayer, chip);
            }
            
        }

        private void setPlayerChipGold(int chip, int gold)
        {
            // The N0 format adds group separators according to the current culture, for example
            // 12345 becomes "12,345". Neither text layer is null-checked.
            AEWidget.Footage.FontFootage chipFont
                = MainAuth.FindTextLayer("CHIP__TEXT");
            chipFont.Text = chip.ToString("N0");

            AEWidget.Footage.FontFootage goldFont
                = MainAuth.FindTextLayer("GOLD__TEXT");

            goldFont.Text = gold.ToString("N0");
        }

        private void setTicketSet(UseTicket useTicket)
        {
			// Without a TICKETS__POS layer, the ticket area is left as it is. With no ticket data,
			// the TICKET layer is hidden.
			var result = DraveBex.AEFunctions.FindLayerByPath(MainAuth.composition, "TICKET/TICKETS__POS");
			if (result == null) {
				return;
			}
            if(useTicket == null)
            {
				var layer = DraveBex.AEFunctions.FindLayer(MainAuth, "TICKET");
				if (layer != null) {
					layer.videoActive = false;
				}
                return;
            }

            AE.IComposition compo = result.sourceItem as AE.IComposition;
            if (compo == null) return;

            for (int i = 0; i < compo.layerCount; i++)
            {
                AE.ILayer layer = compo.GetLayer(i);
                // Only child layers whose name equals the ticket image type's enum name stay
                // visible.
                layer.videoActive = layer.name == useTicket.UseTicketImageType.ToString();
            }


        
            AEWidget.Footage.FontFootage textLayer = MainAuth.FindTextLayerByPath("TICKET/TICKET_MESSAGE__TEXT");
            if (textLayer != null)
            {
                // The consumed-count message needs both UseFlag and a count above zero; otherwise
                // the not-consumed message is shown.
                if (useTicket.UseFlag && useTicket.UseTicketNum > 0)
                {
                    textLayer.Text =
                        string.Format("PLAYチケットを\n{0}枚消費しました", useTicket.UseTicketNum);
                }
                else
                {
                    textLayer.Text =
                        "PLAYチケットは\n消費されませんでした";
                }

                textLayer.Layer.videoActive = true;
            }
       }

        private void makeParameter(ResultParam param)
        {
            mjChipGold = param.mjChipGold;

            // The fixed four-slot arrays mean rankPlayers and addChipByGame can have at most four
            // entries.
            for (int seat = 0; seat < param.rankPlayers.Length; seat++)
            {
                this.dispParam.vail[seat] = param.rankPlayers[seat].vail;
                this.dispParam.rank[seat] = param.rankPlayers[seat].rank;
            }

            for (int seat = 0; seat < this.mjChipGold.addChipByGame.Length; seat++)
            {
                if (!dispParam.vail[seat]) continue;

                int addMjChip = this.mjChipGold.addChipByGame[seat];

                // Each valid seat counts from 0 up to its chip change for this game.
                this.dispParam.addChipNum[seat].InitCountUp(0, addMjChip, dispParam.chipCountUpTime, 1);

                if (seat == 0)
                {
                    // Seat 0 splits its chip change between gold and chips. For example, gold 100
                    // to 130 with a change of 50 gives difGold 30 and difToMjChip 20, so the chip
                    // total counts up by 20 while gold counts from 100 to 130.
                    int difGold =
                        this.mjChipGold.afterGoldNum - this.mjChipGold.beforeGoldNum;

                    int difToMjChip = addMjChip - difGold;

                    this.dispParam.playerChip.InitCountUp(
                        this.mjChipGold.beforeChipNum,
                        this.mjChipGold.beforeChipNum + difToMjChip,
                        dispParam.chipCountUpTime, 1);

                    this.dispParam.playerGold.InitCountUp(
                        this.mjChipGold.beforeGoldNum,
                        this.mjChipGold.afterGoldNum,
                        dispParam.chipCountUpTime, 1);

                    // Both player counters take seat 0's AddNum, replacing what InitCountUp set.
                    this.dispParam.playerChip.AddNum = this.dispParam.addChipNum[seat].AddNum;
                    this.dispParam.playerGold.AddNum = this.dispParam.addChipNum[seat].AddNum;
                }
            }
        }
    }
}
