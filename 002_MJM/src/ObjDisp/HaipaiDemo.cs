/*
 * Runs the opening deal animation as a step machine that update advances once per frame using
 * Time.deltaTime. reqStart resets the state, picks the seat whose wind is east to deal first, and
 * moves to the effect step. initForKyokuStart only resets to SLEEP, which update ignores. Update
 * may play a good-starting-hand effect, whose completion callback resumes dealing. It then deals
 * tiles to each occupied seat in turn, closes the hand, waits for the dora flash and marks the run
 * finished. Recovery mode sets both intervals to zero, and replay shortens the deal interval.
 */
using System;
using System.Collections.ObjectModel;
using NORLATEC;
using MJM;
using Game.Player;
using Game.Console;

using UnityEngine;

namespace ObjDisp
{
	public class HaipaiDemo
	{
		private enum HaipaiStep
		{
			SLEEP,					// ここは普段はスルー
			GOOD_PAI_EFFECT,
			GOOD_PAI_EFFECT_WAIT,
			HAIPAI,					// ↓くらいの元気な感じ
			CLOSE,					// バサ！って裏返す
			DORAFLASH,				// プロジェクションマップ演出
			FINISH,					// プロセス全部終わり
		}
		
		private class HaipaiStat
		{
			public HaipaiStep		m_step;
			public float			m_timer;
			/// <summary>
			/// Counts the tiles dealt so far for each seat, capped at 13.
			/// </summary>
			public int[]			m_count;
			/// <summary>
			/// Seat to receive the next batch; reset leaves it unchanged and reqStart sets it.
			/// </summary>
			public int				m_next_seat;
			
			public HaipaiStat()
			{
				m_count = new int[4];
				reset();
			}
			public void reset()
			{
				m_step = HaipaiStep.SLEEP;
				m_timer = 0.0f;
				for (int i = 0; i < m_count.Length; i++) {
					m_count[i] = 0;
				}
			}
		}
		
		private HaipaiStat		m_stat;
		private bool m_isRequestedKouHaipaiEffect;		// 好配牌演出演出を発動させているか

		public HaipaiDemo()
		{
			m_stat = new HaipaiStat();
		}

		public void initForKyokuStart()
		{
			m_stat.reset();
		}
		
		public void reqStart()
		{
			m_stat.reset();
			int firstSeat = -1;
			for (int seat = 0; seat < 4; ++seat) {
				MahjongDefine.Kaze tKaze = (MahjongDefine.Kaze)BribeVex.SpAPI.GetKaze(seat);
				if( tKaze == MahjongDefine.Kaze.Ton ) {
					// The loop index is mapped through GetSeat to the seat number used here. If no
					// seat reports east, dealing starts at seat 0.
					firstSeat = BribeVex.SpAPI.GetSeat(seat);
					break;
				}
			}
			if (firstSeat == -1) {
				firstSeat = 0;
			}
			m_stat.m_next_seat = firstSeat;
			m_stat.m_timer = 0;
			m_stat.m_step = HaipaiStep.GOOD_PAI_EFFECT;
			m_isRequestedKouHaipaiEffect = false;

			GameConsole.onHaipaiStart();
		}
		public bool isFinished()
		{
			if (m_stat.m_step == HaipaiStep.FINISH) {
				return true;
			}
			return false;
		}
		
		public void update()
		{
			float TILE_INTERVAL = 0.12f;		// 配牌時に牌がセットされるインターバル
			float CLOSE_INTERVAL = 0.2f;		// 配牌後に手牌を倒すまでのインターバル
			//
			//	リカバリモードは演出を全部すっとばす（配牌SEが鳴ったりすると致命的に見える演出バグが出る）
			//
			if( BribeVex.SpAPI.IsRecoveryMode() ) {
				TILE_INTERVAL = 0.0f;
				CLOSE_INTERVAL = 0.0f;
			}
			else if (BribeVex.SpAPI.IsReplayGSE())
			{
				float tReplayBaseSpeed = GameConsole.getReplaySpeed();
				if (tReplayBaseSpeed > 0)
				{
					// Only the deal interval scales with replay speed: at speed 2 it becomes 0.06
					// seconds, while the close interval stays 0.2. A speed of zero or less keeps
					// the normal interval.
					TILE_INTERVAL = TILE_INTERVAL / tReplayBaseSpeed;
				}
			}

			PaiControl paiControl = DispManager.getPaiControlWork();
            if (paiControl == null)
            {
                return;
            }

			// ステータスがnullになっているならスルー
			if (m_stat == null)
			{
				return;
			}
			
			if (m_stat.m_step == HaipaiStep.GOOD_PAI_EFFECT) {
				
				// In replay or recovery no effect is tried, and because reqStart cleared the flag,
				// the step goes straight to HAIPAI.
				if (!BribeVex.SpAPI.IsReplayGSE() &&
				    !BribeVex.SpAPI.IsRecoveryMode()) {
					
					// 演出時間分のウェイトを設ける(すると以降走る処理タイミングをずらす必要があるので待つステップを別にしている)
					m_stat.m_step = HaipaiStep.GOOD_PAI_EFFECT_WAIT;
					m_isRequestedKouHaipaiEffect = requestKouHaipaiEffectProcess();
				}
				
				// When the effect starts, the step stays at GOOD_PAI_EFFECT_WAIT, which update
				// does not handle, until the effect's callback sets HAIPAI.
				if (! m_isRequestedKouHaipaiEffect) {
					// 演出を発動させないのなら、配牌ステップを飛ばす
					m_stat.m_step = HaipaiStep.HAIPAI;
				}
				
			}
			else if (m_stat.m_step == HaipaiStep.HAIPAI) {
				m_stat.m_timer += Time.deltaTime;
				if (m_stat.m_timer >= TILE_INTERVAL) {
					int seat = m_stat.m_next_seat;
					PlayerBase pPlayer = DispManager.getRefPlayerBySeat(seat);
					if (pPlayer == null) {
					} else {
						int count = m_stat.m_count[seat];
						// Each turn deals up to four tiles to one seat, so its count goes 4, 8,
						// 12, then 13 on its fourth turn. Positions beyond the player's hand list
						// are counted but not shown.
						if (count < 13) {
							ReadOnlyCollection<PaiData> tTehaiList = pPlayer.tehai.GetTehai();
							for (int i = 0; i < 4; i++) {
                                if (count >= 13) {
                                    break;
                                }
                                if (count < tTehaiList.Count)
                                {
                                    paiControl.addTehaiDirect(seat, tTehaiList[count], Posture.MAX, false);
									paiControl.recalcTranslationDEBUG(seat, false);
								}
								count++;
							}
							m_stat.m_count[seat] = count;
							
							// For seat 0, the console shows the first count tiles of the
							// starting-hand list.
							if (seat == 0) {
								ReadOnlyCollection<PaiData> tHaipaiList = pPlayer.haipai.GetTehai();
								PaiData[] tTehaiArray = new PaiData[count];
								for (int i = 0; i < count; i++) {
									tTehaiArray[i] = tHaipaiList[i];
								}
								GameConsole.setTehaiArray(tTehaiArray);
								if (!BribeVex.SpAPI.IsReplayGSE() &&
								    !BribeVex.SpAPI.IsRecoveryMode() &&
								    m_isRequestedKouHaipaiEffect) {
									GameConsole.requestKouHaipaiStepUpSE();
								}
							}
							
							if (!BribeVex.SpAPI.IsRecoveryMode()) {
								// リカバリーモードでは配牌音は不要
								paiControl.reqHaipaiSE(seat);
							}
							
							m_stat.m_timer = 0;

							// Moves to the next occupied seat; the check count limits the loop to
							// four steps so it ends even if every seat checked is empty.
							int seatCheckCount = 0;
							do {
								m_stat.m_next_seat = (m_stat.m_next_seat + 1) % 4;
								seatCheckCount++;
								if (seatCheckCount == 4) {
									m_stat.m_next_seat = (seat + 1) % 4;
									break;
								}
							} while (DispManager.isEmptySeat(m_stat.m_next_seat));
						} else {
							// Reached when dealing comes back to a seat already holding 13 tiles,
							// which is after each seat in the rotation has had its fourth turn.
							GameConsole.closeTehai(true);
							m_stat.m_timer = 0;
							m_stat.m_step = HaipaiStep.CLOSE;
						}
					}
				}
			} else if (m_stat.m_step == HaipaiStep.CLOSE) {
				m_stat.m_timer += Time.deltaTime;
				if (m_stat.m_timer >= CLOSE_INTERVAL) {
					PlayerBase pPlayer = DispManager.getRefPlayerBySeat(0);
					if (pPlayer == null) {
					} else {
						// Here the console gets the first 13 tiles of seat 0's current hand, not
						// the starting-hand list used during the deal.
						ReadOnlyCollection<PaiData> tHaipaiList = pPlayer.tehai.GetTehai();
						PaiData[] tTehaiArray = new PaiData[13];
						for (int i = 0; i < 13; i++) {
							tTehaiArray[i] = tHaipaiList[i];
						}
						GameConsole.setTehaiArray(tTehaiArray);
					}
					GameConsole.closeTehai(false);
					GameConsole.reqHaipaiDoraFlash();
					m_stat.m_step = HaipaiStep.DORAFLASH;
				}
			} else if (m_stat.m_step == HaipaiStep.DORAFLASH) {
				// The run finishes only once the console has no effect request pending, so
				// isFinished stays false while the dora flash runs.
				if (!GameConsole.isConsoleEffectRequestWaiting()) {
					GameConsole.onHaipaiEnd();
					m_stat.m_step = HaipaiStep.FINISH;
				}
			}
		}
		
		/// <summary>
		/// 配牌中の好牌リーチ演出を発動させる処理。
		/// 演出が発動した場合、演出ターンを終了させる終了イベントの登録も兼ねる
		/// </summary>
		/// <returns>演出を発動させた場合はtrue, しない場合は false</returns>
		private bool requestKouHaipaiEffectProcess()
		{
			bool tIsOK = true;
			int tShantenNum;
			
			// The shanten count is used only when it was obtained; the ratio check then decides
			// whether the effect plays.
			tIsOK &= Game.Console.ShantenDisp.getCurrentShantenNum(out tShantenNum);
			
			if (tIsOK && Game.Console.KouHaipaiEffect.CheckKouHaipaiRatio(tShantenNum)) {
				// 演出者の作成とイベントの登録
				
				m_stat.m_step = HaipaiStep.GOOD_PAI_EFFECT_WAIT;
				
				GameConsole.playKouHaipaiEffect(tShantenNum,
				                                delegate(bool isCancel) {
					// 演出が終了したら配牌ステップに戻るようにする
					m_stat.m_step = HaipaiStep.HAIPAI;
				});
				
				return true;
			}
			
			return false;
		}
		
	}
}
