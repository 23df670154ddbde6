/*
 * Wraps the casino API for one mahjong round as Unity coroutines. Each public method may send an
 * action, then polls the API object from GlobalSceneManager once per frame until the matching
 * response is stored. It copies that response into a container, updates the GameManager displays
 * and hands the container to its callback. Start clears the send flags on GameManager, SetHaipai
 * sends the start action once, and Agari clears that flag again so the next deal sends a new one.
 * Tumo alone does not wait. Tile ids from the API are one higher than local ids, so values are
 * decremented on the way in and incremented on the way out.
 */
using System.Collections;
using UnityEngine;
using Selnolix;
using BribeVex;
using RENVOFEN.ZENROTOR.Casino.SelnoLix;
using Api.Container;
using System.Collections.Generic;

namespace Api
{

    internal class ApiClient
    {

        /// <summary>
        /// Callback types, one per method. Each is called once, when its method finishes.
        /// </summary>
        public delegate void StartComplete(StartData start);
        public delegate void HaipaiComplete(BetData pais);
        public delegate void DahaiComplete();
        public delegate void TumoComplete(TumoData tumo);
        public delegate void AgariComplete(AgariData agari);
        public delegate void RyukyokuComplete(RyukyokuData ryukoku);

        /// <summary>
        /// When true, the methods skip reading responses. Start and Agari then pass an unfilled
        /// container, and SetHaipai, Tumo and Ryukyoku pass null.
        /// </summary>
        private bool isError = false;

        public IEnumerator Start(StartComplete func)
        {
            StartData start = new StartData();

            GameManager gm = GameManager.Instance;
            // Clears all three send flags so nothing counts as sent yet. SetHaipai needs
            // isSendStart to be false before it sends the start action.
            gm.isSendStart = false;
            gm.isSendAgari = false;
            gm.isSendRyukyoku = false;

            CasinoAPI.CheckTimeout timeout = new CasinoAPI.CheckTimeout();

            JanQAPI api = GlobalSceneManager.GetJanQAPI();
            // Waits one frame per pass until both the bet config and the session data have
            // arrived. On timeout a logout with the timeout reason is requested, but the loop
            // keeps polling.
            while (api.GetSpBetConfig() == null || api.GetSpSessionData() == null)
            {
                if (timeout.IsTimeout())
                {
                    api.MakeSpLogout(CasinoAPI.Logoutreason.LO_REASON_TIMEOUT);
                }
                yield return null;
            }
            if (!isError)
            {
                JanQAPI.spRecoverySelnoLix recovery = api.GetSpRecoverySelnoLix();
                // A stored recovery record supplies mode and scene. Without one, the fixed mode 1
                // and scene 10 are used.
                if (api.GetSpRecoverySelnoLix() != null)
                {
                    DecideRecoveryMode(ref start.mode, ref start.scene);
                }
                else
                {
                    start.mode = 1;
                    start.scene = 10;
                }
                // Coin balances and level come from the common response, and the recovery branch
                // below may adjust them.
                spGsCmnRes cmnRes = api.GetSpCommonObject();
                UserPoint point = new UserPoint();
                point.gold_coin = cmnRes.usr.gold;
                point.casino_coin = cmnRes.usr.cchip;
                point.selnolix_coin = cmnRes.usr.mjchip;
                start.user_level = cmnRes.usr.level;
                // Defaults of eight balls and no wins, which the recovery branch may overwrite.
                start.ball_count = 8;
                start.agari_count = 0;
                start.get_total_coin = 0;
                start.yakuman_renchan = 0;
                if (recovery != null)
                {
                    JanQAPI.spSelnoLixResult result = api.GetSpSelnoLixResult();
                    if (result != null)
                    {
                        // With a stored win result, the values are rolled back by the last win.
                        // Example: mjchip 500, last_win 50, renchan 3 and win 200 give coin 450,
                        // agari_count 2 and get_total_coin 150.
                        point.selnolix_coin = cmnRes.usr.mjchip - result.last_win;
                        start.agari_count = result.renchan - 1;
                        start.get_total_coin = result.win - result.last_win;
                        start.yakuman_renchan = result.yakuman_renchan - 1;
                    }
                    else
                    {
                        // Without a win result, the counters from the common response are used as
                        // they are, without subtracting one.
                        spResult resultTemp = api.GetSpCommonObject().result;
                        if (resultTemp != null)
                        {
                            start.agari_count = resultTemp.renchan;
                            start.get_total_coin = resultTemp.win;
                            start.yakuman_renchan = resultTemp.yakuman_renchan;
                        }
                    }
                    spGameStatus gameStatus = api.GetSpCommonObject().status;
                    if (gameStatus != null)
                    {
                        // The remaining ball count comes from the status only when some in-game
                        // response is stored (haipai, tsumo, discard, result or draw); otherwise
                        // the default of eight stays.
                        if( api.GetSpGameHaipai() != null ||
                            api.GetSpGameTsumo() != null ||
                            api.GetSpPlayerDahai() != null ||
                            api.GetSpSelnoLixResult() != null ||
                            api.GetSpRyukyoku() != null)
                        {
                            start.ball_count = gameStatus.zandan;
                            // A stored tsumo takes one more ball unless
                            // GameManager.isNotRetryTsumoCheck returns true for the common
                            // response. Example: zandan 5 with such a tsumo gives ball_count 4.
                            if (api.GetSpGameTsumo() != null && !GameManager.isNotRetryTsumoCheck(api.GetSpCommonObject()))
                            {
                                start.ball_count--;
                            }
                        }
                    }

                }
                start.user_point = point;
                start.bet = GlobalSceneManager.GetBateRate();
                // The starting hand is filled from a fixed 14-entry list, not from any response.
                int[] ss = new int[14];
                int[] ss2 = new int[14] { 31, 31, 31, 32, 32, 32, 33, 33,
                                          4,  5,  6,  2,  3, 14 };
                for (int p = 0; p < ss.Length; p++)
                {
                    ss[p] = ss2[p];
                }
                start.tehai = new HaipaiData();
                start.tehai.pai_ids = ss;
            }
            func(start);
        }

        /// <summary>
        /// Mode is the stored stat plus one and scene is copied as is; for example, stat 1 gives
        /// mode 2. Both arguments stay unchanged when no record is stored.
        /// </summary>
        private void DecideRecoveryMode(ref int mode, ref int scene)
        {
            JanQAPI api = GlobalSceneManager.GetJanQAPI();
            JanQAPI.spRecoverySelnoLix recovery = api.GetSpRecoverySelnoLix();
            if (recovery != null)
            {
                mode = (int)recovery.stat + 1;
                scene = (int)recovery.scene;
            }
        }

        public IEnumerator SetHaipai(HaipaiComplete func, GameMode mode = GameMode.Normal)
        {
            BetData Bet = null;
            HaipaiData pais = new HaipaiData();

            CasinoAPI.CheckTimeout timeout = new CasinoAPI.CheckTimeout();

            GameManager gm = GameManager.Instance;
            // Clears the end-of-hand flags so the coming Agari call sends its action again.
            gm.isSendAgari = false;
            gm.isSendRyukyoku = false;

            JanQAPI api = GlobalSceneManager.GetJanQAPI();
            // The start action is sent only while isSendStart is false and no recovery record is
            // stored. Otherwise the method only waits for the haipai response.
            if (gm.isSendStart == false && api.GetSpRecoverySelnoLix() == null)
            {
                api.sendActionStart();
                gm.isSendStart = true;
            }

            // Same frame-by-frame wait as in Start, here for the haipai response.
            while (api.GetSpGameHaipai() == null)
            {
                if (timeout.IsTimeout())
                {
                    api.MakeSpLogout(CasinoAPI.Logoutreason.LO_REASON_TIMEOUT);
                }
                yield return null;
            }
            if (!isError)
            {
                JanQAPI.spGameHaipai haipai = api.GetSpGameHaipai();
                // Copies the dealt tiles into a fixed 14-slot array, shifting each id down by one.
                // Slots beyond the received count hold 9999; for example, 13 received tiles leave
                // ii[13] at 9999.
                int[] ii = new int[14];
                for (int t = 0; t < ii.Length; t++)
                {
                    ii[t] = 9999;
                    if (t < haipai.haipai.Count)
                    {
                        ii[t] = haipai.haipai[t] - 1;
                    }
                }
                pais.pai_ids = ii;
                pais.dora_id = haipai.omoDora - 1;
                pais.ura_dora_id = haipai.uraDora - 1;

                Bet = new BetData();
                Bet.haipai_data = pais;
                // Both the maximum and the current ball count start at the remaining count in the
                // response.
                Bet.ball_max = Bet.ball_count = haipai.zandan;
                UserPoint point = new UserPoint();
                point.gold_coin = haipai.gold;
                point.casino_coin = haipai.cchip;
                point.selnolix_coin = haipai.mjchip;
                Bet.user_point = point;

                GameManager manager = GameManager.Instance;
                // The level shown is the one GameManager held before this response. A higher level
                // in the response triggers the level-up demo below.
                manager.SetTopWindow(	haipai.gold,
                                        haipai.mjchip,
                                        haipai.cchip,
                                        manager.mCurrentCasinoLevel,
                                        GlobalSceneManager.GetBateRate());
                if (manager.mCurrentCasinoLevel < haipai.level)
                {
                    manager.RequestLevelUpDemo(haipai.level);
                }

                // Same balances repackaged for the bet menu. Fundage takes them in the order
                // mjchip, gold, cchip.
                CasinoDisp.Defines.Fundage tmp = new CasinoDisp.Defines.Fundage( haipai.mjchip, haipai.gold, haipai.cchip );
                CasinoDisp.Defines.CasinoPlayerStatus status = new CasinoDisp.Defines.CasinoPlayerStatus(	tmp,
                                                                                                        haipai.level,
                                                                                                        0 );
                manager.UpdateSelnolixBetMenuPlayerStatus(status);
            }
            func(Bet);
            // Once the recovery record is dropped, later SetHaipai calls send the start action
            // again whenever isSendStart is false.
            api.DeleteSpRecoverySelnoLix();
        }

        public IEnumerator Dahai(DahaiComplete func, bool reach, int pai_pos, int pai_id)
        {
            CasinoAPI.CheckTimeout timeout = new CasinoAPI.CheckTimeout();

            JanQAPI api = GlobalSceneManager.GetJanQAPI();
            List<Mentsu> mentsu = new List<Mentsu>();
            TenpaiType tenpai = TenpaiType.None;

            // The tenpai type is judged locally only when JudgeHuoLiao reports tenpai. The group
            // count for the discarded position decides it: 5 means Normal, 7 means Chitoi and any
            // other count means Kokushi. Otherwise None and an empty list are sent.
            if( Selnolix.Mahjong.JudgeHuoLiao.isTenpai() )
            {
                GameManager manager = GameManager.Instance;
                mentsu = manager.GetMentsu( pai_pos );
                if (mentsu.Count == 5){
                    tenpai = TenpaiType.Normal;
                }else if( mentsu.Count == 7 ){
                    tenpai = TenpaiType.Chitoi;
                }else{
                    tenpai = TenpaiType.Kokushi;
                }
            }

            // The tile id is raised by one for the API, so local 0 is sent as 1.
            api.sendActionDahai(reach, pai_pos, pai_id + 1, tenpai, mentsu);

            while (api.GetSpPlayerDahai() == null)
            {
                if (timeout.IsTimeout())
                {
                    api.MakeSpLogout(CasinoAPI.Logoutreason.LO_REASON_TIMEOUT);
                }
                yield return null;
            }
            if (!isError)
            {
                GameManager manager = GameManager.Instance;
                // Riichi and double riichi flags are refreshed from the API once the discard
                // response is stored.
                manager.SetRichi(api.IsRichi());
                manager.SetWRichi(api.IsWRichi());
            }
            func();
        }

        /// <summary>
        /// Not a coroutine and never waits. It requires GetSpGameTsumo to already return a response
        /// and dereferences it without a null check.
        /// </summary>
        public void Tumo(TumoComplete func, int area, GameMode mode = GameMode.Normal)
        {
            TumoData tumo = null;

            JanQAPI api = GlobalSceneManager.GetJanQAPI();
            if (!isError)
            {
                tumo = new TumoData();

                JanQAPI.spGameTsumo spTsumo = api.GetSpGameTsumo();
                tumo.haipai_data = new HaipaiData();
                // ToArray gives a separate array, so the in-place decrement below does not alter
                // the stored response list.
                tumo.haipai_data.pai_ids = spTsumo.tehai.ToArray();
                tumo.is_replay = spTsumo.replay;
                tumo.ball_count = spTsumo.zandan;

                // Every hand, dora and drawn-tile id is shifted down by one to local numbering.
                for (int i = 0; i < tumo.haipai_data.pai_ids.Length; i++)
                {
                    tumo.haipai_data.pai_ids[i] = tumo.haipai_data.pai_ids[i] - 1;
                }
                tumo.haipai_data.dora_id = spTsumo.omo_dora - 1;
                tumo.haipai_data.ura_dora_id = spTsumo.ura_dora - 1;

                tumo.tsumo_pai_id = spTsumo.pai - 1;

                UserPoint point = new UserPoint();
                point.gold_coin = spTsumo.gold;
                point.casino_coin = spTsumo.cchip;
                point.selnolix_coin = spTsumo.mjchip;
                tumo.user_point = point;

                GameManager manager = GameManager.Instance;
                manager.SetRichi(api.IsRichi());
                manager.SetWRichi(api.IsWRichi());

                GameManager gameManager = GameManager.Instance;
                // Unlike SetHaipai, the top display here takes the level from the response.
                gameManager.SetTopWindow(spTsumo.gold,
                                         spTsumo.mjchip,
                                         spTsumo.cchip,
                                         spTsumo.level,
                                         GlobalSceneManager.GetBateRate());
            }
            func(tumo);
        }

        public IEnumerator Agari(AgariComplete func, GameMode mode = GameMode.Normal)
        {
            AgariData agari = new AgariData();

            CasinoAPI.CheckTimeout timeout = new CasinoAPI.CheckTimeout();

            GameManager gm = GameManager.Instance;
            JanQAPI api = GlobalSceneManager.GetJanQAPI();
            // The win is reported only once. A repeated call after isSendAgari is set skips
            // straight to waiting for the result.
            if (gm.isSendAgari == false)
            {
                // MakeResult runs before the hand, groups and yaku are read, and runs again after
                // the ura dora from the response is set.
                gm.MakeResult();
                List<int> temp = gm.GetTehai();
                List<int> tehai = new List<int>();
                // Hand ids are raised by one for the API, so local 0 becomes 1.
                foreach (int id in temp)
                {
                    tehai.Add(id + 1);
                }

                // Index -1 is passed here, whereas Dahai passes the discarded position.
                List<Mentsu> mentsus = GameManager.Instance.GetMentsu(-1);
                List<Selnolix.Mahjong.YAKU> lyaku = gm.GetAgariYakuList();
                List<int> yaku = new List<int>();
                foreach (Selnolix.Mahjong.YAKU id in lyaku)
                {
                    yaku.Add((int)id);
                }
                int omodora = Selnolix.Mahjong.JudgeYaku.getOmoDoraCount();
                int uradora = Selnolix.Mahjong.JudgeYaku.getUraDoraCount();

                api.sendActionAgari (gm.GetAgariYakuman(), gm.GetAgariHan(), omodora, uradora, tehai, mentsus, yaku);
                gm.isSendAgari = true;
                // Clearing isSendStart lets the next SetHaipai send a new start action.
                gm.isSendStart = false;
            }

            while (api.GetSpSelnoLixResult() == null)
            {
                if (timeout.IsTimeout())
                {
                    api.MakeSpLogout(CasinoAPI.Logoutreason.LO_REASON_TIMEOUT);
                }
                yield return null;
            }
            if (!isError)
            {
                JanQAPI.spSelnoLixResult result = api.GetSpSelnoLixResult();
                UserPoint point = new UserPoint();
                point.gold_coin = result.gold;
                point.casino_coin = result.cchip;
                point.selnolix_coin = result.mjchip;
                agari.agari_count = result.renchan;
                agari.get_coin = result.last_win;
                agari.get_total_coin = result.win;
                agari.coin_odds = result.odds;
                agari.yakuman_count = result.yakuman_count;
                agari.yakuman_renchan = result.yakuman_renchan;
                agari.user_point = new UserPoint();

                gm.SetRichi(api.IsRichi());
                gm.SetWRichi(api.IsWRichi());

                // NORMAL, PARENCHAN and YAKUMAN map to next_mode 1, 2 and 3. Any other status
                // leaves next_mode at 0.
                switch (result.status)
                {
                    case JanQAPI.PlayStat.NORMAL:
                        agari.next_mode = 1;
                        break;
                    case JanQAPI.PlayStat.PARENCHAN:
                        agari.next_mode = 2;
                        break;
                    case JanQAPI.PlayStat.YAKUMAN:
                        agari.next_mode = 3;
                        break;
                }
                // The ura dora comes from the result response, shifted down by one, and is set
                // before the second MakeResult call.
                gm.SetUraDraPaiId((Selnolix.Mahjong.PaiId)(api.GetResultUraDora()-1));

                gm.MakeResult();

                // The final balances and level are kept on GameManager in a new
                // ResultPlayerStatus, replacing any earlier one.
                gm.mResultPlayerStatus = new GameManager.ResultPlayerStatus();
                gm.mResultPlayerStatus.mGold = result.gold;
                gm.mResultPlayerStatus.mMjChip = result.mjchip;
                gm.mResultPlayerStatus.mCChip = result.cchip;
                gm.mResultPlayerStatus.mLevel = result.level;
                gm.mResultPlayerStatus.mBetRate = GlobalSceneManager.GetBateRate();
            }
            func(agari);
        }

        public IEnumerator Ryukyoku(RyukyokuComplete func)
        {
            RyukyokuData ryukoku = null;

            CasinoAPI.CheckTimeout timeout = new CasinoAPI.CheckTimeout();

            JanQAPI api = GlobalSceneManager.GetJanQAPI();

            // One frame passes before the first check for the draw response.
            yield return null;

            while (api.GetSpRyukyoku() == null)
            {
                if (timeout.IsTimeout())
                {
                    api.MakeSpLogout(CasinoAPI.Logoutreason.LO_REASON_TIMEOUT);
                }
                yield return null;
            }
            if (!isError)
            {
                ryukoku = new RyukyokuData();
                // A draw always leads to next_mode 1.
                ryukoku.next_mode = 1;

                JanQAPI.spRyukyoku spRyukyoku = api.GetSpRyukyoku();

                GameManager manager = GameManager.Instance;
                manager.SetTopWindow(	spRyukyoku.gold,
                                        spRyukyoku.mjchip,
                                        spRyukyoku.cchip,
                                        spRyukyoku.level,
                                        GlobalSceneManager.GetBateRate());


                CasinoDisp.Defines.Fundage tmp = new CasinoDisp.Defines.Fundage( spRyukyoku.mjchip, spRyukyoku.gold, spRyukyoku.cchip );
                CasinoDisp.Defines.CasinoPlayerStatus status = new CasinoDisp.Defines.CasinoPlayerStatus(	tmp,
                                                                                                        spRyukyoku.level,
                                                                                                        0 );

                manager.UpdateSelnolixBetMenuPlayerStatus(status);

                GameManager gameManager = GameManager.Instance;
                // The common response, not the draw response, is handed to GameManager for the
                // draw parameters.
                gameManager.SetRyukyokuParam(api.GetSpCommonObject());
            }
            // The draw response is deleted even when isError is set, so a later call waits for a
            // new one. One more frame passes before the callback.
            api.DeleteSpRyukyoku();
            yield return null;
            func(ryukoku);
        }
    }
}
