/*
 * Drives the 3D tile display for every seat. It keeps two sets of PaiSeat objects: the
 * default-space set under one root and the cut-in-space set under another. Game events such as
 * draws, discards, calls, wins, hand reveals and dora cut-ins go to the right seat's hand, discard
 * and called-tile groups. When DispConfig.checkHandEnable is true, each event becomes a
 * HandRequest whose MotSubAction callbacks (the MotAction_* methods) realign tiles, shadows and
 * touch areas at motion start or end; otherwise the layout changes are applied at once and a dummy
 * motion is queued, so busy checks still wait. The last discard and the ron and tsumo targets are
 * kept between calls for the call and ron markers and the win effects. callback and callback_late
 * are driven per frame, and resetBa clears per-round state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using MJM;
using NORLATEC;
using Sound;

namespace ObjDisp
{
	/// <summary>
	/// Owns its seats and the godhand blackout and glitter effects; Dispose releases them, after
	/// which isActive reports false and the per-frame entry points do nothing.
	/// </summary>
	public class PaiControl : System.IDisposable
	{
		/// <summary>
		/// Public flag that the constructor and resetBa set to false; nothing in this class reads
		/// it.
		/// </summary>
		public bool IsHandErrorMode;

		/** レイアウトDisppaiのparent object. */
		private GameObject m_gobj_default;
		/// <summary>
		/// Root for the cut-in seats; it gets the same object name as the default root and is
		/// placed at the CUTIN_SPACE layout root when a parent is given.
		/// </summary>
		private GameObject m_gobj_cutin;
		/// <summary>
		/// Indexes 0 to MAX_SEAT_NUM-1 hold the default-space seats and the next MAX_SEAT_NUM hold
		/// the cut-in seats for the same seat numbers; with MAX_SEAT_NUM of 4, index 6 is the
		/// cut-in copy of seat 2.
		/// </summary>
		private PaiSeat[] m_pai_seat = new PaiSeat[DispConfig.MAX_SEAT_NUM * 2];
		/// <summary>
		/// Seat of the most recent discard, or -1 when there is none; execSutehai sets it, resetBa
		/// clears it, and the call marker and chi/pon/minkan handling refuse to act while it is -1.
		/// </summary>
		private int m_last_sutehai_seat;
		/// <summary>
		/// Tile number of the most recent discard; only getLastSutehaiPaiNum reads it.
		/// </summary>
		private PaiNum m_last_sutehai_painum;
		/// <summary>
		/// Seat whose tile a ron would take: the discarder after execSutehai, or the caller after a
		/// kakan or ankan; -1 after resetBa.
		/// </summary>
		private int m_last_ron_target_seat;
		/// <summary>
		/// Tile a ron would take, used by the ron marker and getRonEffectTarget; it is the newest
		/// discard, or the kan set's chankan target after a kakan or ankan.
		/// </summary>
		private DispPai m_last_ron_target;
		/// <summary>
		/// True only while the ron target came from a kakan or ankan; each new discard sets it back
		/// to false.
		/// </summary>
		private bool m_is_chankan_target;
		/// <summary>
		/// Rightmost hand tile captured right after the last reqTsumo added it;
		/// getTsumoEffectTarget returns it.
		/// </summary>
		private DispPai m_tsumo_target;
		private NakiRonMarker m_marker;
		private PaiLockEffect3D m_pai_lock_effect;

		// for avoiding (or force executing) GC Collect
		public float m_gc_timer;
		/// <summary>
		/// GC forcing stays off until EnableGC sets it; every resetBa turns it off again.
		/// </summary>
		private bool m_is_gc_enable;

		// ゴッドハンド開演出関連のフィールド群
		UnityEngine.Coroutine m_ELGodhandOpeningTask = null;
		/// <summary>
		/// At most one blackout effect exists at a time; playBlackout ignores requests while this
		/// is non-null.
		/// </summary>
		private Game.Console.GodhandBlackoutEffect m_blackoutEffeect = null;
		private Game.Console.GodhandGlitterEffect m_glitterEffect = null;

		/** コンストラクタ. */
		public PaiControl(GameObject in_parent = null)
		{
			// A new GameObject starts at the world origin, so without a parent both roots stay
			// unparented at the origin.
			m_gobj_default = new GameObject("(pr)PaiControl");
			if (in_parent != null) {
				m_gobj_default.transform.parent = in_parent.transform;
				GameObject gobj_space = DispConfig.getLayoutRoot(DispConfig.LayoutID.DEFAULT_SPACE);
				m_gobj_default.transform.position = gobj_space.transform.position;
			}

			m_gobj_cutin = new GameObject("(pr)PaiControl");
			if (in_parent != null) {
				m_gobj_cutin.transform.parent = in_parent.transform;
				GameObject gobj_space = DispConfig.getLayoutRoot(DispConfig.LayoutID.CUTIN_SPACE);
				m_gobj_cutin.transform.position = gobj_space.transform.position;
			}

			// Each slot gets its seat number modulo MAX_SEAT_NUM plus a flag saying whether it
			// belongs to the cut-in set.
			for (int i = 0; i < m_pai_seat.Length; i++) {
				int actual_seat_id = i % DispConfig.MAX_SEAT_NUM;
				if (i >= DispConfig.MAX_SEAT_NUM) {
					m_pai_seat[i] = new PaiSeat(m_gobj_cutin.transform, actual_seat_id, true);
				} else {
					m_pai_seat[i] = new PaiSeat(m_gobj_default.transform, actual_seat_id, false);
				}
			}

			// Runs after every slot is filled so that isActive passes and each seat is cleared.
			// The marker and lock effect do not exist yet, so the eraseMarker and
			// clearPaiLockEffect3D calls inside resetBa return at once.
			resetBa();

			m_marker = new NakiRonMarker();
			m_pai_lock_effect = new PaiLockEffect3D();
			IsHandErrorMode = false;
		}

		/** デストラクタ. */
		public void Dispose()
		{
			// Each slot is set to null after disposal, so isActive turns false and callback,
			// callback_late, reqGC and most of resetBa become no-ops.
			if (m_pai_seat != null) {
				for (int i = 0; i < m_pai_seat.Length; i++) {
					if (m_pai_seat[i] == null) {
						continue;
					}
					m_pai_seat[i].Dispose();
					m_pai_seat[i] = null;
				}
			}
			// The opening coroutine is stopped before the blackout is disposed, so it cannot
			// create a new blackout afterwards.
			stopELGodhandOpeningTask();
			disposeBlackout();
			disposeGlitter();
		}


		/// <summary>
		/// Shows the call marker only when a discard has been recorded since the last resetBa;
		/// updateMarker then keeps it on that seat's newest discard object.
		/// </summary>
		public void reqNakiMarker()
		{
			if (m_marker == null) {
				return;
			}
			if (m_last_sutehai_seat == -1) {
				return;
			}
			m_marker.reqMarker(NakiRonMarker.MarkerType.NAKI);
		}

		public bool isNakiMarkerActive()
		{
			if (m_marker == null) {
				return false;
			}
			return m_marker.isNakiMarkerActive();
		}

		/// <summary>
		/// Does nothing while no ron target is recorded; the marker type comes from the caller.
		/// </summary>
		public void reqRonMarker(NakiRonMarker.MarkerType in_type)
		{
			if (m_marker == null) {
				return;
			}
			if (m_last_ron_target == null) {
				return;
			}
			m_marker.reqMarker(in_type);
		}

		public bool isRonMarkerActive()
		{
			if (m_marker == null) {
				return false;
			}
			return m_marker.isRonMarkerActive();
		}

		public void eraseMarker()
		{
			if (m_marker == null) {
				return;
			}
			m_marker.erase();
		}

		/// <summary>
		/// Called from callback_late each frame and relies on the constructor having created
		/// m_marker. If both markers are active, the ron target's transform is applied second, so
		/// it decides the final marker placement for that frame.
		/// </summary>
		private void updateMarker()
		{
			if (m_marker.isNakiMarkerActive() &&
				m_last_sutehai_seat != -1) {
				GameObject gobj = m_pai_seat[m_last_sutehai_seat].m_sutehai.get_last_sutehai_object();
				if (gobj != null) {
					m_marker.updateMarkerTransform(gobj.transform);
				}
			}
			if (m_marker.isRonMarkerActive() &&
				m_last_ron_target != null) {
				GameObject gobj = m_last_ron_target.gobj;
				if (gobj != null) {
					m_marker.updateMarkerTransform(gobj.transform);
				}
			}
		}

		public void clearPaiLockEffect3D()
		{
			if (m_pai_lock_effect == null) {
				return;
			}
			m_pai_lock_effect.clearAll();
		}

		/// <summary>
		/// Works on the default-space hand only. It returns false when the seat or lock effect is
		/// missing or the seat/tile pair is already in the lock list. Otherwise it requests an
		/// effect on every hand tile that matches when red fives are treated as plain fives, and
		/// returns whether any tile matched; a hand with a red 5-pin and a plain 5-pin, asked for
		/// 5-pin, gets two effects and true.
		/// </summary>
		public bool reqPaiLockEffect(int in_seat, PaiLockEffect3D.LockType in_type, PaiNum in_painum)
		{
			if (m_pai_lock_effect == null) {
				return false;
			}
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return false;
			}
			if (m_pai_lock_effect.findInList(in_seat, in_painum)) {
				return false;
			}
			bool result = false;
			DispPai[] dpai_array = work_seat.m_tehai.getDispPaiArray();
			foreach(DispPai dpai in dpai_array) {
				if(PaiControlUtil.comparePaiNumWithoutRED5(dpai.painum, in_painum)) {
					m_pai_lock_effect.request(
						in_type, dpai, in_seat);
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Plays a single 2D sound when at least one lock exists, however many locks there are.
		/// </summary>
		public void reqPaiLockSE()
		{
			if (m_pai_lock_effect == null) {
				return;
			}
			List<PaiLockEffect3D.Lock3D> lock_list = m_pai_lock_effect.LockList;
			if (lock_list == null) {
				return;
			}
			if (lock_list.Count > 0) {
				SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_PAI_LOCK, SoundManager.SourceCategory.SE_2D);
			}
		}

		/// <summary>
		/// These flag helpers all use the default-space seat. Because calcPaiSeatID maps an
		/// out-of-range seat to index 0, a bad seat number reads or writes seat 0's flag instead of
		/// failing.
		/// </summary>
		public void setAgariRequested(int in_seat)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			work_seat.IsAgariRequested = true;
		}

		public bool isAgariRequested(int in_seat)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return false;
			}
			return work_seat.IsAgariRequested;
		}

		public void setRyukyokuTenpaiFlag(int in_seat)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			work_seat.IsRyukyokuTenpai = true;
		}

		public bool isRyukyokuTenpaiFlag(int in_seat)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return false;
			}
			return work_seat.IsRyukyokuTenpai;
		}

		public void setRyukyokuNotenFlag(int in_seat)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			work_seat.IsRyukyokuNoten = true;
		}

		public bool isGodHandSequence(int in_seat)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return false;
			}
			return work_seat.IsGodHandSequence;
		}

		public void setNagashiMangan(int in_seat)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			work_seat.IsNagashiMangan = true;
		}

		public bool isNagashiMangan(int in_seat)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return false;
			}
			return work_seat.IsNagashiMangan;
		}

		/// <summary>
		/// Ticks all slots in index order, the default seats first and then the cut-in seats.
		/// </summary>
		public void callback()
		{
			if (!isActive()) {
				return;
			}
			if (m_pai_seat != null) {
				for (int i = 0; i < m_pai_seat.Length; i++) {
					if (m_pai_seat[i] == null) {
						continue;
					}
					m_pai_seat[i].callback();
				}
			}
		}

		/// <summary>
		/// Moves the markers to their target objects and then considers a forced GC; both are
		/// skipped once any seat slot is null.
		/// </summary>
		public void callback_late()
		{
			if (!isActive()) {
				return;
			}
			updateMarker();
			reqGC();
		}

		/// <summary>
		/// Write-only switch for reqGC; resetBa turns it off.
		/// </summary>
		public bool EnableGC {
			set {
				m_is_gc_enable = value;
			}
		}

		/// <summary>
		/// Forces a full collection only when all of these hold: GC is enabled, at least 5 seconds
		/// of frames have built up since the last collection, the seat-0 console is not showing, no
		/// seat is playing or waiting on a hand request, and no sound effect is playing.
		/// </summary>
		private void reqGC()
		{
			if (!isActive()) {
				return;
			}

			// ゲームの立ち上げ直後(ver3.0.0はログイン演出が多いため)等、フラグが建っていない場合は抜ける
			if (!m_is_gc_enable) {
				return;
			}
			// 前回のGC呼び出しから5[sec]以上操作が無かったことを確認してから実行する
			m_gc_timer += Time.deltaTime;
			// The timer advances only on frames that reach this point. At 60 fps it passes 5.0
			// after about 300 frames; if something is still playing, the timer stays above 5 and
			// the check repeats on every later frame until a collection runs.
			if (m_gc_timer < 5.0f) {
				return;
			}
			// 1位ゲームコンソールが表示されている場合は抜ける
			if(GameConsole.isSeat0Active()) {
				return;
			}
			// 演出中ならGCのbooleanを立てる
			bool isPlaying = false;
			// Both default and cut-in seats are checked, and one busy seat is enough to postpone
			// collection.
			if (m_pai_seat != null) {
				for (int i = 0; i < m_pai_seat.Length; i++) {
					if (m_pai_seat[i] == null) {
						continue;
					}
					if (m_pai_seat[i].m_handreq.isPlayingRequest()) {
						isPlaying = true;
						break;
					}
					else if (m_pai_seat[i].m_handreq.isWaitingRequest()) {
						isPlaying = true;
						break;
					}
				}
			}
			if (SoundManager.isPlayingAnySE()) {
				isPlaying = true;
			}

			// 演出中でなければ強制的にGC回収を行う
			if (!isPlaying) {
				// GC.Collect is the standard .NET call that blocks for a full collection; the
				// timer is reset afterwards so the next one waits at least another 5 seconds.
				long before_gc_mem = System.GC.GetTotalMemory(false);
				System.GC.Collect();
				long after_gc_mem = System.GC.GetTotalMemory(false);
				long diff = before_gc_mem - after_gc_mem;
				m_gc_timer = 0;
			}
		}

		/// <summary>
		/// True only when every slot is non-null; a null array also counts as active.
		/// </summary>
		public bool isActive()
		{
			if (m_pai_seat != null) {
				for (int i = 0; i < m_pai_seat.Length; i++) {
					if (m_pai_seat[i] == null) {
						return false;
					}
				}
			}
			return true;
		}

		/** リセットする. */
		public void resetBa()
		{
			// These two flags are reset before the isActive check, so they are cleared even after
			// Dispose.
			IsHandErrorMode = false;
			Game.Console.Util.executedExtraLagerGodhand = false;	// ゴッドハンドレイアウト演出済フラグを戻す
			if (!isActive()) {
				return;
			}
			// Forgets the ron and tsumo targets so no marker or effect refers to tiles from the
			// previous round.
			m_last_ron_target_seat = -1;
			m_last_ron_target = null;
			m_is_chankan_target = false;
			m_tsumo_target = null;
			clearPaiLockEffect3D();
			if (m_pai_seat != null) {
				for (int i = 0; i < m_pai_seat.Length; i++) {
					if (m_pai_seat[i] == null) {
						continue;
					}
					// Each slot is cleared and its shadow refreshed, including the cut-in copies.
					m_pai_seat[i].clear();
					m_pai_seat[i].updatePaiShadow();
				}
			}

			m_last_sutehai_seat = -1;
			m_last_sutehai_painum = PaiNum.PN_NULL;
			eraseMarker();
			// Collection is off again until EnableGC re-enables it.
			m_is_gc_enable = false;
		}

		/** (private)m_pai_seatインデックス計算. */
		private int calcPaiSeatID(int in_seat, bool in_is_for_cutin)
		{
			// Maps a seat to an m_pai_seat index; with MAX_SEAT_NUM of 4, seat 2 with cut-in gives
			// 6. Any seat outside 0 to MAX_SEAT_NUM-1 gives 0, the default seat 0, even when a
			// cut-in seat was asked for.
			int result = in_seat;
			if (in_seat < 0 || in_seat >= DispConfig.MAX_SEAT_NUM) {
				return (0);
			}
			if (in_is_for_cutin) {
				result += DispConfig.MAX_SEAT_NUM;
			}
			return (result);
		}

		/** (private)m_pai_seatインデックス計算. */
		private PaiSeat getPaiSeatWork(int in_seat, bool in_is_for_cutin)
		{
			// Returns null only when the array or the chosen slot is null, which is the case after
			// Dispose.
			int work_seat = calcPaiSeatID(in_seat, in_is_for_cutin);  
			if (m_pai_seat == null ||
				m_pai_seat[work_seat] == null) {
				return null;
			}
			return (m_pai_seat[work_seat]);
		}

		/** 手牌を消す. */
		public void clearTehai(int in_seat, bool in_is_for_cutin = false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_tehai.clear();
		}

		/** 手牌牌を追加する. */
		public void addTehaiDirect(int in_seat, PaiData in_pd, Posture in_posture = Posture.MAX, bool in_is_for_cutin = false)
		{
			// Converts the PaiData to a tile number and adds it to that seat's hand with the given
			// posture; Posture.MAX is the default value passed when the caller gives none.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			PaiNum pn = ObjDispUtil.getPaiNum(in_pd);
			work_seat.m_tehai.add(pn, in_posture);
		}

		/** 裏向きの手牌を設定する. */
		public void setBehindTehaiArray(int in_seat, PaiData[] in_pd_array, bool in_is_for_cutin = false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			PaiNum[] pn_array = ObjDispUtil.getPaiNumArray(in_pd_array);
			work_seat.m_tehai.setBehindArray(pn_array);
		}

		/** 手牌リストを返す. */
		public List<PaiData> getTehaiList(int in_seat, bool in_is_for_cutin = false)
		{
			// Builds new PaiData objects from the displayed tile numbers, so changing the returned
			// list does not change the display; null means the seat slot is missing.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (null);
			}
			DispPai[] ref_array = work_seat.m_tehai.getDispPaiArray();
			List<PaiData> result = new List<PaiData>();
			foreach(DispPai dpai in ref_array) {
				PaiData pd = PaiControlUtil.createPaiData(dpai.painum);
				result.Add(pd);
			}
			return (result);
		}

		/** 手牌GameObjectリストを返す. */
		public List<GameObject> getTehaiGameObjectList(int in_seat, bool in_is_for_cutin = false)
		{
			// Copies the hand's object array into a new list in the same order.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (null);
			}
			GameObject[] ref_array = work_seat.m_tehai.getGameObjectArray();
			List<GameObject> result = new List<GameObject>();
			foreach(GameObject gobj in ref_array) {
				result.Add(gobj);
			}
			return (result);
		}

		/** 手牌のオープン状態を切り替える. */
		public void reqTehaiOpen(int in_seat, bool in_flag, bool in_is_for_cutin = false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_tehai.reqOpen(in_flag);
		}


		/** 捨牌を消す. */
		public void clearSutehai(int in_seat, bool in_is_for_cutin = false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.clearSutehai();
		}

		/** 捨て牌を追加する. */
		public void addSutehai(int in_seat, PaiNum in_painum, bool in_is_reach, bool in_is_for_cutin = false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.addSutehai(in_painum, in_is_reach);
		}

		/** 捨て牌の数を取得する. */
		public int getNumOfSutehai(int in_seat, bool in_is_for_cutin = false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return 0;
			}
			return work_seat.m_sutehai.getNumOfSutehai();
		}



		/** 鳴いた牌をクリアする. */
		public void clearNakihai(int in_seat, bool in_is_for_cutin = false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_nakihai.clear();
		}

		/** 鳴いた牌のセット数を取得する. */
		public int getNumOfNakiSet(int in_seat, bool in_is_for_cutin= false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return 0;
			}
			return work_seat.m_nakihai.getNumOfNakiSet();
		}




		/** 強制再生モーションをキャンセルする. */
		public void cancelHandForce(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.cancelHandForce();
		}

		/** すべての手の強制再生モーションをキャンセルする. */
		public void cancelHandForceAll()
		{
			// Covers all slots, both default and cut-in.
			foreach(PaiSeat ps in m_pai_seat) {
				if (ps == null) {
					continue;
				}
				ps.cancelHandForce();
			}
		}

		/** 配牌音を再生する. */
		public void reqHaipaiSE(int in_seat)
		{
			// Seat 0 gets a 2D sound. Other seats get a 3D sound at their rightmost hand tile's
			// position, which is skipped when the hand is empty.
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			if (in_seat == 0) {
				SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_HAIPAI, SoundManager.SourceCategory.SE_2D);
			}
			else {
				DispPai disp_pai = work_seat.m_tehai.getRightEndTehai();
				if (disp_pai != null) {
					SoundManager.requestSceneMotionSE(Sound.SoundDefines.GAME_3DSE_HAIPAI,
						disp_pai.gobj.transform.position);
				}
			}
		}

		/** ツモを行う. */
		public void reqTsumo(int in_seat, PaiData in_pd, TSUMO_LEVEL in_level,
			bool in_is_for_cutin, SubActionHandler in_end_delegate = null)
		{
			// Order matters: any forced motion is cancelled and hidden hand tiles are raised
			// before the drawn tile is added to the right end of the hand.
			cancelHandForce(in_seat, in_is_for_cutin);
			MotAction_RiseBehindTehai(in_seat, in_is_for_cutin);
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			addTehaiDirect(in_seat, in_pd, in_is_for_cutin: in_is_for_cutin);	// DispPai生成
			// Marks the right-end tile as freshly drawn; reqSutehaiInner reads this to tell a
			// discard of the drawn tile (tsumogiri) from a hand discard.
			work_seat.m_tehai.hasTsumohai = true;
			// Captured right after the add, so the rightmost hand tile is the drawn tile.
			m_tsumo_target = work_seat.m_tehai.getRightEndTehai();

			// Without hand animation, the else branch below only repositions tiles and queues a
			// TSUMO dummy motion, so no godhand staging happens.
			if (DispConfig.checkHandEnable()) {
				HandRequest req = new HandRequest(MotKind.TSUMO);
				MotSubAction sub_end = new MotSubAction(in_seat, in_is_for_cutin);
				sub_end.addActionFunc(MotAction_RecalcShadow);
				if(in_end_delegate != null) {
					sub_end.addActionFunc(in_end_delegate);
				}
				// sub_end already holds the shadow refresh and the caller's delegate; each level
				// appends its own finishers after them, and all of them run at MOT_END in that
				// order.
				switch (in_level) {
				// Preview level: the camera, sound and console spot start right away, and the same
				// finisher as SMALL_GODHAND restores the camera when the motion ends.
				case TSUMO_LEVEL.YOKOKU:
					work_seat.IsGodHandSequence = true;
					DispManager.setupCameraForGodHand(in_level);
					sub_end.addActionFunc(MotAction_FinishCameraForSmallGodHand);
					SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_TSUMO_YOKOKU, SoundManager.SourceCategory.SE_2D);
					GameConsole.requestGodHandSpot();
					break;
				case TSUMO_LEVEL.SMALL_GODHAND:
					work_seat.IsGodHandSequence = true;
					// 牌をまだ見せない
					DispPai dpai = work_seat.m_tehai.getRightEndTehai();
					// The tile object is only deactivated here; it stays in the hand and stays the
					// tsumo target.
					if (dpai != null) {
						if (dpai.gobj != null) {
							dpai.gobj.SetActive(false);
						}
					}
					// ツモ演出前のダミーモーション
					HandRequest wait_req = new HandRequest(MotKind.DUMMY_WAIT);
					// A 0.5-second TSUMO-kind dummy wait is queued before the real TSUMO request,
					// and the camera setup is deferred to that request's MOT_START.
					wait_req.m_args.m_dummy_wait_arg.m_dummy_mot_kind = MotKind.TSUMO;
					wait_req.m_args.m_dummy_wait_arg.m_wait = 0.5f;
					work_seat.addPlayHandMotion(wait_req);
					// カメラのセットアップ
					MotSubAction sub_start_cam = new MotSubAction(in_seat, in_is_for_cutin);
					sub_start_cam.addActionFunc(MotAction_SetupSmallGodHand);
					req.addMotSubActionRequest(SubActionExecTiming.MOT_START, sub_start_cam);
					// カメラのフィニッシュ
					sub_end.addActionFunc(MotAction_FinishCameraForSmallGodHand);
					break;
				case TSUMO_LEVEL.GODHAND:
					work_seat.IsGodHandSequence = true;
					// すぐに牌をまだ見せない
					DispPai dpai1 = work_seat.m_tehai.getRightEndTehai();
					if (dpai1 != null && dpai1.gobj != null) {
						dpai1.gobj.SetActive(false);
					}
					// 演出ブラックアウト開始までのタイミング調整
					const float OPENING_TIMING_DELAY = 0.5f;
					const float BLACKOUT_INTERVAL = 0.5f;
					// ツモ演出前のダミーモーション
					HandRequest wait_reqItem = new HandRequest(MotKind.DUMMY_WAIT);
					wait_reqItem.m_args.m_dummy_wait_arg.m_dummy_mot_kind = MotKind.TSUMO;
					// Works out to 0.5 + 0.35 + 0.5 = 1.35 seconds. Meanwhile the opening task
					// waits 0.5 seconds and then runs a 0.5-second blackout, so the draw motion
					// begins after the blackout has had time to finish.
					wait_reqItem.m_args.m_dummy_wait_arg.m_wait = OPENING_TIMING_DELAY + 0.35f + BLACKOUT_INTERVAL;
					work_seat.addPlayHandMotion(wait_reqItem);
					// ゴッドハンド開演出ブラックアウト、音声、レイヤー切り替え等
					playELGodhandOpeningTask(OPENING_TIMING_DELAY, BLACKOUT_INTERVAL);
					// カメラのセットアップ
					MotSubAction sub_start_camX = new MotSubAction(in_seat, in_is_for_cutin);
					sub_start_camX.addActionFunc(MotAction_SetupExtraLargeGodHand);
					req.addMotSubActionRequest(SubActionExecTiming.MOT_START, sub_start_camX);
					// カメラのフィニッシュ
					sub_end.addActionFunc(MotAction_FinishCameraForExtraLargeGodHand);
					sub_end.addActionFunc(MotAction_RequestRainbowForExtraLargeGodHand);
					break;
				default:
					break;
				}
				// For an open hand, the drawn tile is turned face up once the motion's action part
				// ends rather than when it is added.
				if (work_seat.m_tehai.isOpen()) {
					MotSubAction sub_open = new MotSubAction(in_seat, in_is_for_cutin);
					sub_open.addActionFunc(MotAction_OpenTsumohai);
					req.addMotSubActionRequest(
						SubActionExecTiming.MOT_ACTION_END, 
						sub_open
					);
				}
				// MOT_END sub-actions are registered last, after any MOT_START or MOT_ACTION_END
				// ones.
				req.addMotSubActionRequest(
					SubActionExecTiming.MOT_END,
					sub_end
				);
				req.m_args.m_tsumo_arg.m_level = in_level;

				work_seat.requestPlayHandMotion(req);
			}
			else {
				// The dummy motion keeps isHandBusy and its siblings reporting busy, so callers
				// wait the same way as when hands are animated.
				work_seat.reqDummyMotion(MotKind.TSUMO, -1);
				work_seat.m_tehai.recalcTranslation();
				work_seat.updatePaiShadow();
			}

		}

		// ゴッドハンド演出開始前の画面のブラックアウトやレイヤー入れ替え等、
		// 牌演出開始前のその他の演出開始時(テロップや音声等)の同期を取る為のtaskとして動作する
		private void playELGodhandOpeningTask(float delay, float blackoutInterval)
		{
			// Only one opening task runs at a time; a second request while one is pending is
			// dropped, along with its delay and interval.
			if(m_ELGodhandOpeningTask == null) {
				m_ELGodhandOpeningTask = CoroutineBeh.StartCoroutine(playELGodhandOpeningTaskCoroutine(delay, blackoutInterval));
			}
		}

		// playELGodhandOpening taskの実体のCoroutineメソッド
		private IEnumerator playELGodhandOpeningTaskCoroutine(float delay, float blackoutInterval)
		{
			// After the delay, the warning window is cancelled, scene BGM is muted and the
			// blackout starts. The blackout disposes itself through its finish callback, and the
			// handle is cleared so a later GODHAND draw can start a new task.
			yield return new WaitForSeconds(delay);

			GameConsole.CancelWarnWindow();

			SoundManager.beginMuteSceneBGM();

			playBlackout(blackoutInterval, () => {
				disposeBlackout();	// ブラックアウトエフェクトを破棄する
			});

			m_ELGodhandOpeningTask = null;
		}

		// playELGodhandOpening taskをストップする
		private void stopELGodhandOpeningTask()
		{
			// Uses the same CoroutineBeh runner that started the task, and clears the handle so
			// playELGodhandOpeningTask can start again.
			if (m_ELGodhandOpeningTask != null) {
				CoroutineBeh.StopCoroutine(m_ELGodhandOpeningTask);
				m_ELGodhandOpeningTask = null;
			}
		}

		// ブラックアウトエフェクトを開始する
		private void playBlackout(float blackoutInterval, System.Action onFinished)
		{
			// If an effect already exists, the request and its onFinished callback are ignored.
			if (m_blackoutEffeect == null) {
				m_blackoutEffeect = new Game.Console.GodhandBlackoutEffect();
				m_blackoutEffeect.PlayEffect(blackoutInterval, onFinished);
			}
		}

		// ブラックアウトエフェクトを破棄する
		private void disposeBlackout()
		{
			// Safe to call repeatedly; the field is null after the first call.
			if (m_blackoutEffeect != null) {
				m_blackoutEffeect.Dispose();
				m_blackoutEffeect = null;
			}
		}

		// 虹色エフェクトを開始する
		private void playGlitter(System.Action onFinished)
		{
			// Same single-instance rule as playBlackout; MotAction_SetupExtraLargeGodHand passes a
			// callback that disposes the glitter when it finishes.
			if (m_glitterEffect == null) {
				m_glitterEffect = new Game.Console.GodhandGlitterEffect();
				m_glitterEffect.PlayEffect(onFinished);
			}
		}

		// 虹色エフェクトを破棄する
		private void disposeGlitter()
		{
			if (m_glitterEffect != null) {
				m_glitterEffect.Dispose();
				m_glitterEffect = null;
			}
		}

		/** リーチを行う. */
		public bool reqReach(int in_seat, PaiData in_pd, int in_id, bool in_is_for_cutin = false)
		{
			// Same path as reqSutehai, except that the discard is added as a reach declaration.
			return reqSutehaiInner(in_seat, in_pd, in_id, true, in_is_for_cutin);
		}

		/** 打牌を行う. */
		public bool reqSutehai(int in_seat, PaiData in_pd, int in_id, bool in_is_for_cutin = false)
		{
			return reqSutehaiInner(in_seat, in_pd, in_id, false, in_is_for_cutin);
		}

		/** 打牌を行う(internal). */
		private bool reqSutehaiInner(int in_seat, PaiData in_pd, int in_id, bool in_is_reach, bool in_is_for_cutin)
		{
			// Returns false when the seat is missing, when the tile is PN_NULL outside TEST_MODE,
			// or when the hand has no tile matching the number and id. On success the discard is
			// added and the picked tile's object is destroyed.
			cancelHandForce(in_seat, in_is_for_cutin);
			MotAction_RiseBehindTehai(in_seat, in_is_for_cutin);

			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (false);
			}
			PaiNum pn = ObjDispUtil.getPaiNum(in_pd);
			// In TEST_MODE a PN_NULL tile is passed on to pickup instead of being rejected here.
			if (DispConfig.getStartupMode() != DispConfig.StartupMode.TEST_MODE) {
				if (pn == PaiNum.PN_NULL) {
					return (false);
				}
			}

			DispPai[] dpai_array = work_seat.m_tehai.getDispPaiArray();
			// The hand size is taken before pickup so the picked index can be compared with the
			// old last position.
			int before_tehai_num = dpai_array.Length;

			int tehai_idx;
			DispPai dpai = work_seat.m_tehai.pickup(pn, in_id, out tehai_idx);
			if (dpai == null) {
				return (false);
			}
			// ツモ牌の打牌はツモ切り属性をつける
			bool is_tsumogiri = false;
			// With 14 tiles and a draw pending, picking index 13 (the old rightmost tile, the one
			// tsumo added) counts as tsumogiri; index 5 does not.
			if (tehai_idx == (before_tehai_num - 1) && work_seat.m_tehai.hasTsumohai) {
				is_tsumogiri = true;
			}
			// ツモ牌を使った後は、ツモ牌ではないとフラグを消す
			work_seat.m_tehai.hasTsumohai = false;

			PaiData actual_pd;
			actual_pd = new PaiData();
			actual_pd.paiNum = pn;
			// The new PaiData carries only the tile number; tehai_idx becomes the motion's discard
			// index in execSutehai.
			execSutehai(in_seat, in_is_for_cutin, actual_pd, tehai_idx, in_is_reach, is_tsumogiri);

			// With animation on, the new discard object starts at the picked hand tile's world
			// position and rotation. Its scale is the tile's local scale times the hand layout's
			// lossy scale, so a local scale of 1 under a layout at 0.8 gives 0.8, and the discard
			// motion starts visually from the hand.
			if (DispConfig.checkHandEnable()) {
				DispPai last_sute = work_seat.m_sutehai.getPastSutehai(0);
				if (last_sute != null) {
					last_sute.gobj.transform.position = dpai.gobj.transform.position;
					last_sute.gobj.transform.rotation = dpai.gobj.transform.rotation;
					GameObject gobj_layout;
					if (in_is_for_cutin) {
						gobj_layout = DispConfig.getLayoutTehai(in_seat, DispConfig.LayoutID.CUTIN_SPACE);
					}
					else {
						gobj_layout = DispConfig.getLayoutTehai(in_seat, DispConfig.LayoutID.DEFAULT_SPACE);
					}
					Vector3 v_scale = dpai.gobj.transform.localScale;
					v_scale.x *= gobj_layout.transform.lossyScale.x;
					v_scale.y *= gobj_layout.transform.lossyScale.y;
					v_scale.z *= gobj_layout.transform.lossyScale.z;
					last_sute.gobj.transform.localScale = v_scale;
				}
			}
			// Destroyed only after its transform has been copied to the discard object above.
			Object.Destroy(dpai.gobj);
			return (true);
		}

		/** 打牌を行う(in_sute_id指定版). */
		public bool execSutehai(int in_seat, bool in_is_for_cutin, PaiData in_pd, int in_sute_id, bool in_is_reach, bool in_is_tsumogiri)
		{
			// Always records into the default-space seat; in_is_for_cutin only decides the
			// nameplate check and which seat the motion sub-actions target.
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);	// cutin演出には捨牌が無い
			if (work_seat == null) {
				return (false);
			}
			PaiNum pn = ObjDispUtil.getPaiNum(in_pd);
			if (pn == PaiNum.PN_NULL) {
				return (false);
			}

			work_seat.addSutehai(pn, in_is_reach);

			if (!in_is_for_cutin) {
				// Nameplate and discard-row adjustment run only for the default space, before the
				// motion is requested.
				checkChangeNamePlate(in_seat);
			}

			// 捨て牌RON用
			m_last_sutehai_painum = pn;
			// Stored before the motion starts so that a call or ron handled while the discard
			// animation plays already sees this tile.
			m_last_sutehai_seat = in_seat;
			m_last_ron_target_seat = work_seat.Seat;
			m_last_ron_target = work_seat.m_sutehai.getPastSutehai(0);
			m_is_chankan_target = false;
			// Marking the new discard as tsumogiri lets reqNakiDirections pass the flag on to the
			// called set if someone steals it.
			if (m_last_ron_target == null) {
				// nop
			}
			else if (in_is_tsumogiri) {
				m_last_ron_target.IsTsumogiri = true;
			}

			// At MOT_END the hand is realigned, hidden tiles are raised, positions and flags
			// refreshed, shadows and discard touch areas updated, and the player's cancel window
			// destroyed, in that order.
			if (DispConfig.checkHandEnable()) {
				HandRequest req = new HandRequest(MotKind.SUTEHAI);
				MotSubAction sub_req = new MotSubAction(in_seat, in_is_for_cutin);
				sub_req.addActionFunc(MotAction_TehaiAlignment);
				sub_req.addActionFunc(MotAction_RiseBehindTehai);
				sub_req.addActionFunc(MotAction_UpdateTehaiTranslation);
				sub_req.addActionFunc(MotAction_ClearPastSutehaiMotionFlag);
				sub_req.addActionFunc(MotAction_RecalcShadow);
				sub_req.addActionFunc(MotAction_UpdateSutehaiTouchArea);
				sub_req.addActionFunc(MotAction_DestroyDaiuchiCancelWin);
				req.addMotSubActionRequest(
					SubActionExecTiming.MOT_END,
					sub_req
				);
				// Index of the tile in the hand before removal, taken from pickup in
				// reqSutehaiInner.
				req.m_args.m_sutehai_arg.m_sute_id = in_sute_id;

				work_seat.requestPlayHandMotion(req);
			}
			else {
				// The non-animated path does the same realignment at once and queues a dummy
				// motion so busy checks still wait.
				work_seat.reqDummyMotion(MotKind.SUTEHAI, -1);	// ハンドリクエストの完了を待つためのもの
				work_seat.m_sutehai.recalcTranslation();
				work_seat.m_tehai.alignment();
				work_seat.m_tehai.recalcTranslation();
			}
			// The visible discard count feeds the floor choice in calcNakihaiSpecialLayout, so
			// each discard re-checks the called-tile layout.
			calcNakihaiSpecialLayout(in_seat);
			// Only the textured shadow levels refresh here; other levels rely on the shadow
			// refresh in the MOT_END sub-actions or in the non-animated path.
			switch (DispConfig.getShadowLevel()) {
			case DispConfig.ShadowLevel.TEXTURED:
			case DispConfig.ShadowLevel.TEXTURED_SOFT:
				work_seat.updatePaiShadow();
				break;
			default:
				break;
			}
			return (true);
		}

		/** Tedashi切り替え(流局までも考慮). */
		private void checkChangeNamePlate(int in_seat)
		{
			// Expects a seat from 0 to 3, since the threshold array below has four entries indexed
			// by seat.
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			// Per-seat visible-discard thresholds; once a seat's visible discards exceed its
			// entry, the next seat's nameplate is asked to shrink.
			int[] max_tedashi = {18, 18, 20, 18};
			if (work_seat.m_sutehai.getNumOfVisibleSutehai() > max_tedashi[in_seat]) {
				// The following seat wraps around; with four seats, seat 3 affects seat 0.
				int actual_seat = (in_seat + 1) % DispConfig.MAX_SEAT_NUM;
				GameConsole.reqSmallNamePlate(actual_seat);
			}

			GameObject last_sutehai_hitarea_git = work_seat.m_sutehai.get_last_sutehai_object(1);
			if (last_sutehai_hitarea_git != null) {
				// The hand request's discard column and row counters; a column of 6 is treated as
				// column 0 of the next row, so w=6,h=0 becomes w=0,h=1 and the adjustment below is
				// skipped.
				int sute_w = work_seat.m_handreq.m_sute_w;
				int sute_h = work_seat.m_handreq.m_sute_h;
				if (sute_w == 6) {
					sute_w = 0;
					sute_h++;
				}
				Vector3 size = DispConfig.getPaiSize();
				// Only columns 4 and up on the first two rows are checked. If that object sits
				// left of -5.25 pai widths, the row is recalculated, and any positive shift is
				// added to the discard base position so later discards line up with the moved row.
				if (sute_w >= 4 && sute_h < 2) {
					if (last_sutehai_hitarea_git.transform.localPosition.x < -(size.x * 5.25f)) {
						float diff = work_seat.m_sutehai.recalcFreezedTranslation(sute_h);
						if (diff > 0) {
							Vector3 work = work_seat.m_handreq.m_sutehai_base_pos;
							work.x += diff;
							work_seat.m_handreq.m_sutehai_base_pos = work;
						}
						work_seat.recalcCombineMeshes();
						work_seat.updatePaiShadow();
					}
				}
			}
		}

		/** 鳴き方向を行う. */
		public bool reqNakiDirections(NakiType in_naki_type, int in_naki_seat,
				PaiData[] in_sorted_tehai_array,
				PaiData[] in_pd_array, int[] in_id_array,
				bool in_is_for_cutin = false)
		{
			// Removes tiles for a chi, pon or kan and builds the called set. Chi, pon and minkan
			// take the last discard plus hand tiles; kakan and ankan use hand tiles only. It then
			// runs the motion or applies it at once, updates console, markers, voice and
			// commentary, and returns the called-tile add result or false on any earlier failure.
			if (in_sorted_tehai_array == null || in_pd_array == null) {
				return false;
			}
			PaiSeat last_sute_seat = null;
			PaiSeat naki_seat = getPaiSeatWork(in_naki_seat, in_is_for_cutin);
			if (naki_seat == null) {
				MJM.PlayLog.AppendLine("GAMEDISP", string.Format(
					"add_naki {0}: failed to get naki seat.", in_naki_type.ToString()));
				return (false);
			}
			PaiNum[] pn_array = ObjDispUtil.getPaiNumArray(in_pd_array);
			if(in_is_for_cutin) {
				Debug.Break();
			}

			// Chi, pon and minkan need a recorded discard, and the set gets one extra slot for it;
			// any type other than the five listed returns false.
			bool use_last_sutehai = false;
			int przTehaiLength = pn_array.Length;
			switch (in_naki_type) {
			case NakiType.CHI:
			case NakiType.PON:
			case NakiType.MINKAN:
				if (m_last_sutehai_seat == -1) {
					MJM.PlayLog.AppendLine("GAMEDISP", string.Format(
						"add_naki {0}: failed to get sute seat.", in_naki_type.ToString()));
					return (false);
				}
				use_last_sutehai = true;
				last_sute_seat = getPaiSeatWork(m_last_sutehai_seat, in_is_for_cutin);
				if (last_sute_seat == null) {
					MJM.PlayLog.AppendLine("GAMEDISP", string.Format(
						"add_naki {0}: failed to get sute seat work.", in_naki_type.ToString()));
					return (false);
				}
				przTehaiLength += 1;
				break;
			case NakiType.KAKAN:
			case NakiType.ANKAN:
				break;
			default:
				return false;
			}
			// The stolen discard goes first, then the hand tiles in request order; a pon with two
			// hand tiles gives three entries with the discard at index 0.
			PaiNum[] actual_pn_array;	// 副露牌(鳴きパイを含む)
			actual_pn_array = new PaiNum[przTehaiLength];
			int naki_idx = 0;

			bool is_tsumogiri = false;

			// 鳴かれて捨牌が減る処理
			cancelHandForce(in_naki_seat, in_is_for_cutin);
			MotAction_RiseBehindTehai(in_naki_seat, in_is_for_cutin);
			if (use_last_sutehai) {
				// The discard is removed from the discarder's row before the hand tiles are
				// picked, and the discarder's column counter steps back one so the next discard
				// fills the freed spot.
				DispPai last_sute = last_sute_seat.m_sutehai.pickup_last_sutehai();
				if (last_sute == null) {
					MJM.PlayLog.AppendLine("GAMEDISP", string.Format(
						"add_naki {0}: failed to get sutehai.", in_naki_type.ToString()));
					return false;
				}
				// Carries the discard's tsumogiri flag into the called set.
				is_tsumogiri = last_sute.IsTsumogiri;
				Object.Destroy(last_sute.gobj);
				actual_pn_array[naki_idx++] = last_sute.painum;
				last_sute_seat.m_handreq.reqUpdateSutehaiBorder();
				last_sute_seat.m_handreq.m_sute_w--;
			}
			// Every requested hand tile must be found. By this point the stolen discard has
			// already been taken out, so this failure path returns false with it gone; during URL
			// replay it also stops the replay.
			DispPai[] work_dpai_array = pickupTehaiToArray(in_naki_seat, pn_array, in_id_array, in_is_for_cutin);
			if (work_dpai_array == null || work_dpai_array.Length != pn_array.Length) {
				if (MJM.ReplayUtil.isUrlReplay()) {
					MJM.ReplayUtil.replayForceStop();
					return (false);
				}
				else {
					MJM.PlayLog.AppendLine("GAMEDISP", string.Format(
						"add_naki {0}: failed to pickup tehai.", in_naki_type.ToString()));
					return (false);
				}
			}
			for (int i = 0; i < work_dpai_array.Length; i++) {
				Object.Destroy(work_dpai_array[i].gobj);
				actual_pn_array[naki_idx++] = pn_array[i];
			}
			// 手が消える前に計算する

			MotAction_RecalcShadow(in_naki_seat, in_is_for_cutin);

			// The source seat passed is the current m_last_sutehai_seat for every call type,
			// including kakan and ankan.
			bool naki_result = naki_seat.m_nakihai.add(
				in_naki_type, m_last_sutehai_seat, actual_pn_array,
				is_tsumogiri);
			// The player's own call locks console discarding and clears the tenpai arrow and hand
			// cursor.
			if (in_naki_seat == DispConfig.YOU_SEAT) {	// 1P鳴き
				GameConsole.forbidConsoleDahai();
				GameConsole.clearTenpaiArrow();
				GameConsole.resetTehaiCursor();
			}

			naki_seat.m_nakihai.recalcTranslation();
			// The caller passes the post-call sorted hand, which DispManager uses to update this
			// seat's displayed hand.
			DispManager.updateTehaiArray(in_naki_seat, in_sorted_tehai_array);
			MotAction_RecalcTehaiPushout(in_naki_seat, in_is_for_cutin);
			if(use_last_sutehai == true) {
				last_sute_seat.recalcCombineMeshes();
				last_sute_seat.updatePaiShadow();
			}
			// The set just added is used both for the floor layout check and, below, for the
			// console's call effect.
			int naki_set_id = naki_seat.m_nakihai.getLastNakiSetID();
			calcNakihaiSpecialLayout(in_naki_seat, in_naki_type, naki_set_id);
			// Animated path: the new set is flagged for motion, and at MOT_END the hand and called
			// tiles are realigned, combined meshes rebuilt, the hand pushed out and shadows
			// updated.
			if (DispConfig.checkHandEnable()) {
				naki_seat.m_nakihai.setLastNakihaiMotionFlag();
				HandRequest req = new HandRequest(MotKind.NAKI);
				MotSubAction sub_req = new MotSubAction(in_naki_seat, in_is_for_cutin);
				sub_req.addActionFunc(MotAction_TehaiAlignment);
				sub_req.addActionFunc(MotAction_RiseBehindTehai);
				sub_req.addActionFunc(MotAction_UpdateTehaiTranslation);
				sub_req.addActionFunc(MotAction_UpdateNakihaiTranslation);
				sub_req.addActionFunc(MotAction_ClearPastNakihaiMotionFlag);
				sub_req.addActionFunc(MotAction_RecalcCombineMeshes);
				sub_req.addActionFunc(MotAction_RecalcTehaiPushout);
				sub_req.addActionFunc(MotAction_RecalcShadow);
				req.addMotSubActionRequest(
					SubActionExecTiming.MOT_END,
					sub_req
				);
				req.m_args.m_naki_arg.m_is_cutin = in_is_for_cutin;

				naki_seat.requestPlayHandMotion(req);
			}
			else {
				naki_seat.reqDummyMotion(MotKind.NAKI, -1);
				naki_seat.m_tehai.alignment();
				naki_seat.m_tehai.recalcTranslation();
				naki_seat.updatePaiShadow();
			}

			if (!in_is_for_cutin) {
				if (in_naki_seat == DispConfig.YOU_SEAT) {
					// コンソールカーソルを移動
					DispPai[] effect_pai = naki_seat.m_nakihai.getDispPaiArray(naki_set_id);
					if (effect_pai == null) {
						// nop
					}
					else if(last_sute_seat == null) {
						// Kakan and ankan have no discarder here, so the console gets seat 0 as
						// the source.
						GameConsole.reqNaki(in_naki_type, 0, effect_pai);
					}
					else {
						GameConsole.reqNaki(in_naki_type, last_sute_seat.Seat, effect_pai);
					}

					// 1P鳴きの解析
					GameConsole.setTehaiArray(in_sorted_tehai_array);
					// A player's own kan clears the rainbow effect and unmutes BGM, the
					// counterpart of the godhand opening's mute.
					if (in_naki_type == NakiType.ANKAN || in_naki_type == NakiType.KAKAN) {
						GameConsole.EraseRainbowEffect();	// レインボーを削除する
						SoundManager.endMuteSceneBGM();
					}
				}
			}
			DispManager.reqPassiveAssistMark_NakihaiDora(in_naki_seat);
			if(use_last_sutehai) {
				// The centre console cursor moves only for calls that took a discard.
				GameConsole.moveCenterConsoleCursor(in_naki_seat, true);
			}
			DispManager.eraseReactionEffects();

			// After a kakan or ankan the caller's own set becomes the ron target so a chankan can
			// point at it; chi, pon and minkan leave the discard-based target alone.
			switch (in_naki_type) {
			case NakiType.CHI:
			case NakiType.PON:
			case NakiType.MINKAN:
				// chankan target: nop
				break;
			case NakiType.KAKAN:
			case NakiType.ANKAN:
				// カンの場合は自分がチャンカン対象
				// 暗槓、加槓おかかえバグ対応
				m_last_ron_target_seat = naki_seat.Seat;
				m_last_ron_target = naki_seat.m_nakihai.getChankanTarget();
				m_is_chankan_target = true;
				break;
			default:
				break;
			}

			// The telop and voice play whether or not the set was added.
			switch (in_naki_type) {
			case NakiType.PON:
				GameConsole.reqActionTelop(
					in_naki_seat, Game.Console.ActionTelops.TelopType.PON, null);
				DispManager.reqCharaVoice(in_naki_seat, Sound.CharaVoiceInfo.VoiceID.PON);
				break;
			case NakiType.CHI:
				GameConsole.reqActionTelop(
					in_naki_seat, Game.Console.ActionTelops.TelopType.CHI, null);
				DispManager.reqCharaVoice(in_naki_seat, Sound.CharaVoiceInfo.VoiceID.CHI);
				break;
			case NakiType.MINKAN:
			case NakiType.KAKAN:
			case NakiType.ANKAN:
				GameConsole.reqActionTelop(
					in_naki_seat, Game.Console.ActionTelops.TelopType.KAN, null);
				DispManager.reqCharaVoice(in_naki_seat, Sound.CharaVoiceInfo.VoiceID.KAN);
				break;
			default:
				break;
			}
			// 副露情報通知
			if (naki_result) {
				// Source seat and turn come from the discarder when there was one; for kakan and
				// ankan the source is the caller itself and the turn is 0. The called tile
				// reported is actual_pn_array[0], the stolen discard for chi, pon and minkan.
				var src_seat = in_naki_seat;
				var naki_turn = 0;
				if (last_sute_seat != null) {
					src_seat = last_sute_seat.Seat;
					var pindex = DispManager.getRefPlayerBySeat(src_seat);
					if (pindex != null)
					{
						naki_turn = pindex.junme;
					}
				}
				var naki_info = new Commentary.GameParameters.NakiInfo(
					(uint)in_naki_seat,
					in_naki_type,
					actual_pn_array.ToList(),
					(uint)src_seat,
					actual_pn_array[0],
					naki_turn
				);
				Commentary.Manager.onNaki(naki_info);
			}
			return naki_result;
		}

		/** ツモアガリを行う. */
		public bool reqTsumoAgari(int in_seat, TSUMOAGARI_DAHAI_LEVEL in_dahai_level, Game.Console.AGARI_EFFECT_LEVEL in_eff_level, bool in_is_for_cutin)
		{
			// Reveals the winner's hand and lays it down. On the animated path every hand tile is
			// swapped for its face-up crossfade object, the win effect is aimed at the last
			// swapped tile, and a TSUMOAGARI motion is queued followed by an open TAOSHI request.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (false);
			}
			if (in_is_for_cutin) {
				Debug.Break();
			}
			// The layout offsets are applied before any tile is swapped or moved; both only act on
			// the IPHONE_4 target.
			reqAgariTehaiOffset(in_seat, true);
			reqKyokuEndNakihaiOffset(in_seat);
			if (DispConfig.checkHandEnable()) {
				DispPai[] ref_array = work_seat.m_tehai.getDispPaiArray();
				// 開放
				DispPai opened_pai = null;
				// Each tile with an object is replaced in place and recoloured; opened_pai ends as
				// the last such tile in hand order.
				for (int i = 0; i < ref_array.Length; i++) {
					GameObject gobj = ref_array[i].gobj;
					if (gobj == null) {
						continue;
					}
					GameObject opened_gobj = ObjDispUtil.setupToCrossfade(ref_array[i].painum, gobj, Posture.STANDING, Posture.OPEN_FACE);
					ref_array[i].DestroyAndReplaceGameObject(opened_gobj);
					ref_array[i].recalcColor();
					opened_pai = ref_array[i];
				}

				// 虹色演出
				if (in_eff_level != Game.Console.AGARI_EFFECT_LEVEL.NONE && opened_pai != null) {
					// The spot and light are placed at that tile's screen and world position only
					// when an effect level is set.
					GameConsole.requestAgariEffectSpot();
					Vector3 sp = ObjDispUtil.DefaultWorldPosToScreenPoint(opened_pai.gobj.transform.position);
					GameConsole.setGodHandSpotPosition(sp);
					DispManager.recalcLightPosOnAgariEffect(opened_pai.gobj);

					// (他家限定)ツモ牌の演出
					if (in_seat != DispConfig.YOU_SEAT) {
						// For other players the flash plays on the tile, and a 1-second TSUMO-kind
						// dummy wait is queued ahead of the win motion.
						GameConsole.reqTsumoAgariFlash3D(in_eff_level, 0, null, 0, opened_pai.gobj);
						// マネで出したダミーモーション
						HandRequest req = new HandRequest(MotKind.DUMMY_WAIT);
						req.m_args.m_dummy_wait_arg.m_dummy_mot_kind = MotKind.TSUMO;
						req.m_args.m_dummy_wait_arg.m_wait = 1.0f;
						work_seat.addPlayHandMotion(req);
					}
				}

				// アシストマーク対応
				if (!in_is_for_cutin) {
					DispManager.reqPassiveAssistMark_TehaiDora(in_seat);
				}

				// 伏せ牌なしなので、ダミーウェイトが出来ない
				HandRequest req_agari = new HandRequest(MotKind.TSUMOAGARI);
				// The shadow refresh runs at the start of the TSUMOAGARI motion.
				MotSubAction sub_end = new MotSubAction(in_seat, in_is_for_cutin);
				sub_end.addActionFunc(MotAction_RecalcShadow);
				req_agari.addMotSubActionRequest(
					SubActionExecTiming.MOT_START,
					sub_end);
				req_agari.m_args.m_tsumoagari_arg.m_dahai_level = in_dahai_level;
				work_seat.addPlayHandMotion(req_agari);

				HandRequest req_taoshi = new HandRequest(MotKind.TAOSHI);
				MotSubAction sub_start = new MotSubAction(in_seat, in_is_for_cutin);
				sub_start.addActionFunc(MotAction_RecalcShadow);
				req_taoshi.addMotSubActionRequest(
					SubActionExecTiming.MOT_START,
					sub_start);
				sub_start.addActionFunc(MotAction_RecalcShadow);
				sub_start.addActionFunc(MotAction_UpdateTehaiTouchArea);
				req_taoshi.addMotSubActionRequest(
					SubActionExecTiming.MOT_END,
					sub_start);
				// m_is_close false lays the hand down face up.
				req_taoshi.m_args.m_taoshi_arg.m_is_close = false;
				req_taoshi.m_args.m_taoshi_arg.m_is_cutin = false;
				work_seat.requestPlayHandMotion(req_taoshi);
			}
			else {
				// Non-animated path: the hand is opened and its last tile is moved left by half a
				// pai width, so a width of 1.0 moves it 0.5.
				reqTehaiOpen(in_seat, true, in_is_for_cutin);
				List<GameObject> ref_array = getTehaiGameObjectList(in_seat, in_is_for_cutin);
				if (ref_array != null && ref_array.Count > 0) {
					GameObject ref_obj = ref_array[ref_array.Count - 1];
					Vector3 work = ref_obj.transform.localPosition;
					work.x -= DispConfig.getPaiSize().x * 0.5f;
					ref_obj.transform.localPosition = work;
				}
				work_seat.updatePaiShadow();
				work_seat.reqDummyMotion(MotKind.TAOSHI, -1);	// 演出完了待ちのためのダミーモーション
			}
			return (true);
		}

		/** ロンアガリを行う. */
		public bool reqRonAgari(int in_seat)
		{
			// A ron win reuses the draw-end path with tenpai true, so the hand is laid down face
			// up and hand dora marks are applied.
			reqAgariTehaiOffset(in_seat, false);
			return reqRyukyoku(in_seat, true);
		}

		/** (internal)アガリ牌表示のためのずれ対応を行う. */
		private void reqAgariTehaiOffset(int in_seat, bool in_is_tsumoagari)
		{
			// Only the IPHONE_4 target and only seats other than YOU_SEAT are adjusted. The hand
			// offsetter's z is set to half a pai depth, and a tsumo win by seat 3 with no calls
			// also moves x by half a pai width.
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			if (DispConfig.getTargetType() == DispConfig.TargetType.IPHONE_4) {
				bool is_recalc = false;
				if (in_seat != DispConfig.YOU_SEAT) {	// 3,4セグで表示がおかしくなるため切りだし
					Vector3 size = DispConfig.getPaiSize();
					GameObject gobj = DispConfig.getLayoutTehaiOffsetter(in_seat, DispConfig.LayoutID.DEFAULT_SPACE);
					if (gobj != null) {
						Vector3 work = gobj.transform.localPosition;
						work.z = size.z * 0.5f;
						if (in_is_tsumoagari
							&& in_seat == 3 && work_seat.m_nakihai.getNumOfNakiSet() == 0)
						{
							work.x += size.x * 0.5f;
						}
						gobj.transform.localPosition = work;
						work_seat.m_tehai.recalcTranslation();
						is_recalc = true;
					}
				}
				if (is_recalc) {
					work_seat.recalcCombineMeshes();
					work_seat.updatePaiShadow();
				}
			}
		}

		/** (internal)アガリ牌表示のためのずれ解除を行う. */
		private void reqKyokuEndNakihaiOffset(int in_seat)
		{
			// IPHONE_4 only, seats 1 and 3: the called-tile offsetter's z is set to 1.0, then
			// positions, combined meshes and shadows are recalculated.
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			if (DispConfig.getTargetType() == DispConfig.TargetType.IPHONE_4) {
				bool is_recalc = false;
				if (in_seat == 1 || in_seat == 3) {
					GameObject gobj = DispConfig.getLayoutNakihaiOffsetter(in_seat, DispConfig.LayoutID.DEFAULT_SPACE);
					if (gobj != null) {
						Vector3 work = gobj.transform.localPosition;
						work.z = 1.0f;
						gobj.transform.localPosition = work;
						work_seat.m_nakihai.recalcTranslation();
						is_recalc = true;
					}
				}
				if (is_recalc) {
					work_seat.recalcCombineMeshes();
					work_seat.updatePaiShadow();
				}
			}

		}

		/** 流局を行う. */
		public bool reqRyukyoku(int in_seat, bool in_is_tenpai)
		{
			// Lays a hand down at the end of a round; tenpai hands go face up with dora marks and
			// noten hands face down. Returns false only when the seat is missing.
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return (false);
			}

			if (in_is_tenpai) {
				DispManager.reqPassiveAssistMark_TehaiDora(in_seat);
			}
			if (DispConfig.checkHandEnable()) {
				// The TAOSHI close flag is the inverse of tenpai.
				bool is_notenflag = in_is_tenpai == true ? false : true;
				HandRequest req = new HandRequest(MotKind.TAOSHI);
				MotSubAction sub_req = new MotSubAction(in_seat, false);
				sub_req.addActionFunc(MotAction_RecalcShadow);
				req.addMotSubActionRequest(
					SubActionExecTiming.MOT_END,
					sub_req
				);
				req.m_args.m_taoshi_arg.m_is_close = is_notenflag;
				req.m_args.m_taoshi_arg.m_is_cutin = false;

				work_seat.requestPlayHandMotion(req);
				work_seat.updatePaiShadow();
			}
			else {
				// The non-animated path only opens tenpai hands; noten hands keep their current
				// face.
				if (in_is_tenpai) {
					reqTehaiOpen(in_seat, true, false);
				}

				work_seat.reqDummyMotion(MotKind.TAOSHI, -1);
				work_seat.updatePaiShadow();
			}
			return (true);
		}

		/// <summary>
		/// Applies the end-of-round reveal at once with no motion or dummy motion: every hand
		/// tile's mesh posture is switched together, and positions, meshes and shadows are
		/// recalculated.
		/// </summary>
		public bool reqRyukyokuImmediate(int in_seat, bool in_is_tenpai)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return (false);
			}

			if (in_is_tenpai) {
				work_seat.m_tehai.changeMeshPosture_All(Posture.OPEN_FACE);
				work_seat.m_tehai.reqOpen(true);
			}
			else {
				work_seat.m_tehai.changeMeshPosture_All(Posture.CLOSE_FACE);
				work_seat.m_tehai.reqClose();
			}
			reqKyokuEndNakihaiOffset(in_seat);
			work_seat.m_tehai.recalcTranslation();
			work_seat.recalcCombineMeshes();
			work_seat.updatePaiShadow();
			
			// アシストマーク対応
			if (in_is_tenpai) {
				DispManager.reqPassiveAssistMark_TehaiDora(in_seat);
			}

			// SE系
			if (in_seat == 0) {
				// The reveal sound plays only for seat 0.
				DispManager.reqSound3D(MotHeadDatabase.TEHAI_OPEN_SE, Vector3.zero);
			}
			return (true);
		}

		/** 局開始ドラカットインを行う. */
		public bool reqKyokuStartDoraCutin(int in_seat, List<PaiNum> in_dora_list)
		{
			// Uses the cut-in seat. in_dora_list must hold at least one entry, since index 0 is
			// read; only the first two are passed on. The wanpai built for the cut-in is cleared
			// by MotAction_ClearYamahai at MOT_END, and without hand animation nothing happens but
			// true is still returned.
			PaiSeat work_seat = getPaiSeatWork(in_seat, true);
			if (work_seat == null) {
				return (false);
			}

			if(DispConfig.checkHandEnable()) {
				HandRequest req = new HandRequest(MotKind.KYOKU_START_DORA_CUTIN);
				MotSubAction sub_end = new MotSubAction(in_seat, true);
				work_seat.m_yamahai.createKyokuDoraCutinWanpai(in_dora_list);
				work_seat.updatePaiShadow();
				sub_end.addActionFunc(MotAction_ClearYamahai);
				req.addMotSubActionRequest(SubActionExecTiming.MOT_END, sub_end);
				req.m_args.m_kyoku_start_dora_cutin_arg.m_painum[0] = in_dora_list[0];
				if (in_dora_list.Count > 1) {
					req.m_args.m_kyoku_start_dora_cutin_arg.m_painum[1] = in_dora_list[1];
				}

				work_seat.requestPlayHandMotion(req);
			}
			return (true);
		}

		/** 着手1発止めるようなバカバカしい用途. */
		public void reqFirstRenderMotion()
		{
			// Issues a dora cut-in motion on cut-in seat 0 with PN_MAN_1 as its only dora and no
			// wanpai created; cancelFirstRenderMotion cancels it through the same seat.
			PaiSeat work_seat = getPaiSeatWork(0, true);
			if (work_seat == null) {
				return;
			}

			if(DispConfig.checkHandEnable()) {
				HandRequest req = new HandRequest(MotKind.KYOKU_START_DORA_CUTIN);
				req.m_args.m_kyoku_start_dora_cutin_arg.m_painum[0] = PaiNum.PN_MAN_1;
				work_seat.requestPlayHandMotion(req);
			}
		}

		/** 着手1発止めるようなバカバカしい用途. */
		public void cancelFirstRenderMotion()
		{
			PaiSeat work_seat = getPaiSeatWork(0, true);
			if (work_seat == null) {
				return;
			}
			work_seat.cancelHandForce();
		}

		/** カンドラカットインを行う. */
		public bool reqKanDoraCutin(int in_seat, List<PaiNum> in_dora_list, SubActionHandler in_crossfade_end_action)
		{
			// Like the round-start cut-in, but every dora in the list is passed on, and an
			// optional callback runs when the tile crossfade ends.
			PaiSeat work_seat = getPaiSeatWork(in_seat, true);
			if (work_seat == null) {
				return (false);
			}

			if(DispConfig.checkHandEnable()) {
				HandRequest req = new HandRequest(MotKind.KAN_DORA_CUTIN);
				if (in_crossfade_end_action != null) {
					MotSubAction sub_end_crossfade = new MotSubAction(in_seat, true);
					sub_end_crossfade.addActionFunc(in_crossfade_end_action);
					req.addMotSubActionRequest(SubActionExecTiming.PAI_CROSSFADE_END, sub_end_crossfade);
				}
				MotSubAction sub_end = new MotSubAction(in_seat, true);
				work_seat.m_yamahai.createKanDoraCutinWanpai(in_dora_list);
				work_seat.updatePaiShadow();
				sub_end.addActionFunc(MotAction_ClearYamahai);
				req.addMotSubActionRequest(SubActionExecTiming.MOT_END, sub_end);
				req.m_args.m_kan_dora_cutin_arg.m_painum = in_dora_list.ToArray();
				work_seat.requestPlayHandMotion(req);
			}
			return (true);
		}

		/** 裏ドラ演出を行う. */
		public bool reqUraDoraCutin(
			int in_seat,
			List<PaiNum> in_omote_painum, List<PaiNum> in_ura_painum,
			SubActionHandler in_crossfade_end_action)
		{
			// Builds both face-up and ura dora wanpai on the cut-in seat; the optional callback
			// runs at PAI_CROSSFADE_END.
			PaiSeat work_seat = getPaiSeatWork(in_seat, true);
			if (work_seat == null) {
				return (false);
			}

			if(DispConfig.checkHandEnable()) {
				HandRequest req = new HandRequest(MotKind.URA_DORA_CUTIN);
				if(in_crossfade_end_action != null) {
					MotSubAction sub_end_crossfade = new MotSubAction(in_seat, true);
					sub_end_crossfade.addActionFunc(in_crossfade_end_action);
					req.addMotSubActionRequest(SubActionExecTiming.PAI_CROSSFADE_END, sub_end_crossfade);
				}
				work_seat.m_yamahai.createUraDoraCutinWanpai(in_omote_painum, in_ura_painum);
				work_seat.updatePaiShadow();
				req.m_args.m_ura_dora_cutin_arg.m_omote_painum = in_omote_painum.ToArray();
				req.m_args.m_ura_dora_cutin_arg.m_ura_painum = in_ura_painum.ToArray();
				work_seat.requestPlayHandMotion(req);
			}
			return (true);
		}

		/// <summary>
		/// Returns MotKind.NULL when the seat slot is missing.
		/// </summary>
		public MotKind getMotKind(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (MotKind.NULL);
			}

			return (work_seat.getMotKind());
		}

		/// <summary>
		/// MotKind.NULL matches any kind; otherwise the seat's current kind must match, and
		/// HandControl must report the hand playing.
		/// </summary>
		public bool isHandPlaying(int in_seat, MotKind in_mot_kind, bool in_is_for_cutin = false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (false);
			}
			if (in_mot_kind != MotKind.NULL) {
				if (work_seat.getMotKind() != in_mot_kind) {
					return (false);
				}
			}
			if (HandControl.isPlaying(in_seat, in_is_for_cutin)) {
				return (true);
			}
			return (false);
		}

		/// <summary>
		/// Wider than isHandPlaying: a running dummy motion or a queued, waiting hand request also
		/// counts as busy.
		/// </summary>
		public bool isHandBusy(int in_seat, MotKind in_mot_kind = MotKind.NULL, bool in_is_for_cutin = false)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (false);
			}
			if (in_mot_kind != MotKind.NULL) {
				if (work_seat.getMotKind() != in_mot_kind) {
					return (false);
				}
			}
			if (work_seat.isPlayingDummy()) {
				return (true);
			}
			if (HandControl.isPlaying(in_seat, in_is_for_cutin)) {
				return (true);
			}
			if (work_seat.isWaitingHandRequest()) {
				return (true);
			}
			return (false);
		}

		/** モーション終了フレーム待ちに使用. */
		public bool isHandInAction(int in_seat, bool in_is_for_cutin = false, float in_offset_time = 0.0f)
		{
			// A playing motion counts only until HandControl reports the effect frame reached
			// (shifted by in_offset_time), while dummies and waiting requests always count.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (false);
			}
			if (work_seat.isPlayingDummy()) {
				return (true);
			}
			if (HandControl.isPlaying(in_seat, in_is_for_cutin)
				&& !HandControl.isReachedToEffectComa(in_seat, in_is_for_cutin, in_offset_time)
				) {
				return (true);
			}
			if (work_seat.isWaitingHandRequest()) {
				return (true);
			}
			return (false);
		}

		/** 手牌モーション終了フレーム待ちに使用. */
		public bool isHandPaiMoving(int in_seat, bool in_is_for_cutin = false)
		{
			// Like isHandInAction, but a playing motion stops counting once the tiles reach their
			// stop frame.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (false);
			}
			if (work_seat.isPlayingDummy()) {
				return (true);
			}
			if (HandControl.isPlaying(in_seat, in_is_for_cutin) 
				&& !HandControl.isReachedToPaiStopComa(in_seat, in_is_for_cutin)
				) {
				return (true);
			}
			if (work_seat.isWaitingHandRequest()) {
				return (true);
			}
			return (false);
		}

		/** MotSubAction用ハンド. */
		public void MotAction_TehaiAlignment(int in_seat, bool in_is_for_cutin)
		{
			// The MotAction_* methods take (seat, cut-in flag) so they can be registered as
			// sub-action callbacks; several are also called directly.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_tehai.alignment();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_RiseBehindTehai(int in_seat, bool in_is_for_cutin)
		{
			// Hidden tiles are raised only when the hand allows it.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			if (work_seat.m_tehai.checkRiseEnable()) {
				work_seat.m_tehai.riseBehind();
			}
		}

		/** MotSubAction用ハンド. */
		public void MotAction_UpdateTehaiTranslation(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_tehai.recalcTranslation();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_UpdateSutehaiTranslation(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_sutehai.recalcTranslation();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_UpdateNakihaiTranslation(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_nakihai.recalcTranslation();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_RecalcCombineMeshes(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.recalcCombineMeshes();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_ClearPastSutehaiMotionFlag(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_sutehai.clearPastSutehaiMotionFlag();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_ClearPastNakihaiMotionFlag(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_nakihai.clearPastNakihaiMotionFlag();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_UpdateTehaiTouchArea(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_tehai.updateTouchArea();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_UpdateSutehaiTouchArea(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_sutehai.updateTouchArea();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_UpdateNakihaiTouchArea(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.m_nakihai.updateTouchArea();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_RecalcShadow(int in_seat, bool in_is_for_cutin)
		{
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.updatePaiShadow();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_RecalcTehaiPushout(int in_seat, bool in_is_for_cutin)
		{
			// IPHONE_4 target only, for YOU_SEAT and seat 2 in the default space; pushes the hand
			// out according to the type of the most recent called set.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			if (DispConfig.getTargetType() == DispConfig.TargetType.IPHONE_4) {
				if (in_seat == DispConfig.YOU_SEAT || in_seat == 2) {
					if (!in_is_for_cutin) {
						calcTehaiPushout(in_seat, work_seat.m_nakihai.getNakiType(work_seat.m_nakihai.getLastNakiSetID()));
					}
				}
			}
		}

		/** MotSubAction用ハンド. */
		public void MotAction_SetupSmallGodHand(int in_seat, bool in_is_for_cutin)
		{
			// Runs at the SMALL_GODHAND draw's MOT_START, so the camera and preview sound start
			// only after the 0.5-second dummy wait.
			DispManager.setupCameraForGodHand(TSUMO_LEVEL.SMALL_GODHAND);
			SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_TSUMO_YOKOKU, SoundManager.SourceCategory.SE_2D);
		}

		/** MotSubAction用ハンド. */
		public void MotAction_FinishCameraForSmallGodHand(int in_seat, bool in_is_for_cutin)
		{
			// Finisher for YOKOKU and SMALL_GODHAND: restores the camera, ends the console spot
			// and clears the seat's godhand flag.
			DispManager.finishCameraForGodHand();
			GameConsole.finishGodHandSpot();
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.IsGodHandSequence = false;
		}

		/** MotSubAction用ハンド. */
		public void MotAction_FinishCameraForGodHand(int in_seat, bool in_is_for_cutin)
		{
			// Restores the camera, unmutes scene BGM and clears the godhand flag.
			DispManager.finishCameraForGodHand();
			SoundManager.endMuteSceneBGM();
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.IsGodHandSequence = false;
		}

		/** MotSubAction用ハンド. */
		public void MotAction_SetupExtraLargeGodHand(int in_seat, bool in_is_for_cutin)
		{
			// Runs at the GODHAND draw's MOT_START; the glitter disposes itself through its own
			// finish callback.
			DispManager.setupCameraForGodHand(TSUMO_LEVEL.GODHAND);
			playGlitter(() => { disposeGlitter(); });
			Game.Console.ActionSelector2D.UseAgariEffectYakuman();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_FinishCameraForExtraLargeGodHand(int in_seat, bool in_is_for_cutin)
		{
			// Ends the camera and clears the godhand flag; BGM stays muted here and is unmuted by
			// other handlers such as a player kan in reqNakiDirections.
			DispManager.finishCameraForGodHand();
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.IsGodHandSequence = false;
		}

		/** MotSubAction用ハンド. */
		public void MotAction_RequestRainbowForExtraLargeGodHand(int in_seat, bool in_is_for_cutin)
		{
			GameConsole.RequestRainbowEffect();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_OpenTsumohai(int in_seat, bool in_is_for_cutin)
		{
			// Rechecks whether the hand is open, since it can change between the draw request and
			// MOT_ACTION_END; the rightmost tile is then turned face up.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			if (!work_seat.m_tehai.isOpen()) {
				return;
			}
			work_seat.m_tehai.recalcTranslation();
			work_seat.updatePaiShadow();
			int id = work_seat.m_tehai.getRightEndID();
			work_seat.m_tehai.changeMeshPosture(id, Posture.OPEN_FACE);
		}

		/** MotSubAction用ハンド. */
		public void MotAction_ClearYamahai(int in_seat, bool in_is_for_cutin)
		{
			// Acts only on cut-in seats, because only the cut-in requests build wanpai.
			if (!in_is_for_cutin) {
				return;
			}
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.clearYamahai();
			work_seat.clearPaiShadow();
		}

		/** MotSubAction用ハンド. */
		public void MotAction_DestroyDaiuchiCancelWin(int in_seat, bool in_is_for_cutin)
		{
			// Only the player's seat has a cancel window to destroy.
			if (in_seat != DispConfig.YOU_SEAT) {
				return;
			}
			DispManager.DestroyDaiuchiCancelWin();
		}



		/// <summary>
		/// target_pai is never null: when there is no target, a fresh empty DispPai with PN_NULL is
		/// returned with false. target_seat and is_chankan are always copied from the fields.
		/// </summary>
		public bool getRonEffectTarget(out int target_seat, out DispPai target_pai, out bool is_chankan)
		{
			target_seat = m_last_ron_target_seat;
			target_pai = new DispPai(null, PaiNum.PN_NULL, PaiUsage.USAGE_NONE);
			is_chankan = m_is_chankan_target;
			if (target_seat == -1 || m_last_ron_target == null) {
				return (false);
			}
			target_pai = m_last_ron_target;
			return (true);
		}

		/// <summary>
		/// Same pattern: a fresh empty DispPai and false when no draw has been recorded since
		/// resetBa.
		/// </summary>
		public bool getTsumoEffectTarget(out DispPai target_pai)
		{
			if (m_tsumo_target != null) {
				target_pai = m_tsumo_target;
				return (true);
			}
			target_pai = new DispPai(null, PaiNum.PN_NULL, PaiUsage.USAGE_NONE);
			return (false);
		}

		/** 鳴いた牌オブジェクトのリスト. */
		public List<GameObject> listupNakihai(int in_seat, PaiNum in_painum)
		{
			// Always returns a list, empty when the seat or matching called tiles are missing.
			List<GameObject> result = new List<GameObject>();
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat != null) {
				GameObject[] refs = work_seat.m_nakihai.getGameObjectArray(in_painum);
				if (refs != null) {
					foreach(GameObject gobj in refs) {
						result.Add(gobj);
					}
				}
			}
			return (result);
		}

		/** アシストマーク対象の牌を列挙する。 */
		private List<DispPai> listupAllAssistTargets(int in_seat, bool in_sight_only = true)
		{
			// Collects tiles that can carry assist marks. Discards and called tiles are always
			// included; hand tiles are included when in_sight_only is false, or for the player's
			// own seat, or when another seat's hand is open, declared tenpai or marked as winning.
			// A noten seat's hand is always excluded in sight-only mode, and tiles without objects
			// are skipped.
			List<DispPai> result = new List<DispPai>();
			if (!DispManager.isEmptySeat(in_seat)) {
				PaiSeat work_seat = getPaiSeatWork(in_seat, false);
				if (work_seat != null) {
					bool is_active = false;	// すべての表示条件を節減する
					if (in_sight_only) {	// 条件付(1位ゲームコンソール用)
						if (work_seat.IsRyukyokuNoten) {
							// notenhai is hide
						}
						else if (in_seat == DispConfig.YOU_SEAT) {
							is_active = true;
						}
						else if(work_seat.m_tehai.isOpen() || work_seat.IsRyukyokuTenpai || work_seat.IsAgariRequested) {
							is_active = true;
						}
					}
					else {	// 無条件
						is_active = true;
					}
					if (is_active) {
						DispPai[] dispai_array = work_seat.m_tehai.getDispPaiArray();
						if (dispai_array != null) {
							foreach(DispPai dpai in dispai_array) {
								if (dpai.gobj == null) { continue; }
								result.Add(dpai);
							}
						}
					}
					DispPai[] sutehai_array = work_seat.m_sutehai.getDispPaiArray();
					if (sutehai_array != null) {
						foreach(DispPai dpai in sutehai_array) {
							if (dpai.gobj == null) { continue; }
							result.Add(dpai);
						}
					}
					DispPai[] nakihai_array = work_seat.m_nakihai.getDispPaiArray(-1);
					if (nakihai_array != null) {
						foreach(DispPai dpai in nakihai_array) {
							if (dpai.gobj == null) { continue; }
							result.Add(dpai);
						}
					}

				}
			}
			return (result);
		}

		/** アシストマーク(SAME)を付ける. */
		public void reqAssistMark_SamePai(PaiNum in_painum)
		{
			// Marks every visible tile matching the number (red fives treated as plain fives) on
			// all occupied seats, and rebuilds a seat's combined meshes only if a flag actually
			// changed.
			for (int i_seat = 0; i_seat < DispConfig.MAX_SEAT_NUM; i_seat++) {
				if (DispManager.isEmptySeat(i_seat)) {
					continue;
				}
				PaiSeat work_seat = getPaiSeatWork(i_seat, false);
				if (work_seat == null) {
					continue;
				}
				List<DispPai> check_dpai_list = listupAllAssistTargets(i_seat);
				bool is_needed_recalc = false;
				foreach(DispPai check_dpai in check_dpai_list) {
					if (!PaiControlUtil.comparePaiNumWithoutRED5(check_dpai.painum, in_painum)) {
						continue;
					}
					if (!check_dpai.IsSamePai) {
						check_dpai.IsSamePai = true;
						is_needed_recalc = true;
					}
				}
				if (is_needed_recalc) {
					work_seat.recalcCombineMeshes();
				}
			}
		}

		/** アシストマーク(GENBUTSU)を付ける. */
		public List<PaiNum> reqAssistMark_Genbutsu(int in_reached_seat)
		{
			// Lets each seat's discards and called tiles mark themselves as safe against the
			// reached seat, and returns their tile numbers; a number can appear more than once
			// across tiles and seats.
			List<PaiNum> result = new List<PaiNum>();
			for (int i_seat = 0; i_seat < DispConfig.MAX_SEAT_NUM; i_seat++) {
				if (DispManager.isEmptySeat(i_seat)) {
					continue;
				}
				PaiSeat work_seat = getPaiSeatWork(i_seat, false);
				if (work_seat == null) {
					continue;
				}
				bool is_needed_recalc = false;
				// 捨牌対応
				List<DispPai> check_sute_list = work_seat.m_sutehai.reqAssistMark_Genbutsu(in_reached_seat);
				if (check_sute_list.Count > 0) {
					is_needed_recalc = true;
					foreach(DispPai check_dpai in check_sute_list) {
						result.Add(check_dpai.painum);
					}
				}
				//  鳴き牌対応
				List<DispPai> check_naki_list = work_seat.m_nakihai.reqAssistMark_Genbutsu(in_reached_seat);
				if (check_naki_list.Count > 0) {
					is_needed_recalc = true;
					foreach(DispPai check_dpai in check_naki_list) {
						result.Add(check_dpai.painum);
					}
				}

				if (is_needed_recalc) {
					work_seat.recalcCombineMeshes();
				}
			}
			return (result);
		}

		/** 手牌の現物アシストマークを付ける. */
		public void reqAssistMark_GenbutsuInMyTehai(List<PaiNum> in_genbutsu_list)
		{
			// Marks the player's hand tiles that match any listed number, comparing each tile with
			// every list entry.
			int i_seat = DispConfig.YOU_SEAT;
			PaiSeat work_seat = getPaiSeatWork(i_seat, false);
			if (work_seat != null) {
				DispPai[] check_dpai_array = work_seat.m_tehai.getDispPaiArray();
				bool is_needed_recalc = false;
				foreach(DispPai check_dpai in check_dpai_array) {
					foreach(PaiNum work_painum in in_genbutsu_list) {
						if (!PaiControlUtil.comparePaiNumWithoutRED5(check_dpai.painum, work_painum)) {
							continue;
						}
						if (!check_dpai.IsGenbutsu) {
							check_dpai.IsGenbutsu = true;
							is_needed_recalc = true;
						}
					}
				}
				if (is_needed_recalc) {
					work_seat.recalcCombineMeshes();
				}
			}
		}

		/** アシストマーク(DORA)を付ける. */
		public void reqAssistMark_Dora(PaiNum in_painum)
		{
			// Same flow as reqAssistMark_SamePai but sets the dora flag.
			for (int i_seat = 0; i_seat < DispConfig.MAX_SEAT_NUM; i_seat++) {
				if (DispManager.isEmptySeat(i_seat)) {
					continue;
				}
				PaiSeat work_seat = getPaiSeatWork(i_seat, false);
				if (work_seat == null) {
					continue;
				}
				List<DispPai> check_dpai_list = listupAllAssistTargets(i_seat);
				bool is_needed_recalc = false;
				foreach(DispPai check_dpai in check_dpai_list) {
					if (!PaiControlUtil.comparePaiNumWithoutRED5(check_dpai.painum, in_painum)) {
						continue;
					}
					if (!check_dpai.IsDoraPai) {
						check_dpai.IsDoraPai = true;
						is_needed_recalc = true;
					}
				}
				if (is_needed_recalc) {
					work_seat.recalcCombineMeshes();
				}
			}
		}

		/** すべてのアシストマークを消去する. */
		public void eraseAssistMark()
		{
			// Uses the unconditional target list so marks on hidden hands are cleared too. Dora
			// flags are kept while passive dora lighting is active.
			for (int i_seat = 0; i_seat < DispConfig.MAX_SEAT_NUM; i_seat++) {
				if (DispManager.isEmptySeat(i_seat)) {
					continue;
				}
				PaiSeat work_seat = getPaiSeatWork(i_seat, false);
				if (work_seat == null) {
					continue;
				}
				List<DispPai> check_dpai_list = listupAllAssistTargets(i_seat, false);
				bool is_needed_recalc = false;
				foreach(DispPai check_dpai in check_dpai_list) {
					if (check_dpai.IsSamePai) {
						check_dpai.IsSamePai = false;
						is_needed_recalc = true;
					}
					if (check_dpai.IsGenbutsu) {
						check_dpai.IsGenbutsu = false;
						is_needed_recalc = true;
					}

					if (PaiControlUtil.isPassiveDoraLitActive()) {
						// nop
					}
					else if (check_dpai.IsDoraPai) {
						check_dpai.IsDoraPai = false;
						is_needed_recalc = true;
					}

				}
				if (is_needed_recalc) {
					work_seat.recalcCombineMeshes();
				}
			}
		}

		/** 受動的なドラ表示を優先して行う.(手牌) */
		public void reqPassiveAssistMark_TehaiDora(int in_seat, PaiNum in_painum)
		{
			// Sets the dora flag on matching hand tiles that are not already flagged, without
			// rebuilding combined meshes.
			if (DispManager.isEmptySeat(in_seat)) {
				return;
			}
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			DispPai[] dpai_array = work_seat.m_tehai.getDispPaiArray();
			
			foreach(DispPai dpai in dpai_array) {
				if (dpai.gobj == null) { continue; }
				if (dpai.IsDoraPai) { continue; }
				if (PaiControlUtil.comparePaiNumForPassiveDoraLit(in_painum, dpai.painum)) {
					dpai.IsDoraPai = true;
				}
			}
		}

		/** 受動的なドラ表示を優先して行う.(鳴き牌) */
		public void reqPassiveAssistMark_NakihaiDora(int in_seat, PaiNum in_painum)
		{
			// Same as the hand version, applied to all of the seat's called sets (set id -1).
			if (DispManager.isEmptySeat(in_seat)) {
				return;
			}
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}
			DispPai[] dpai_array = work_seat.m_nakihai.getDispPaiArray(-1);
			
			foreach(DispPai dpai in dpai_array) {
				if (dpai.gobj == null) { continue; }
				if (dpai.IsDoraPai) { continue; }
				if (PaiControlUtil.comparePaiNumForPassiveDoraLit(in_painum, dpai.painum)) {
					dpai.IsDoraPai = true;
				}
			}
		}

		/** 牌表示フラグを設定する. */
		public void changePaiDispFlag(bool in_is_enable)
		{
			// Applies to the default-space seats only.
			for (int i_seat = 0; i_seat < DispConfig.MAX_SEAT_NUM; i_seat++) {
				PaiSeat work_seat = getPaiSeatWork(i_seat, false);
				if (work_seat == null) {
					continue;
				}
				work_seat.changeDispFlag(in_is_enable);
			}
		}

		/** 鳴き牌を再計算する. (DEBUG) */
		public void recalcTranslationDEBUG(int in_seat, bool in_is_for_cutin = false)
		{
			// Recalculates every group's position, then meshes and shadows, for one seat.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return;
			}
			work_seat.recalcTranslationAll();
			work_seat.recalcCombineMeshes();
			work_seat.updatePaiShadow();
		}

		/** 最後の捨牌の牌名を返す. (DEBUG) */
		public PaiNum getLastSutehaiPaiNum()
		{
			return (m_last_sutehai_painum);
		}

		/** カンの牌名を返す. (DEBUG) */
		public PaiNum getPaiNumToKAKAN(int in_seat)
		{
			// Returns PN_MAN_1 when the seat slot is missing.
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return (PaiNum.PN_MAN_1);
			}
			return (work_seat.m_nakihai.getPaiNumToKAKAN()); 
		}

		/** 鳴き牌を追加する. (DEBUG) */
		public bool addNakiSetDEBUG(int in_naki_seat, int in_nakare_seat, NakiType in_naki_type, DispPai[] in_dpai_array)
		{
			// Adds a called set straight from the given tiles without touching the hand or
			// discards, then runs the same layout steps as a real call.
			PaiSeat work_seat = getPaiSeatWork(in_naki_seat, false);
			if (work_seat == null) {
				return (false);
			}
			PaiNum[] pn_array = new PaiNum[in_dpai_array.Length];
			for (int i = 0; i < pn_array.Length; i++) {
				pn_array[i] = in_dpai_array[i].painum;
			}
			bool result = work_seat.m_nakihai.add(
				in_naki_type, in_nakare_seat, pn_array, false);
			work_seat.m_nakihai.recalcTranslation();
			MotAction_RecalcTehaiPushout(in_naki_seat, false);

			int naki_set_id = work_seat.m_nakihai.getLastNakiSetID();
			calcNakihaiSpecialLayout(in_naki_seat, in_naki_type, naki_set_id);

			work_seat.updatePaiShadow();
			return (result);
		}

		/** 手牌を合わせる.(麻雀処理と実ゲーム処理のズレ確認用)  */
		public bool checkTehaiMatching(int in_seat, Tehai in_tehai)
		{
			// Compares order as well as content: a display hand of 1m,2m against 2m,1m returns
			// false, as does any length difference.
			if (in_tehai == null) {
				return (false);
			}
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return (false);
			}
			System.Collections.ObjectModel.ReadOnlyCollection<PaiData> lib_tehai = in_tehai.GetTehai();
			DispPai[] dispai_array = work_seat.m_tehai.getDispPaiArray();
			if (lib_tehai.Count != dispai_array.Length) {
				return (false);
			}

			for (int i = 0; i < dispai_array.Length; i++) {
				PaiNum check_pn = ObjDispUtil.getPaiNum(lib_tehai[i]);
				if (check_pn != dispai_array[i].painum) {
					return (false);
				}
			}
			return (true);
		}

		/** 鳴き牌特殊レイアウトの切り替えを行う. */
		private void calcNakihaiSpecialLayout(int in_seat, NakiType in_naki_type = NakiType.NONE, int in_set_id = -1)
		{
			// Chooses how many floors the called sets use. Fewer than two floors are left as they
			// are. The target is 3, or 2 when more than 18 discards are visible or set 0 or 1 is a
			// kakan. Positions are recalculated when the floor count differs, or when a new kakan
			// lands in set 0 or 2 at two floors, or in set 0 or 1 at three floors.
			PaiSeat work_seat = getPaiSeatWork(in_seat, false);
			if (work_seat == null) {
				return;
			}

			int num_of_floor = work_seat.m_nakihai.getNumOfFloor();
			if (num_of_floor < 2) {
				return;
			}
			int check_num_of_floor = 3;

			if (work_seat.m_sutehai.getNumOfVisibleSutehai() > 18) {
				check_num_of_floor = 2;
			}
			else if (work_seat.m_nakihai.getNakiType(0) == NakiType.KAKAN
				|| work_seat.m_nakihai.getNakiType(1) == NakiType.KAKAN)
			{
				check_num_of_floor = 2;

			}

			bool is_needed_recalc = false;
			if (num_of_floor != check_num_of_floor) {
				is_needed_recalc = true;
			}
			else if (in_naki_type == NakiType.KAKAN) {
				if (check_num_of_floor == 2) {
					if (in_set_id == 0 || in_set_id == 2) {
						is_needed_recalc = true;
					}
				}
				else if (check_num_of_floor == 3) {
					if (in_set_id == 0 || in_set_id == 1) {
						is_needed_recalc = true;
					}
				}
			}

			if (is_needed_recalc) {
				work_seat.m_nakihai.setNumOfFloor(check_num_of_floor);
				work_seat.m_nakihai.recalcTranslation();
				work_seat.recalcCombineMeshes();
				work_seat.updatePaiShadow();
			}
		}

		/** 手牌を左にずらす. */
		private void calcTehaiPushout(int in_naki_seat, NakiType in_naki_type)
		{
			// Shifts the hand left by writing the overlap into the offsetter's x. The margin is
			// 1.5 pai widths, or 2.5 for a kan. With a hand right edge of 10, a width of 1 and a
			// pon, the edge becomes 8.5; a called-tile left edge of 9 gives an offset of 0.5, and
			// a negative result is clamped to 0.
			PaiSeat work_seat = getPaiSeatWork(in_naki_seat, false);
			if (work_seat == null) {
				return;
			}
			float tehai_right_border = work_seat.m_tehai.getRightBorderWithoutOffsetter_SeatLocal();
			float nakihai_left_border = work_seat.m_nakihai.getLeftBorder_SeatLocal();
			Vector3 pai_size = DispConfig.getPaiSize();
			float num_of_margin = 0.5f;
			switch (in_naki_type) {
			case NakiType.MINKAN:
			case NakiType.KAKAN:
			case NakiType.ANKAN:
				num_of_margin++;
				break;
			default:
				break;
			}
			num_of_margin++;	// 要望：巻取るのは２牌分って話です

			 tehai_right_border -= pai_size.x * num_of_margin;
			float diff = nakihai_left_border - tehai_right_border;
			if (diff < 0) {
				diff = 0;
			}
			GameObject gobj = DispConfig.getLayoutTehaiOffsetter(in_naki_seat, DispConfig.LayoutID.DEFAULT_SPACE);
			if (gobj != null) {
				Vector3 work = gobj.transform.localPosition;
				work.x = diff;
				gobj.transform.localPosition = work;
			}
			work_seat.m_tehai.updateTouchArea();
		}

		/** 手牌の指定の牌を取り出して配列にして返す. */
		private DispPai[] pickupTehaiToArray(int in_seat, PaiNum[] in_painum, int[] in_tehai_id, bool in_is_for_cutin)
		{
			// Picks one tile per id in order, reading in_painum at the same index, so it must be
			// at least as long. It returns null at the first failed pick, and tiles picked earlier
			// in the loop stay out of the hand.
			PaiSeat work_seat = getPaiSeatWork(in_seat, in_is_for_cutin);
			if (work_seat == null) {
				return (null);
			}
			DispPai[] dispai_array = new DispPai[in_tehai_id.Length];
			for (int i = 0; i < in_tehai_id.Length; i++) {
				DispPai dpai;
				int out_idx;
				dpai = work_seat.m_tehai.pickup(in_painum[i], in_tehai_id[i], out out_idx);

				if (dpai == null) {
					string ng_str = "pickup tehai is failed. / ";
					ng_str += "request:" + PaiData.PaiNumToString(in_painum[i]) +
						" in [" + in_tehai_id[i] + "] / tehai: "; 
					DispPai[] dispai_array_pickup_fail = work_seat.m_tehai.getDispPaiArray();
					foreach(DispPai work_dpai in dispai_array_pickup_fail) {
						ng_str += PaiData.PaiNumToString(work_dpai.painum);
						ng_str += "|";
					}
					return (null);
				}
				dispai_array[i] = dpai;
			}
			return (dispai_array);
		}

		/** lateCallbackの中で呼ばれる. */
		public void resetRenderActiveFlag_Seat0()
		{
			// seat0のみ: androidの表示優先度対応 
			// Render順を考慮しReq->Resetまで同じくlatecallback内で処理する
			PaiSeat work_seat = getPaiSeatWork(0, false);
			// Seat 0's default hand and called tiles only; it is called from the late callback so
			// the flag reset follows the request in the same render pass.
			if (work_seat == null) {
				return;
			}
			
			work_seat.m_tehai.resetRenderActiveFlag();
			work_seat.m_tehai.updateTouchArea();
			work_seat.m_nakihai.resetRenderActiveFlag();
			work_seat.m_nakihai.updateTouchArea();
		}
	}
}
