/*
 * Builds and drives the poker table display on top of CasinoGameDispBase. The constructor starts a
 * coroutine that loads the CASINO_POKER file set, creates the looping background with a skin
 * chosen by rule and enters main-game mode, setting IsInitTaskEnd when done. Callers then switch
 * between main game and double-up with ChangeBaseMode, whose mode picks the base layer every later
 * snap uses. The player's hand, dealer card, per-card marks, blink plate and odds plate are placed
 * on named position layers of BaseAuth. Each created player is kept in a field so it can be
 * disposed before being recreated and in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MJM.Casino;
using BribeVex;
using AEU = DraveBex;

namespace CasinoDisp.Card.Poker
{
    public class PokerDispBase : CasinoGameDispBase
	{
        #region Externs

        /// <summary>
        /// Card pack handed to new cards and to in-place face changes in SetMyHand; it is null
        /// until ReloadCardPack is called.
        /// </summary>
        private CardForDisp.CardPack             m_card_pack;

        #endregion /Externs

        /// <summary>
        /// The init coroutine starts here, so methods that touch BaseAuth should wait until
        /// IsInitTaskEnd is true.
        /// </summary>
        public PokerDispBase(CasinoCommonDisp commonDisp, Defines.CasinoPlayerStatus playerStatus, PokerRule rule) : base(commonDisp, playerStatus)
        {
            Rule = rule;
            PlayerHand = new List<PlayerCard>();
            m_init_task = CoroutineBeh.StartCoroutine(initTask(playerStatus));
        }

        #region Variables
        private readonly PokerRule Rule;
        /// <summary>
        /// Current mode; every position path built from getBaseModeLayerName(m_base_mode) follows
        /// it, so it must be updated before any snapping.
        /// </summary>
        private BaseMode m_base_mode;
        private DraveBex.AEPlayer m_blink_plate;
        private PokerOddsPlate m_odds_plate;

        private UnityEngine.Coroutine m_init_task;

        /// <summary>
        /// One effect slot per card position 0 to 4; ids passed to the effect methods index this
        /// array directly.
        /// </summary>
        private DraveBex.AEPlayer[] m_card_effect = new DraveBex.AEPlayer[5];

        public bool IsInitTaskEnd { get; private set; }

        #endregion /Variables

        #region Methods

        public void ReloadCardPack(CardForDisp.CardPack pack)
        {
            this.m_card_pack = pack;
        }

        public List<PlayerCard> PlayerHand { get; private set; }

        public PlayerCard DealerHand { get; private set; }

        #region 予約

        private IEnumerator initTask(Defines.CasinoPlayerStatus playerStatus)
        {
            #region 共通素材のロードを開始＆待機する
            // Loading starts only when the set is not loaded yet, and the coroutine then yields
            // once per frame until it reports loaded.
            if (DraveBex.FileSets.CASINO.CASINO_POKER.IsLoaded == false) {
                DraveBex.FileSets.CASINO.CASINO_POKER.Load(true);
                while (DraveBex.FileSets.CASINO.CASINO_POKER.IsLoaded == false) {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }
            }
            #endregion /ロードを開始＆待機する

            #region 背景素材を作成する
            this.createBaseAuth("MAIN", DraveBex.FileSets.CASINO.CASINO_POKER.FileSet);

            // JokersDouble gets the red skin; every other rule uses the default one.
            if (this.Rule == PokerRule.JokersDouble) {
                this.changeBaseSkin(BaseSkinType.RED);
            } else {
                this.changeBaseSkin(BaseSkinType.DEFAULT);
            }

            this.BaseAuth.wrapMode = AEU.WrapMode.Loop;
            this.BaseAuth.Play();
            #endregion /背景素材を作成する

            // Shows POKER_5BASE, hides POKER_6BASE and clears any card marks and dealer card, as
            // ChangeBaseMode does for MAIN_GAME.
            this.ChangeBaseMode(BaseMode.MAIN_GAME);

            #region WINパネルの初期化
            this.SetWinNum(0);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseAuth.composition, "GAME_RESULT_WIN", false);
            #endregion /WINパネルの初期化

            #region ペイド表示用の文字列を初期化する
            this.ErasePaidNumDisp();
            #endregion /ペイド表示用の文字列を初期化する

            #region チュートリアルボタンを準備する
            CommonDisp.CreateHelpButton();
            #endregion /チュートリアルボタンを準備する

            #region 終了処理
            // Clearing the handle keeps Dispose from stopping a finished coroutine.
            m_init_task = null;
            IsInitTaskEnd = true;
            yield break;
            #endregion /終了処理
        }
        #endregion /予約

        /// <summary>
        /// Stops the init coroutine if it is still running, then releases the help button, base
        /// resources, odds plate, card marks, blink plate, both hands and the background, and
        /// finally unloads CASINO_POKER if loaded. The helpers defined in this class check their
        /// own fields for null, so they tolerate an init that never finished.
        /// </summary>
        public override void Dispose()
        {
            #region 予約を破棄する
            if (this.m_init_task != null) {
                CoroutineBeh.StopCoroutine(this.m_init_task);
                this.m_init_task = null;
            }
            #endregion /予約を破棄する

            #region 共通素材を破棄する
            CommonDisp.DisposeHelpButton();
            #endregion /共通素材を破棄する

            base.Dispose();

            #region オッズ情報表示を破棄する
            this.disposeOddsPlate();
            #endregion /オッズ情報表示を破棄する

            #region プレイヤー情報の演出を破棄する
            this.DisposePlayerCardEffectAll();
            this.DisposeMyHandBlinkPlate();
            #endregion /プレイヤー情報の演出を破棄する

            #region 手札一式を破棄する
            this.disposeMyHand();
            this.DisposeDealerHand();
            #endregion /手札一式を破棄する

            #region 背景素材の破棄
            this.disposeBaseAuth();
            #endregion /背景素材の破棄

            #region おまけ素材を破棄する
            if (DraveBex.FileSets.CASINO.CASINO_POKER.IsLoaded) {
                DraveBex.FileSets.CASINO.CASINO_POKER.Unload();
            }
            #endregion /おまけ素材を破棄する
        }

        #endregion /Methods

        #region CommonGameEvents

        /// <summary>
        /// Shows the layer for the requested mode, hides the other and shows the GAME_RESULT_WIN
        /// panel only in DOUBLE_UP. For example, DOUBLE_UP makes search_mode MAIN_GAME, so
        /// POKER_6BASE is shown and POKER_5BASE hidden. Both modes clear card marks; MAIN_GAME also
        /// drops the dealer card, while DOUBLE_UP resets the dealer mark to DEFAULT. The hand is
        /// re-snapped to the new base layer and the odds plate disposed, so SetupOddsPlate must be
        /// called again afterwards.
        /// </summary>
        public void ChangeBaseMode(BaseMode mode)
        {
            BaseMode search_mode = (mode == BaseMode.DOUBLE_UP) ? BaseMode.MAIN_GAME : BaseMode.DOUBLE_UP;

            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseAuth.composition, this.getBaseModeLayerName(mode), true);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseAuth.composition, this.getBaseModeLayerName(search_mode), false);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseAuth.composition, "GAME_RESULT_WIN", (mode == BaseMode.DOUBLE_UP));

            // Must be set before ChangeDealerMarkMode and snapMyHandToBaseLayer below, since both
            // read it and ChangeDealerMarkMode returns early unless it is DOUBLE_UP.
            this.m_base_mode = mode;

            switch (mode)
            {
                case BaseMode.MAIN_GAME:
                    this.DisposePlayerCardEffectAll();
                    this.DisposeDealerHand();
                    break;

                case BaseMode.DOUBLE_UP:
                    this.DisposePlayerCardEffectAll();
                    this.ChangeDealerMarkMode(DealerMarkMode.DEFAULT);
                    break;
            }

            this.snapMyHandToBaseLayer();
            this.disposeOddsPlate();
        }

        /// <summary>
        /// Maps each mode to its base layer name, which prefixes every position path in this class;
        /// values outside the enum give null.
        /// </summary>
        private string getBaseModeLayerName(BaseMode mode)
        {
            switch (mode)
            {
                case BaseMode.MAIN_GAME:
                    return "POKER_5BASE";

                case BaseMode.DOUBLE_UP:
                    return "POKER_6BASE";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Position layer where the odds plate is snapped; main game and double-up use different
        /// anchors.
        /// </summary>
        private string GetOddsPlateSnapLayerPath(BaseMode mode)
        {
            switch (mode)
            {
                case BaseMode.MAIN_GAME:
                    return "POKER_5BASE/ODDS_WIN__POS";

                case BaseMode.DOUBLE_UP:
                    return "POKER_6BASE/ODDS_WIN_SP__POS";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a fresh sub-message player on each call and shows only the text layer that
        /// matches mode, hiding the other. disp_num is formatted with thousands separators, so 1500
        /// gives "PLAY 1 TO 1,500 CHIPS". Text layers that are not found are skipped. The player is
        /// then handed to ReplaceSubMessage with looping playback.
        /// </summary>
        public void ChangeSubMessageMode(SubMessageMode mode, int disp_num)
        {
            DraveBex.AEPlayer tmp_player = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.TEXT_PLAY1TO_WINUP, DraveBex.AEScreens.User);

            //!< Part.1
            var playUpToText = tmp_player.FindTextLayer("PLAY1TO15CHIPS__TEXT");
            if (playUpToText != null)
            {
                if (mode == SubMessageMode.PLAY_1_TO_X_CHIPS)
                {
                    playUpToText.Text = string.Format("PLAY 1 TO {0:#,0} CHIPS", disp_num);
                    playUpToText.Layer.videoActive = true;
                }
                else
                {
                    playUpToText.Layer.videoActive = false;
                }
            }

            //!< Part.2
            var winUpToText = tmp_player.FindTextLayer("WINUPTO__TEXT");
            if (winUpToText != null)
            {
                if (mode == SubMessageMode.WIN_UPTO_X_CHIPS)
                {
                    winUpToText.Text = string.Format("WIN UPTO {0:#,0} CHIPS", disp_num);
                    winUpToText.Layer.videoActive = true;
                }
                else
                {
                    winUpToText.Layer.videoActive = false;
                }
            }

            this.ReplaceSubMessage(tmp_player, AEU.WrapMode.Loop);
        }

        /// <summary>
        /// Writes four values into the double-up result panel: the original win, the wager, the
        /// next win to try and the next try count. The four text layers are looked up by name on
        /// BaseAuth on each call.
        /// </summary>
        public void UpdateDoubleUpResultWindow(DoubleUpScoreInfo info, int doubleupWager)
        {
            this.BaseAuth.FindTextLayer("GAME_RESULT01__TEXT").Text = info.OriginalWin.ToString();
            this.BaseAuth.FindTextLayer("GAME_RESULT02__TEXT").Text = doubleupWager.ToString();
            this.BaseAuth.FindTextLayer("GAME_RESULT03__TEXT").Text = info.NextWinToTry.ToString();
            this.BaseAuth.FindTextLayer("NEXT_WIN_TO_TRY__TEXT").Text = info.NextTryNum.ToString();
        }

        /// <summary>
        /// Shows or hides the next-win value and its try count together.
        /// </summary>
        public void SetNextWinToTryVisibleFlag(bool in_flag)
        {
            this.BaseAuth.FindTextLayer("GAME_RESULT03__TEXT").Layer.videoActive = in_flag;
            this.BaseAuth.FindTextLayer("NEXT_WIN_TO_TRY__TEXT").Layer.videoActive = in_flag;
        }

        /// <summary>
        /// Does nothing until the background exists and the mode is DOUBLE_UP. It then shows either
        /// DEALER for DEFAULT or DEALER_K for UNLIT under POKER_6BASE, never both.
        /// </summary>
        public void ChangeDealerMarkMode(DealerMarkMode mode)
        {
            if (this.BaseAuth == null)
            {
                return;
            }

            if (this.m_base_mode != BaseMode.DOUBLE_UP)
            {
                return;
            }

            string composition_name = this.getBaseModeLayerName(this.m_base_mode);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseAuth.composition, string.Format("{0}/DEALER", composition_name), (mode == DealerMarkMode.DEFAULT));
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseAuth.composition, string.Format("{0}/DEALER_K", composition_name), (mode == DealerMarkMode.UNLIT));
        }

        /// <summary>
        /// Plays the mark from its first frame; the _EndTime variant below jumps straight to the
        /// last frame instead.
        /// </summary>
        public void CreatePlayerCardEffect(PlayerCardEffectType effectType, int id)
        {
            this.createPlayerCardEffectInner(effectType, id, false);
        }

        public void CreatePlayerCardEffect_EndTime(PlayerCardEffectType effectType, int id)
        {
            this.createPlayerCardEffectInner(effectType, id, true);
        }

        /// <summary>
        /// Replaces whatever effect already sits in slot id; unknown effect types fall through to
        /// the PLAYER mark. HELD marks get priority -26 + id, while both PLAYER marks share -37.
        /// The position number is id + 1 in two digits, so id 0 in main game snaps to
        /// POKER_5BASE/HELD_01__POS.
        /// </summary>
        private void createPlayerCardEffectInner(PlayerCardEffectType effectType, int id, bool isSkipAnimation)
        {
            this.DisposePlayerCardEffect(id);

            DraveBex.AEPlayer tmpPlayer;
            string layerName;
            switch (effectType)
            {
                case PlayerCardEffectType.HELD_MARK:    //!< ホールドマーク
                    tmpPlayer             = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.HELD, DraveBex.AEScreens.User);
                    tmpPlayer.priority    = -26 + id;
                    layerName             = string.Format("{0}/HELD_{1:D2}__POS", this.getBaseModeLayerName(m_base_mode), id + 1);
                    break;

                case PlayerCardEffectType.UNLIT_PLAYER_MARK:    //!< PLAYERマーク（消灯)
                    tmpPlayer             = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.PLAYER_K, DraveBex.AEScreens.User);
                    tmpPlayer.priority    = -37;
                    layerName             = string.Format("{0}/PLAYER_{1:D2}__POS", this.getBaseModeLayerName(m_base_mode), id + 1);
                    break;

                case PlayerCardEffectType.PLAYER_MARK:  //!< プレイヤーマーク
                default:
                    tmpPlayer             = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.PLAYER, DraveBex.AEScreens.User);
                    tmpPlayer.priority    = -37;
                    layerName             = string.Format("{0}/PLAYER_{1:D2}__POS", this.getBaseModeLayerName(m_base_mode), id + 1);
                    break;
            }
            tmpPlayer.wrapMode = AEU.WrapMode.ClampForever;
            if (isSkipAnimation)
            {
                // Setting currentTime to endTime before Play shows the mark's finished state at
                // once.
                tmpPlayer.currentTime = tmpPlayer.endTime;
            }
            tmpPlayer.Play();

            DraveBex.AEFunctions.SnapToAELayer(this.BaseAuth, layerName, tmpPlayer);

            this.m_card_effect[id] = tmpPlayer;
        }

        /// <summary>
        /// Valid ids are 0 to 4; any other id throws IndexOutOfRangeException from the array
        /// access.
        /// </summary>
        public void DisposePlayerCardEffect(int id)
        {
            if (this.m_card_effect[id] != null)
            {
                m_card_effect[id].Dispose();
                m_card_effect[id] = null;
            }
        }

        /// <summary>
        /// The bound 5 matches the length of m_card_effect.
        /// </summary>
        public void DisposePlayerCardEffectAll()
        {
            for (int i = 0; i < 5; ++i)
            {
                DisposePlayerCardEffect(i);
            }
        }

        public bool IsPlayerCardEffectActive(int id)
        {
            return (this.m_card_effect[id] != null) ? true : false;
        }

        /// <summary>
        /// Card i goes to CARD_AUTH_P0{i+1}__POS under the current base layer; the third card in
        /// double-up goes to POKER_6BASE/CARD_AUTH_P03__POS.
        /// </summary>
        private void snapMyHandToBaseLayer()
        {
            var enumerate = PlayerHand.Select((v, i) => new { v, i });
            foreach (var handCard in enumerate)
            {
                string layer_name = string.Format("{0}/CARD_AUTH_P0{1}__POS", this.getBaseModeLayerName(this.m_base_mode), handCard.i + 1);
                handCard.v.SnapToAELayer(this.BaseAuth, layer_name);
            }
        }

        /// <summary>
        /// When the hand already has as many cards as info, faces change in place using
        /// m_card_pack. Otherwise the old cards are disposed and new ones are built with unknown
        /// faces and priorities -36 + index, so five cards get -36 to -32. The new cards are
        /// snapped to the current base layer and then given their faces. An empty info list leaves
        /// the hand empty.
        /// </summary>
        public void SetMyHand(List<CardInfo> info)
        {
            if (PlayerHand.Count == info.Count)
            {
                var enumerable = PlayerHand.Select((v, i) => new { v, i });
                foreach (var handCard in enumerable)
                {
                    handCard.v.ChangeFace(info[handCard.i], this.m_card_pack);
                }
            }
            else
            {
                disposeMyHand();
                int priority = -36;
                var enumerable = info.Select((v, i) => new { v, i });
                foreach (var handCard in enumerable)
                {
                    PlayerCard card = new PlayerCard(handCard.i, this.m_card_pack, new CardInfo(CardDefines.Suit.Unknown, CardDefines.Symbol.Unknown), priority + handCard.i);
                    PlayerHand.Add(card);
                }

                #region スナップ操作
                this.snapMyHandToBaseLayer();
                #endregion /スナップ操作

                #region 見た目の変更
                var enumerate = PlayerHand.Select((v, i) => new { v, i });
                foreach (var handCard in enumerate)
                {
                    handCard.v.ChangeFace(info[handCard.i]);
                }
                #endregion /見た目の変更
            }
        }

        /// <summary>
        /// Resets every card's face to unknown suit and symbol without disposing it, so the cards
        /// stay snapped and a same-sized SetMyHand can reuse them.
        /// </summary>
        public void ClearMyHand()
        {
            foreach (var card in PlayerHand)
            {
                card.ChangeFace(new CardInfo(CardDefines.Suit.Unknown, CardDefines.Symbol.Unknown));
            }
        }

        /// <summary>
        /// Disposes each card, which also removes its touch area, and then empties the list.
        /// </summary>
        private void disposeMyHand()
        {
            foreach (var card in PlayerHand)
            {
                card.Dispose();
            }
            PlayerHand.Clear();
        }

        /// <summary>
        /// If a dealer card exists, only its face changes. Otherwise one is created one priority
        /// above BaseAuth and snapped to CARD_AUTH_D__POS under the current base layer.
        /// </summary>
        public void SetDealerHand(CardInfo info)
        {
            #region 生成済みの場合の操作
            if (this.DealerHand != null)
            {
                DealerHand.ChangeFace(info);
                return;
            }
            #endregion /生成済みの場合の操作

            #region あらかじめ生成しておく

            #region いったん破棄する
            this.DisposeDealerHand();
            #endregion /いったん破棄する

            #region 新規に作成する
            this.DealerHand = new PlayerCard(0, this.m_card_pack, new CardInfo(CardDefines.Suit.Unknown, CardDefines.Symbol.Unknown), this.BaseAuth.priority + 1);

            string layerName = string.Format("{0}/CARD_AUTH_D__POS", this.getBaseModeLayerName(this.m_base_mode));
            this.DealerHand.SnapToAELayer(this.BaseAuth, layerName);
            #endregion /新規に作成する

            #endregion /あらかじめ生成しておく

            #region 見ための変更
            this.DealerHand.ChangeFace(info);
            #endregion /見ための変更
        }

        public void DisposeDealerHand()
        {
            if (this.DealerHand != null)
            {
                DealerHand.Dispose();
                DealerHand = null;
            }
        }

        /// <summary>
        /// Recreates the looping blue blink plate at priority -37 and snaps it to BLINK_BLUE__POS,
        /// a path with no mode prefix, unlike the card positions.
        /// </summary>
        public void CreateMyHandBlinkPlate()
        {
            //!< いったん破棄する
            this.DisposeMyHandBlinkPlate();

            DraveBex.AEPlayer tmpPlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.BLINK_BLUE, DraveBex.AEScreens.User);
            {
                tmpPlayer.priority = -37;   //!< PLAYERマーク＆HELDマーク: 青色プレート
                tmpPlayer.wrapMode = AEU.WrapMode.Loop;
                tmpPlayer.Play();
            }
            this.m_blink_plate = tmpPlayer;

            DraveBex.AEFunctions.SnapToAELayer(this.BaseAuth, "BLINK_BLUE__POS", this.m_blink_plate);
        }

        public void DisposeMyHandBlinkPlate()
        {
            if (this.m_blink_plate != null)
            {
                m_blink_plate.Dispose();
                m_blink_plate = null;
            }
        }

        public bool IsMyHandBlinkPlateActive()
        {
            return (this.m_blink_plate != null);
        }

        /// <summary>
        /// Reads the poker odds from the poker API and picks the double-up or main table by the
        /// current mode, so ChangeBaseMode must run first.
        /// </summary>
        public void SetupOddsPlate(int winLimit, int multiplier = 1)
        {
            PokerAPI pokerApi = GlobalSceneManager.GetPokerAPI();
            PokerAPI.spPokerOdds spPokerOdds = pokerApi.GetSpPokerOdds();

            if (this.m_base_mode == BaseMode.DOUBLE_UP)
            {
                this.setupOddsPlate_Inner(spPokerOdds.oddsDouble, winLimit, multiplier);
            }
            else
            {
                this.setupOddsPlate_Inner(spPokerOdds.oddsMain, winLimit, multiplier);
            }
        }

        /// <summary>
        /// Disposes the old plate and creates one just above BaseAuth's priority for the current
        /// mode and rule. It then snaps the plate to that mode's anchor and fills it from odds_info
        /// with winLimit and multiplier.
        /// </summary>
        private void setupOddsPlate_Inner(List<PokerAPI.PokerHandOdds> odds_info, int winLimit, int multiplier = 1)
        {
            this.disposeOddsPlate();

            this.m_odds_plate = new PokerOddsPlate(this.m_base_mode, this.Rule, this.BaseAuth.priority + 1, DraveBex.AEScreens.User);
            DraveBex.AEFunctions.SnapToAELayer(this.BaseAuth, this.GetOddsPlateSnapLayerPath(this.m_base_mode), this.m_odds_plate.BasePlayer);

            this.m_odds_plate.UpdateDispParams(odds_info, winLimit, multiplier);
        }

        private void disposeOddsPlate()
        {
            if (this.m_odds_plate != null)
            {
                m_odds_plate.Dispose();
                m_odds_plate = null;
            }
        }

        /// <summary>
        /// Needs a plate from SetupOddsPlate since the last ChangeBaseMode or Dispose, both of
        /// which clear m_odds_plate; otherwise the field is null here.
        /// </summary>
        public void BeginLitOdds(PokerAPI.PokerHandName in_hand)
        {
            this.m_odds_plate.BeginLitOdds(in_hand);
        }

        public void EndLitOddsAll()
        {
            this.m_odds_plate.EndLitOddsAll();
        }

        /// <summary>
        /// The draw button lives in the base's bet-button slot and is then passed to
        /// adjustButtonPosition with 0; DisposeDrawButton releases the same slot.
        /// </summary>
        public void CreateDrawButton(Action in_action)
        {
            this.createPokerBetButton(ref this.m_bet_button, "BTN_DRAW", in_action);

            this.adjustButtonPosition(ref this.m_bet_button, 0);
        }

        public void DisposeDrawButton()
        {
            this.disposeBetButtonInner(ref this.m_bet_button);
        }

        #endregion /CommonGameEvents

        #region 背景素材を作成する
        /// <summary>
        /// BaseBet is shown as the bet and as the chip count in the PLAY 1 TO X CHIPS message.
        /// </summary>
        public void setupBgDispCommon(PokerConfig config)
        {
            //!< 賭け金表示
            this.SetBetNum(config.Bet.BaseBet);
            this.ChangeSubMessageMode(SubMessageMode.PLAY_1_TO_X_CHIPS, config.Bet.BaseBet);
        }

        /// <summary>
        /// Sets a title only for JokersWild and JokersDouble; other rules are left with no title.
        /// ChangeBaseMode must come before SetupOddsPlate, because it disposes the plate and sets
        /// the mode that picks the odds table. BaseBet is passed as the odds multiplier.
        /// </summary>
        public void setupBgDispMainGame(PokerConfig config, Defines.CasinoPlayerStatus playerStatus)
        {
            this.CommonDisp.DisposeTitle();
            switch (config.PokerRule)
            {
                case MJM.Casino.PokerRule.JokersWild:
                    this.CommonDisp.CreateTitle("JOKERS_WILD");
                    break;

                case MJM.Casino.PokerRule.JokersDouble:
                    this.CommonDisp.CreateTitle("JOKERS_DOUBLE");
                    break;
            }
            this.ChangeBaseMode(BaseMode.MAIN_GAME);

            int win = playerStatus.WinNum;
            this.SetWinNum(win);

            this.SetupOddsPlate(config.Bet.WinLimit, config.Bet.BaseBet);
        }

        /// <summary>
        /// Follows the same order as the main-game setup, but the double-up wager becomes the odds
        /// multiplier.
        /// </summary>
        public void setupBgDispDoubleUp(PokerConfig config, Defines.CasinoPlayerStatus playerStatus, int doubleUpWager)
        {
            this.CommonDisp.CreateTitle("BOUNS_DOUBLE");
            this.ChangeBaseMode(BaseMode.DOUBLE_UP);

            //!< バウンスゲームの背景
            this.SetWinNum(playerStatus.WinNum);
            this.SetupOddsPlate(config.Bet.WinLimit, doubleUpWager);
        }
        #endregion /背景素材を作成する

        /// <summary>
        /// Player card display that can carry one touch area reporting the card's index back to the
        /// caller.
        /// </summary>
        public class PlayerCard : CardForDisp
        {
            public bool IsHold;
            private TouchWrapper.TouchArea m_touch_area;
            private int m_index;

            public PlayerCard(int index, CardPack cardPack, CardInfo info, int priority)
                : base(cardPack, info, CardDefines.Posture.OPEN, priority, DraveBex.AEScreens.User)
            {
                m_index = index;
            }

            #region Methods

            public override void Dispose()
            {
                this.DisposeTouchArea();
                base.Dispose();
            }

            /// <summary>
            /// Any previous area is removed first, so at most one is registered per card. The area
            /// covers the card's base rect at creation time, and when onPushed is given, a touch
            /// that begins on it calls onPushed with this card's index.
            /// </summary>
            public void CreateTouchArea(TouchWrapper.TouchAreaGroupName group, int priority,Action<int> onPushed)
            {
                this.DisposeTouchArea();
                this.m_touch_area = new TouchWrapper.TouchArea("PlayerCard", new MJM.Collider2D.RectCollider(base.GetBaseRect()), priority);
                if (onPushed != null)
                {
                    this.m_touch_area.FingerTouchBeginEventHandler += (sender, touch) =>
                    {
                        onPushed(m_index);
                    };
                }
                TouchWrapper.TouchManager.AddTouchArea(this.m_touch_area, group);
            }

            /// <summary>
            /// Removes the area from TouchManager and clears the field, so repeated calls do
            /// nothing.
            /// </summary>
            public void DisposeTouchArea()
            {
                if (this.m_touch_area != null)
                {
                    TouchWrapper.TouchManager.RemoveTouchArea(this.m_touch_area);
                    this.m_touch_area = null;
                }
            }

            #endregion /Methods
        }

        #region Enum

        /// <summary>
        /// Chooses which base layer, position paths and odds table are active.
        /// </summary>
        public enum BaseMode
        {
            MAIN_GAME,      //!< ポーカー本編
            DOUBLE_UP       //!< A/Kバウンスゲーム
        }

        public enum DealerMarkMode
        {
            DEFAULT,        //!< マークを表示する
            UNLIT           //!< マーク消灯
        }

        public enum PlayerCardEffectType
        {
            HELD_MARK,              //!< ホールドマークを表示する
            PLAYER_MARK,            //!< PLAYERマークを表示する
            UNLIT_PLAYER_MARK,      //!< PLAYERマークを消す
        }

        /// <summary>
        /// The chip count in the shown text comes from disp_num, not from the numbers in these
        /// comments.
        /// </summary>
        public enum SubMessageMode
        {
            PLAY_1_TO_X_CHIPS,      //!< PLAY 1 TO 15 CHIPS
            WIN_UPTO_X_CHIPS        //!< WIN UPTO 25 CHIPS
        }
        #endregion /Enum
	}
}
