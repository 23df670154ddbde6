/*
 * Plays the win (agari) presentation for one hand, then picks the sequence that follows. OnEntry
 * starts one of two coroutines on the parent. The replay path runs for URL replays with no result
 * data; the normal path runs otherwise. Each coroutine goes through the winning seats one at a
 * time. It requests a tsumo or ron display, plays the jingle and commentary once at the last
 * winner, and waits frame by frame until that seat's display is idle. Finishing sets _isFinish,
 * which isFinish reports; in network play onUpdate can also set it early. createNextSequence
 * returns next if the replay dialog assigned it, otherwise a sequence chosen by the same replay
 * test used in OnEntry.
 */
using NORLATEC;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Console;

namespace Game
{
	class AgariSequence : GameSequenceBase
	{
		/// <summary>
		/// Set by the end of either coroutine, by the replay dialog callback, or by the network
		/// check in onUpdate.
		/// </summary>
		bool _isFinish = false;
		MJM.SkipButton skipButton;
		/// <summary>
		/// Assigned only by the replay restart dialog, and it takes priority in createNextSequence.
		/// </summary>
		MJM.Sequence.SequenceBase<GameSequenceManager> next;
		/// <summary>
		/// Kept in a field so the dialog callback can dispose it and clear it.
		/// </summary>
		MJM.SystemUI.MessageDialog restartDialog;

		public AgariSequence(GameSequenceManager parent) : base(parent)
		{
		}

		override public void OnEntry()
		{
			BribeVex.SpAPI.SetSequenceDisconnect(BribeVex.SpAPI.MjSequence.Agari);

			base.OnEntry();
			
			// This must match the test in createNextSequence, so a replay without result data
			// never falls through to YakuDisplaySequence.
			if (MJM.ReplayUtil.isUrlReplay() && !MJM.ReplayUtil.IsResultExist()) {
				this.parent.StartCoroutine(WaitEffect_Replay()); //リプレイ
			}
			else {
				this.parent.StartCoroutine(WaitEffect());
			}
		}

		override public void OnExit()
		{
			base.OnExit();
			if (skipButton != null)
			{
				skipButton.Dispose();
				skipButton = null;
			}
			if (BribeVex.SpAPI.IsVsNetwork()) {
				BribeVex.SpAPI.SendFinishKyoku();
			}
		}

		protected override bool isFinish()
		{
			return _isFinish;
		}

		protected override void onUpdate()
		{
			// Does no per-frame work; in network play a true CheckInvestigation ends the sequence
			// whatever stage the coroutine has reached.
			if (BribeVex.SpAPI.IsVsNetwork() && BribeVex.SpAPI.CheckInvestigation()) {
				_isFinish = true;
			}
		}

		protected override MJM.Sequence.SequenceBase<GameSequenceManager> createNextSequence()
		{
			if (next != null) {
				return next;
			}
			if (MJM.ReplayUtil.isUrlReplay() && !MJM.ReplayUtil.IsResultExist()) {
				//次の動画再生
				return new FinishGameSequence(parent);
			}
			return new YakuDisplaySequence(parent);
		}

		/// <summary>
		/// Replay counterpart of WaitEffect: it takes seats and effect sizes from ReplayUtil
		/// instead of yakuDisplayParam, and ends with a restart prompt instead of finishing
		/// directly.
		/// </summary>
		IEnumerator WaitEffect_Replay() {
			List<int> agari_seat_list = MJM.ReplayUtil.getAgariSeat();
			int last_agari_seat = -1;
			bool is_included_myself_to_agari = false;

			// First pass: finds the last winning seat and whether seat 0 won. For seats [2, 0],
			// last_agari_seat is 0 and the flag is true.
			foreach (int a in agari_seat_list) {
				last_agari_seat = a;
				if (a == 0) {
					is_included_myself_to_agari = true;
				}
			}

			foreach (int seat in agari_seat_list) {
				Console.AGARI_EFFECT_LEVEL eff_level;
				// Lightning sizes 1, 2 and 3 map to SMALL, MIDDLE and LARGE; any other value gives
				// NONE.
				switch (MJM.ReplayUtil.getLightningSize(seat)) {
				case 1:        eff_level = Console.AGARI_EFFECT_LEVEL.SMALL;     break;
				case 2:        eff_level = Console.AGARI_EFFECT_LEVEL.MIDDLE;    break;
				case 3:        eff_level = Console.AGARI_EFFECT_LEVEL.LARGE;     break;
				default:       eff_level = Console.AGARI_EFFECT_LEVEL.NONE;      break;
				}

				if (MJM.ReplayUtil.isTsumoAgari()) {
					SoundManager.stopBGM();
					// No result object exists in replay, so the info is built from null and both
					// mangan counts are filled from the replay data. The tsumo request passes
					// false for its flag, where WaitEffect derives it from han.
					UanAgariInfo agari_info = new UanAgariInfo(null);
					agari_info.setAgariManganNum( MJM.ReplayUtil.getManganNum(seat) );
					agari_info.setUnAgariManganNum( MJM.ReplayUtil.getManganNum(seat) );
					DispManager.reqTsumoAgari(seat, eff_level, false, agari_info);
				} else {
					SoundManager.stopBGM();
					UanAgariInfo agari_info = new UanAgariInfo(null);
					agari_info.setAgariManganNum( MJM.ReplayUtil.getManganNum(seat) );
					agari_info.setUnAgariManganNum( MJM.ReplayUtil.getManganNum(seat) );
					DispManager.reqRonAgari(seat, eff_level, agari_info);
				}

				// The jingle and commentary fire once, right after the last winner's request.
				if (seat == last_agari_seat) {
					DispManager.reqAgariJingle(is_included_myself_to_agari);

					Commentary.Manager.onAfterAgari();
				}

				// Blocks until this seat's hand is idle and the console allows effect cancel, so
				// winners are shown strictly one after another.
				while(DispManager.isHandBusy(seat, ObjDisp.MotKind.NULL) || !GameConsole.isConsoleEffectCancelEnable() ) {
					yield return new UnityEngine.WaitForFixedUpdate();
				}
			}
			// After the last winner there is a 5 s pause, then skip ends and the restart dialog
			// opens.
			yield return new UnityEngine.WaitForSeconds(5.0f);
			MJM.SequenceAuthController.SkipManager.SkipEnd();

			restartDialog = new MJM.SystemUI.MessageDialog("もう一度再生しますか？", new MJM.SystemUI.MessageDialog.ButtonType[] {
				MJM.SystemUI.MessageDialog.ButtonType.OK,
				MJM.SystemUI.MessageDialog.ButtonType.Cancel,
			});
			// OK sets the restart flags and restarts from StartGameSequence; any other button
			// leads to QuitReplaySequence. _isFinish is set last so next is already assigned when
			// createNextSequence runs.
			restartDialog.OnPush.AddOnceEventListener(delegate (MJM.SystemUI.MessageDialog.ButtonType btn)
			{
				if (btn == MJM.SystemUI.MessageDialog.ButtonType.OK)
				{
					GameConsole.IsRestartReplayRequested = false;
					GameConsole.IsReplayRestarting = true;
					next = new StartGameSequence(parent);
				}
				else
				{
					next = new QuitReplaySequence(parent);
				}

				if (restartDialog != null)
				{
					restartDialog.Dispose();
					restartDialog = null;
				}

				_isFinish = true;
			});
		}

		IEnumerator WaitEffect()
		{
			// SE伏せ　和了演出SE再生中はだめ
			while (DispManager.isAutoAgariEventIsBusy())
			{
				yield return new UnityEngine.WaitForFixedUpdate();
			}

			//終局牌姿データPL更新　来ないとめくれません
			while (!BribeVex.SpAPI.IsReplayGSE() && !DispManager.IsFinKyokuPlDataReceived())
			{
				// This waits frame by frame until the data arrives.
				yield return new UnityEngine.WaitForFixedUpdate();
			}

			//全プレイヤのめくり演出処理をまとめて
			foreach (var result in this.parent.yakuDisplayParam.AgariResult)
			{
				// Marks every winning seat before any reveal starts; PlayerID is mapped to a seat
				// through baManager.
				if (result != null)
				{
					int seat = this.parent.baManager.PlayerDatas[result.PlayerID].Seat;
					DispManager.setAgariFlag(seat);
				}
			}

			// is_tehai_received becomes true only in network play, so outside it
			// finishSetTehaiArrayOnKyokuEnd runs again for each winner.
			var is_tehai_received = false;
			int    last_agari_seat = -1;
			var is_included_myself_to_agari = false;

			// Same last-seat and seat-0 scan as the replay path, but on seats mapped from
			// PlayerID; null results are skipped.
			foreach (var result in this.parent.yakuDisplayParam.AgariResult) {
				if (result == null) continue;
				last_agari_seat = this.parent.baManager.PlayerDatas[result.PlayerID].Seat;
				if (last_agari_seat == 0) is_included_myself_to_agari = true;
			}

			foreach (var result in this.parent.yakuDisplayParam.AgariResult)
			{
				if (result != null)
				{
					var seat = this.parent.baManager.PlayerDatas[result.PlayerID].Seat;

					if (!is_tehai_received) {
						if (BribeVex.SpAPI.IsVsNetwork()) {
							BribeVex.SpAPI.OverWriteTehai();
							is_tehai_received = true;
						}
						DispManager.finishSetTehaiArrayOnKyokuEnd();
					}

					// Nagashi mangan gets no display request here, but it still counts for the
					// jingle and still waits on the hand below.
					if( result.isNagashiMangan ){
					}
					else if (result.IsTsumo)
					{
						var agari_plate = decideEffectLevel(seat, result);

						SoundManager.stopBGM();
						UanAgariInfo agari_info = new UanAgariInfo(result);
						// The tsumo flag is true when the info reports 4 or more han, for example
						// a 4-han tsumo.
						DispManager.reqTsumoAgari(seat, agari_plate, (agari_info.getUnAgariHan() >= 4), agari_info);
					}
					else
					{
						var agari_plate = decideEffectLevel(seat, result);

						SoundManager.stopBGM();
						UanAgariInfo agari_info = new UanAgariInfo(result);
						DispManager.reqRonAgari(seat, agari_plate, agari_info);
					}
					
					if ( seat == last_agari_seat ) {
						DispManager.reqAgariJingle(is_included_myself_to_agari);

						Commentary.Manager.onAfterAgari();
					}

					// Besides the hand and console checks used in the replay path, this also waits
					// for the ron-without-effect task.
					while(DispManager.isHandBusy(seat, ObjDisp.MotKind.NULL) || DispManager.isRonAgariWithoutEffectTaskBusy() || !GameConsole.isConsoleEffectCancelEnable() )
					{
						yield return new UnityEngine.WaitForFixedUpdate();
					}
	
					
				}
			}
			// A fixed 1.5 s pause after the last winner before the sequence may end.
			yield return new UnityEngine.WaitForSeconds(1.5f);
			_isFinish = true;
		}

		/// <summary>
		/// Picks the effect size from the mangan class with ura dora removed. Below mangan
		/// (MN_NULL) it is MIDDLE for a riichi ron and SMALL otherwise. Mangan and haneman give
		/// MIDDLE, and any other class gives LARGE. For ron outside practice, the device setting
		/// can then lower this to NONE. Example: a 2-han riichi ron by seat 1 under MYSELF_ONLY
		/// gives MIDDLE, which becomes NONE.
		/// </summary>
		Console.AGARI_EFFECT_LEVEL decideEffectLevel (int seat, YakuDisplayParam.YakuAgariResult result)
		{
			Console.AGARI_EFFECT_LEVEL agari_plate;

			NORLATEC.ManganNum mangan_num = this.getManganNumWithoutUraDora(result);

			switch (mangan_num) {
			case NORLATEC.ManganNum.MN_NULL:
				if (!result.IsTsumo && result.isReach) {
					agari_plate = Console.AGARI_EFFECT_LEVEL.MIDDLE;
				} else {
					agari_plate = Console.AGARI_EFFECT_LEVEL.SMALL;
				}
				break;
			case NORLATEC.ManganNum.MN_MANGAN: case NORLATEC.ManganNum.MN_HANEMAN:
				agari_plate = Console.AGARI_EFFECT_LEVEL.MIDDLE;
				break;
			default:
				agari_plate = Console.AGARI_EFFECT_LEVEL.LARGE;
				break;
			}

			// Tsumo and practice wins keep the level from the mangan class; only the setting case
			// NONE or MYSELF_ONLY for a seat other than 0 lowers it.
			if (!result.IsTsumo && !Menu.TrainingMode.GlobalTrainingStatus.IsPracticeBusy) {
				//他家にロンした時の設定加味
				switch (Config.ConfigWatcher.Config.Device.AgariEffectUser) {
				case Config.DeviceSetting.EffectUser.NONE:
					agari_plate = Console.AGARI_EFFECT_LEVEL.NONE;
					break;
				case Config.DeviceSetting.EffectUser.MYSELF_ONLY:
					if (seat != 0) {
						agari_plate = Console.AGARI_EFFECT_LEVEL.NONE;
					}
					break;
				default:
					break;
				}
			}

			return agari_plate;
		}

		/// <summary>
		/// Returns the mangan class the hand would have without ura dora. The removal applies only
		/// when ura_dora is present, a riichi or double riichi yaku is listed, and dora han is
		/// above 0. Deflation comes from the replay rule in replay, otherwise from the game mode.
		/// </summary>
		NORLATEC.ManganNum getManganNumWithoutUraDora ( YakuDisplayParam.YakuAgariResult in_result ) {
			int fu = in_result.fu;
			int han = in_result.han;

			if (in_result.ura_dora != null) {
				int dora_count = 0;
				bool isReachAgari = false;
				foreach( YakuDisplayParam.AgariYaku yaku in in_result.yaku ){
					if( yaku.yaku == NORLATEC.YakuName.YN_DORA ){ dora_count += yaku.han; }
					else if( yaku.yaku == NORLATEC.YakuName.YN_REACH || yaku.yaku == NORLATEC.YakuName.YN_W_REACH ){ isReachAgari = true; }
				}

				if (isReachAgari && dora_count > 0) {
					// 裏の枚数を計算
					int ura_dora_count = 0;
					// Counts every tile in the hand, in the calls and, for ron, the winning tile
					// whose paiNum equals an entry of ura_dora.
					foreach (MJM.PaiNum ura_dora in in_result.ura_dora) {
						foreach( MJM.PaiData hai in in_result.Tehai ){
							if (hai.paiNum == ura_dora) { ura_dora_count++; }
						}
						foreach( MJM.TehaiNaki naki in in_result.naki ){
							foreach( MJM.PaiData hai in naki.pai ){
								if (hai.paiNum == ura_dora) { ura_dora_count++; }
							}
						}
						if (!in_result.IsTsumo) {
							if (in_result.RonAgariPai.paiNum == ura_dora) { ura_dora_count++; }
						}
					}

					if (ura_dora_count > 0) {
						// The count is subtracted only when it fits in both han and dora_count.
						// Example: han 5, dora 3, 2 matches gives han 3. With 4 matches and dora 3
						// nothing is subtracted.
						if (ura_dora_count <= han && ura_dora_count <= dora_count) {
							han -= ura_dora_count;
						}
					}
				}
			}

			bool isDeflationReplay = false;
			if (BribeVex.SpAPI.IsReplayGSE()) {
				switch (BribeVex.SpAPI.GetReplayRule()) {
				case BribeVex.SpAPI.ReplayRule.DEFLATION:
					isDeflationReplay = true;
					break;
				}
			} else {
				isDeflationReplay = MJM.GameModeUtil.IsDeflationRule();
			}

			// The kazoe yakuman check also uses the reduced han.
			return NORLATEC.Utility.GET_MANGAN_NUM(han, fu, isDeflationReplay, NORLATEC.Utility.IS_KAZOE_YAKUMAN(han, in_result.yakuman));
		}
	}
}
