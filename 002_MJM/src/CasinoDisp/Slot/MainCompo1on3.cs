/*
 * Builds and owns the 1-on-3 double-up slot layout on a base player. The reel unit is snapped to
 * the base; on it sit a rule plate, a bonus plate with one odds line per bonus, and four reel
 * frames for the dealer and three players. The constructor reads TTS_GeneralStatus for reel data,
 * bet limits, odds and the joker rule, and UpdateBonusPlateNumbers can rewrite the odds text
 * later. Odds lines are kept in two index-aligned lists, players and bonus IDs, so
 * RequestBonusPlateLit can find a line by ID. Dispose turns the win layer off again and releases
 * pieces before the parts they are snapped to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AEU = DraveBex;

namespace CasinoDisp.Slot
{
    using UnityEngine;

    public class MainCompo1on3 : IDisposable
    {
        private DraveBex.AEPlayer m_base_player;

        private ReelUnit1on3 m_reel_unit;

        private DraveBex.AEPlayer m_rule_plate;

        private DraveBex.AEPlayer m_bonus_plate;

        private DraveBex.AEPlayer m_dealer_reel_waku;

        /// <summary>
        /// Index-aligned with m_odds_ids: entry n is the odds line for bonus ID m_odds_ids[n].
        /// </summary>
        private List<DraveBex.AEPlayer> m_odds_effects = new List<DraveBex.AEPlayer>();

        /// <summary>
        /// Holds the IDs from 1 to 7 that had odds when the lines were built, in ascending order. A
        /// missing ID leaves no gap, so an index is not always the ID minus one: with ID 3 absent,
        /// ID 4 sits at index 2.
        /// </summary>
        private List<int> m_odds_ids = new List<int>();

        private List<DraveBex.AEPlayer> m_player_reel_waku = new List<DraveBex.AEPlayer>();

        public MainCompo1on3(DraveBex.AEPlayer basePlayer, TTS_GeneralStatus generalStatus)
        {
            m_base_player = basePlayer;

            // The reel unit is created first because the plates and frames are snapped to its
            // BaseAuth.
            m_reel_unit = createReelUnit(m_base_player, generalStatus);

            m_rule_plate = createRulePlate(m_reel_unit, generalStatus);

            m_bonus_plate = createBonusPlate(m_reel_unit, generalStatus);

            // The first call finds no odds lines and creates them; later calls only rewrite their
            // text.
            UpdateBonusPlateNumbers(generalStatus);

            AEWidget.Footage.FontFootage txt_limit = m_bonus_plate.FindTextLayer("SB_NUM__TEXT");

            if(txt_limit != null)
            {
                // The custom pattern groups thousands, e.g. 1500000 becomes "1,500,000"; under
                // this pattern a limit of 0 gives empty text.
                txt_limit.Text = string.Format("{0:#,#}", generalStatus.Config.Bet.WinLimit);
            }

            // The dealer frame is kept apart from the three player frames, which are exposed
            // through PlayerReelWaku.
            m_dealer_reel_waku = createReelWaku(m_reel_unit, SlotDefines.ReelPlacement1on3.Dealer);

            m_player_reel_waku.Add(createReelWaku(m_reel_unit, SlotDefines.ReelPlacement1on3.Player1));
            m_player_reel_waku.Add(createReelWaku(m_reel_unit, SlotDefines.ReelPlacement1on3.Player2));
            m_player_reel_waku.Add(createReelWaku(m_reel_unit, SlotDefines.ReelPlacement1on3.Player3));

            DraveBex.AEFunctions.SetVisibleLayerSwitch(m_base_player.composition, "GAME_RESULT_WIN", true);//以下のstartupReelを行わないとGAME_RESULT_WINはfalseになるが

                                                                                                         //役判定前にWINが隠れるので

                                                                                                         //リール１列開始前の勝利ランプの表示状態をtrueとする
        }

        public ReelUnit1on3 ReelUnit { get { return m_reel_unit; } }

        public DraveBex.AEPlayer RulePlate { get { return m_rule_plate; } }

        public DraveBex.AEPlayer BonusPlate { get { return m_bonus_plate; } }

        public List<DraveBex.AEPlayer> OddsEffects { get { return m_odds_effects; } }

        public List<DraveBex.AEPlayer> PlayerReelWaku { get { return m_player_reel_waku; } }

        public void Update()
        {
            // Forwards to the reel unit only while it exists, so a call after Dispose does
            // nothing.
            if(m_reel_unit != null)
            {
                m_reel_unit.Update();
            }
        }

        public void Dispose()
        {
            if(m_base_player != null)
            {
                // The base player is only released here, not disposed, so the layer switch forced
                // on in the constructor is turned back off.
                DraveBex.AEFunctions.SetVisibleLayerSwitch(m_base_player.composition, "GAME_RESULT_WIN", false);

                m_base_player = null;
            }

            foreach(DraveBex.AEPlayer auth in m_player_reel_waku)
            {
                if(auth != null)
                {
                    auth.Dispose();
                }
            }

            m_player_reel_waku.Clear();

            if(m_dealer_reel_waku != null)
            {
                m_dealer_reel_waku.Dispose();

                m_dealer_reel_waku = null;
            }

            // The odds lines are snapped permanently onto the bonus plate, so they are released
            // before it.
            disposeBonusPlateNumbers();

            if(m_bonus_plate != null)
            {
                m_bonus_plate.Dispose();

                m_bonus_plate = null;
            }

            if(m_rule_plate != null)
            {
                m_rule_plate.Dispose();

                m_rule_plate = null;
            }

            if(m_reel_unit != null)
            {
                m_reel_unit.Dispose();

                m_reel_unit = null;
            }
        }

        /// <summary>
        /// ボーナスプレートの数字を更新
        /// </summary>
        /// <param name="generalStatus">サーバー情報</param>
        public void UpdateBonusPlateNumbers(TTS_GeneralStatus generalStatus)
        {
            updateBonusPlateNumbers_Inner(generalStatus);
        }

        public void RequestBonusPlateLit(SlotDefines.DoubleUpBonusID in_bonus_id)
        {
            // Every line is reset first so that at most one line is lit; this also pauses the
            // bonus plate itself.
            ClearBonusPlateLit();

            // The list index is looked up from the bonus ID recorded when the list was built.
            // An ID without an odds line lights nothing.
            int index = m_odds_ids.IndexOf((int)in_bonus_id);

            if(index < 0)
            {
                return;
            }

            // Rewinds before playing, so lighting the same line again restarts its animation.
            m_odds_effects[index].Seek(0f);
            m_odds_effects[index].Play();
        }

        public void ClearBonusPlateLit()
        {
            // The plate was started looping when it was created; this pause is not undone by
            // RequestBonusPlateLit.
            m_bonus_plate.Pause();

            foreach(DraveBex.AEPlayer odds_effect in m_odds_effects)
            {
                odds_effect.Seek(0f);
                odds_effect.Pause();
            }
        }

        /// <summary>
        /// リールユニットを作成
        /// </summary>
        private ReelUnit1on3 createReelUnit(DraveBex.AEPlayer basePlayer, TTS_GeneralStatus generalStatus)
        {
            // Built from the reel data and base bet, snapped into the base's SLOT_4BASE layer,
            // started, and then given the reel list of the latest double-up result.
            ReelUnit1on3 reel_unit = new ReelUnit1on3(generalStatus.Reel, generalStatus.Config.Bet.BaseBet);

            DraveBex.AEFunctions.SnapToAELayer(basePlayer, "SLOT_4BASE", reel_unit.BaseAuth);

            reel_unit.StartupReel();

            reel_unit.AdjustForResult(generalStatus.LatestResult_DoubleUp.ReelList);

            return reel_unit;
        }

        /// <summary>
        /// ルールプレートを作成
        /// </summary>
        private DraveBex.AEPlayer createRulePlate(ReelUnit1on3 reelUnit, TTS_GeneralStatus generalStatus)
        {
            DraveBex.AEPlayer auth_rule;

            // DOUBLE gets the DOUBLE rule comp; any other joker type gets the WILD one.
            if(Functions.GetJokerTypeForRule(generalStatus.Config.Rule) == JokerSymbol.JokerType.DOUBLE)
            {
                auth_rule = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.GAME_RULE_DOUBLE, DraveBex.AEScreens.User);
            }
            else
            {
                auth_rule = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.GAME_RULE_WILD, DraveBex.AEScreens.User);
            }

            auth_rule.wrapMode = AEU.WrapMode.Loop;
            auth_rule.priority = -40;
            auth_rule.Play();

            AEWidget.Footage.FontFootage txt_limit = auth_rule.FindTextLayer("GAME_RULE_NUM__TEXT");

            if(txt_limit != null)
            {
                // Shows the double-up limit with the same thousands-separator pattern used for the
                // win limit.
                txt_limit.Text = string.Format("{0:#,#}", generalStatus.Config.Bet.DoubleUpLimit);
            }

            DraveBex.AEFunctions.SnapToAELayer(reelUnit.BaseAuth, "GAME_RULE__POS", auth_rule);

            return auth_rule;
        }

        /// <summary>
        /// ボーナスプレートを作成
        /// </summary>
        private DraveBex.AEPlayer createBonusPlate(ReelUnit1on3 reelUnit, TTS_GeneralStatus generalStatus)
        {
            DraveBex.AEPlayer auth_bonus = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.SPECIAL_BONUS, DraveBex.AEScreens.User);
            auth_bonus.wrapMode = AEU.WrapMode.Loop;
            auth_bonus.priority = -40;
            auth_bonus.Play();

            // Each layer is shown only for its own joker type, so with the two defined types
            // exactly one win label is visible.
            DraveBex.AEFunctions.SetVisibleLayerSwitch(auth_bonus.composition, "SP_BONUS_WIN_W", Functions.GetJokerTypeForRule(generalStatus.Config.Rule) == JokerSymbol.JokerType.WILD);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(auth_bonus.composition, "SP_BONUS_WIN_D", Functions.GetJokerTypeForRule(generalStatus.Config.Rule) == JokerSymbol.JokerType.DOUBLE);

            DraveBex.AEFunctions.SnapToAELayer(reelUnit.BaseAuth, "SPECIAL_BONUS__POS", auth_bonus);

            return auth_bonus;
        }

        /// <summary>
        /// ボーナスプレートの数字を作成する
        /// </summary>
        /// <param name="bonusPlate">ボーナスプレート</param>
        private void createBonusPlateNumbers(DraveBex.AEPlayer bonusPlate, TTS_GeneralStatus generalStatus)
        {
            // Disposing first lets this be called again without leaving old lines behind.
            disposeBonusPlateNumbers();

            // IDs 1 to 7 are tried; an ID absent from DoubleUpOddsList gets no line and no entry
            // in either list.
            for(int i = 0; i < 7; ++i)
            {
                int id = i + 1;

                int odds;

                if(generalStatus.Config.Bet.DoubleUpOddsList.TryGetValue((SlotDefines.DoubleUpBonusID)id, out odds) == false)
                {
                    continue;
                }

                DraveBex.AEPlayer auth_bonus_plate_line = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_SLOT.CompList.ODDS_EFFECT, DraveBex.AEScreens.User);
                auth_bonus_plate_line.priority = -38;

                // Looping is set up by marker, but the line is rewound and paused so it stays idle
                // until RequestBonusPlateLit plays it.
                DraveBex.AEFunctions.SetLoopPlayByMarker(auth_bonus_plate_line, "LOOP");
                auth_bonus_plate_line.Seek(0f);
                auth_bonus_plate_line.Pause();

                // The two-digit layer number equals the ID, e.g. i = 0 gives ODDS_EFFECT01__POS.
                DraveBex.AEFunctions.SnapToAELayerPermanent(bonusPlate, string.Format("ODDS_EFFECT{0:00}__POS", i + 1), auth_bonus_plate_line);

                // Moves the anchor to the centre of the content, e.g. a content size of 200 by 40
                // gives (100, 20, 0).
                auth_bonus_plate_line.anchorPoint = new Vector3(auth_bonus_plate_line.contentSize.x * 0.5f, auth_bonus_plate_line.contentSize.y * 0.5f, 0);

                setOddsLineText(auth_bonus_plate_line, generalStatus, odds);

                m_odds_effects.Add(auth_bonus_plate_line);
                m_odds_ids.Add(id);
            }
        }

        private void setOddsLineText(DraveBex.AEPlayer auth, TTS_GeneralStatus generalStatus, int odds)
        {
            string odds_txt = string.Empty;

            // A multiplier of 0 shows a ratio, e.g. odds 5 gives "5 for 1". Otherwise the capped
            // payout is shown without separators: odds 5, multiplier 1000 and limit 3000 give
            // "3000".
            if(generalStatus.BonusPlateOddsMultiplier == 0)
            {
                odds_txt = string.Format("{0} for 1", odds);
            }
            else
            {
                int temp_odds = Mathf.Min(odds * generalStatus.BonusPlateOddsMultiplier, generalStatus.Config.Bet.WinLimit);    //ダブルアップ最終的な配当を上限額で抑える

                odds_txt = string.Format("{0}", temp_odds);
            }

            //横展開して一つにまとめて書かれてるので（赤用　黄色用）両方に何か書きます
            AEWidget.Footage.FontFootage txt_odds = auth.FindTextLayerByPath("SB_ODDS_R__TEXT");
            if(txt_odds != null)
            {
                txt_odds.Text = odds_txt;
            }

            txt_odds = auth.FindTextLayerByPath("SB_ODDS_Y__TEXT");
            if(txt_odds != null)
            {
                txt_odds.Text = odds_txt;
            }
        }

        private void disposeBonusPlateNumbers()
        {
            foreach(DraveBex.AEPlayer auth in m_odds_effects)
            {
                if(auth != null)
                {
                    auth.Dispose();
                }
            }
            m_odds_effects.Clear();
            m_odds_ids.Clear();
        }

        private void updateBonusPlateNumbers_Inner(TTS_GeneralStatus generalStatus)
        {
            // Lines are created only while the list is empty, so the set of lines is then fixed.
            // An ID that gains odds later gets no line, and a line whose ID loses its odds keeps
            // its old text.
            if(m_odds_effects.Count == 0)
            {
                createBonusPlateNumbers(m_bonus_plate, generalStatus);
            }
            else
            {
                // Select pairs each player with its index so the matching ID can be read from
                // m_odds_ids.
                foreach(var data in m_odds_effects.Select((DraveBex.AEPlayer auth, int idx) => new { auth, idx }))
                {
                    // The bonus ID recorded for this list position when the list was built.
                    int id = m_odds_ids[data.idx];

                    int odds;

                    if(generalStatus.Config.Bet.DoubleUpOddsList.TryGetValue((SlotDefines.DoubleUpBonusID)id, out odds) == false)
                    {
                        continue;
                    }

                    // Rewinding and pausing also turns off a line that was lit.
                    data.auth.Seek(0f);
                    data.auth.Pause();

                    setOddsLineText(data.auth, generalStatus, odds);
                }
            }
        }

        private DraveBex.AEPlayer createReelWaku(ReelUnit1on3 reelUnit, SlotDefines.ReelPlacement1on3 placement)
        {
            string reel_anim_pos = string.Empty;

            // The dealer takes the first frame layer and players 1 to 3 take the next three in
            // order.
            switch(placement)
            {
                case SlotDefines.ReelPlacement1on3.Dealer: { reel_anim_pos = "DU_REEL01__POS"; break; }
                case SlotDefines.ReelPlacement1on3.Player1: { reel_anim_pos = "DU_REEL02__POS"; break; }
                case SlotDefines.ReelPlacement1on3.Player2: { reel_anim_pos = "DU_REEL03__POS"; break; }
                case SlotDefines.ReelPlacement1on3.Player3: { reel_anim_pos = "DU_REEL04__POS"; break; }
            }

            // Every frame uses the same SLOT_DAI comp, created paused; the frames differ only in
            // the layer they are snapped to.
            DraveBex.AEPlayer auth = DraveBex.AEItemCreator.CreateAEPlayar("SLOT_DAI", DraveBex.FileSets.CASINO.CASINO_SLOT.FileSet, DraveBex.AEScreens.User);
            auth.priority = -48;
            auth.wrapMode = AEU.WrapMode.Loop;

            auth.Pause();

            DraveBex.AEFunctions.SnapToAELayerPermanent(reelUnit.BaseAuth, reel_anim_pos, auth);

            return auth;
        }
    }
}
