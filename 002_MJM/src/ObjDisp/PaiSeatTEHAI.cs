/*
 * Keeps one seat's hand as a list of spawned tile objects plus a list of tile numbers still lying
 * face down, and turns that state into scene layout. Tiles enter through add, which spawns an
 * object whose posture follows the open flag when MAX is given. riseBehind moves the waiting tiles
 * into the hand and sorts it, and recalcTranslation then parents every object under the seat's
 * layout node and records the right border. While hasTsumohai is true, the last tile stays
 * unsorted and set apart. pickup hands a tile out of the list with its touch area off, clear
 * destroys every object still held, and cut-in instances skip all touch handling.
 */
using UnityEngine;
using System.Collections.Generic;
using MJM;

namespace ObjDisp {
	/// <summary>
	/// 手牌の表示席: the hand tiles of one seat in hand order, the face-down tiles waiting behind
	/// the hand, the open/closed state and the drawn tile at the right end.
	/// </summary>
	public class PaiSeatTEHAI {
		private int m_seat;
		/// <summary>
		/// Set at construction; it selects the cut-in layout space for spawning and lookup, and
		/// turns off touch areas and assist updates.
		/// </summary>
		private bool m_is_for_cutin;
		private bool m_is_open;
		private List<DispPai> m_front = new List<DispPai>();
		/// <summary>
		/// Tile numbers only; no objects exist for them until riseBehind passes each one to add.
		/// </summary>
		private List<PaiNum> m_behind = new List<PaiNum>();
		/// <summary>手牌の右端（オフセッタを除く席ローカル）</summary>
		private float m_local_right_border;

		/// <summary>右端がツモ牌か</summary>
		public bool hasTsumohai;

		public PaiSeatTEHAI(int in_seat, bool in_is_for_cutin) {
			m_seat = in_seat;
			m_is_for_cutin = in_is_for_cutin;
			// Runs clear on empty lists, so a fresh seat starts with no tiles, no drawn tile, a
			// zero border and a closed hand.
			initKyokuStart();
		}

		private DispConfig.LayoutID layoutID {
			get { return m_is_for_cutin ? DispConfig.LayoutID.CUTIN_SPACE : DispConfig.LayoutID.DEFAULT_SPACE; }
		}

		/// <summary>局の開始: the hand is emptied and closed.</summary>
		public void initKyokuStart() {
			clear();
			m_is_open = false;
		}

		public void clear() {
			foreach (DispPai dpai in m_front) {
				// Each tile's touch area is turned off before its object is destroyed.
				dpai.disableTouchArea();
				if (dpai.gobj != null) {
					Object.Destroy(dpai.gobj);
				}
			}
			m_front.Clear();
			m_behind.Clear();
			// hasTsumohai is reset as well, so a later alignment sorts the whole hand until a
			// caller sets the flag again.
			hasTsumohai = false;
			m_local_right_border = 0.0f;
		}

		/// <summary>手牌を右端に加える（MAXなら開閉状態に合わせた姿勢）</summary>
		public void add(PaiNum in_painum, Posture in_posture) {
			// MAX means no posture was given: the tile is spawned face up when the hand is open
			// and standing otherwise.
			if (in_posture == Posture.MAX) {
				in_posture = m_is_open ? Posture.OPEN_FACE : Posture.STANDING;
			}
			GameObject obj = PaiSpawner.spawn(in_painum, in_posture, layoutID);
			if (obj == null) {
				// A failed spawn adds nothing, so the hand can end up shorter than the tile
				// numbers passed in.
				return;
			}
			DispPai dpai = new DispPai(obj, in_painum, PaiUsage.USAGE_TEHAI);
			// IsDoraPai is only assigned while passive dora lighting is active; otherwise it is
			// not touched here.
			if (PaiControlUtil.isPassiveDoraLitActive()) {
				dpai.IsDoraPai = PaiControlUtil.isDoraLitTarget(in_painum, true);
			}
			m_front.Add(dpai);
		}

		/// <summary>裏向きで待つ牌（配牌で後から起こす）</summary>
		public void setBehindArray(PaiNum[] in_painum_array) {
			m_behind.Clear();
			// The list is replaced, not appended to; a null array makes AddRange throw.
			m_behind.AddRange(in_painum_array);
		}

		public bool checkRiseEnable() {
			return m_behind.Count > 0;
		}

		/// <summary>裏向きの牌を手牌に起こす</summary>
		public void riseBehind() {
			foreach (PaiNum pn in m_behind) {
				// Each waiting tile goes through add with MAX, so it takes the posture for the
				// current open state and lands at the right end before the sort.
				add(pn, Posture.MAX);
			}
			m_behind.Clear();
			alignment();
		}

		public void reqOpen(bool in_flag) {
			m_is_open = in_flag;
		}

		public void reqClose() {
			m_is_open = false;
		}

		public bool isOpen() {
			return m_is_open;
		}

		/// <summary>ツモ牌を除いて理牌する</summary>
		public void alignment() {
			// With a drawn tile the last element is left out of the sort and stays at the right
			// end; e.g. 14 tiles with hasTsumohai sort indexes 0 to 12 and leave 13 in place.
			int count = hasTsumohai ? m_front.Count - 1 : m_front.Count;
			// Zero or one tile needs no sort; this also covers a hand holding only the drawn tile,
			// where count is 0.
			if (count <= 1) {
				return;
			}
			// GetRange copies references into a new list, so sorting the copy and writing it back
			// reorders only the first count slots.
			List<DispPai> body = m_front.GetRange(0, count);
			body.Sort((a, b) => sortKey(a.painum).CompareTo(sortKey(b.painum)));
			for (int i = 0; i < count; i++) {
				m_front[i] = body[i];
			}
		}

		/// <summary>牌を席の手牌レイアウトに並べる（ツモ牌は少し離す）</summary>
		public void recalcTranslation() {
			// Nothing moves when the seat has no layout node for this space, and the stored border
			// keeps its earlier value.
			GameObject handle = DispConfig.getLayoutTehai(m_seat, layoutID);
			if (handle == null) {
				return;
			}
			Vector3 pai_size = DispConfig.getPaiSize();
			// Tiles run toward negative x from the node's origin, each raised by half a tile
			// height.
			Vector3 trans = new Vector3(0.0f, pai_size.y * 0.5f, 0.0f);
			for (int i = 0; i < m_front.Count; i++) {
				if (hasTsumohai && i == m_front.Count - 1) {
					// The drawn tile gets an extra half-tile gap: with width w, tile i sits at
					// -i*w, but the last one at -(i+0.5)*w.
					trans.x -= pai_size.x * 0.5f;
				}
				GameObject go = m_front[i].gobj;
				if (go != null) {
					go.transform.parent = handle.transform;
					go.transform.localPosition = trans;
					go.transform.localRotation = Quaternion.identity;
					go.transform.localScale = Vector3.one;
				}
				trans.x -= pai_size.x;
			}
			// After the loop trans.x is the edge past the last tile, e.g. -14.5*w for 13 tiles
			// plus a drawn tile.
			m_local_right_border = trans.x;
		}

		public float getRightBorderWithoutOffsetter_SeatLocal() {
			GameObject go_tehai = DispConfig.getLayoutTehai(m_seat, layoutID);
			if (go_tehai == null) {
				return 0.0f;
			}
			// The node's own local x is added to give the border in the seat's space; a missing
			// node gives 0.
			return go_tehai.transform.localPosition.x + m_local_right_border;
		}

		/// <summary>
		/// 手牌から牌を取り出す: the tile at in_id when it matches, else the first matching tile
		/// from the right. Its touch area is turned off and the caller owns it.
		/// </summary>
		public DispPai pickup(PaiNum in_painum, int in_id, out int out_idx) {
			out_idx = -1;
			// The hinted index is used only when the tile there has the same number; otherwise the
			// search runs from the right end, so the rightmost match is taken.
			if (in_id >= 0 && in_id < m_front.Count && m_front[in_id].painum == in_painum) {
				out_idx = in_id;
			} else {
				for (int i = m_front.Count - 1; i >= 0; i--) {
					if (m_front[i].painum == in_painum) {
						out_idx = i;
						break;
					}
				}
			}
			if (out_idx < 0) {
				// No match returns null with out_idx -1 and leaves the hand unchanged.
				return null;
			}
			DispPai dpai = m_front[out_idx];
			// hasTsumohai and the positions of the remaining tiles are not updated here.
			m_front.RemoveAt(out_idx);
			dpai.disableTouchArea();
			return dpai;
		}

		public DispPai getRightEndTehai() {
			return m_front.Count > 0 ? m_front[m_front.Count - 1] : null;
		}

		public int getRightEndID() {
			// Returns -1 for an empty hand.
			return m_front.Count - 1;
		}

		public DispPai[] getDispPaiArray() {
			return m_front.ToArray();
		}

		public GameObject[] getGameObjectArray() {
			var list = new List<GameObject>();
			foreach (DispPai dpai in m_front) {
				if (dpai.gobj != null) {
					list.Add(dpai.gobj);
				}
			}
			return list.ToArray();
		}

		/// <summary>牌のない位置はnullのまま（影の位置合わせ用）</summary>
		public GameObject[] getGameObjectArray_WithBlank() {
			// Fixed length Tehai.TehaiMax whatever the hand size: tiles past that length are
			// dropped and slots without tiles stay null.
			GameObject[] result = new GameObject[Tehai.TehaiMax];
			for (int i = 0; i < m_front.Count && i < result.Length; i++) {
				result[i] = m_front[i].gobj;
			}
			return result;
		}

		/// <summary>全ての牌の姿勢を替える</summary>
		public void changeMeshPosture_All(Posture in_posture) {
			for (int i = 0; i < m_front.Count; i++) {
				changeMeshPosture(i, in_posture);
			}
		}

		/// <summary>牌を指定の姿勢のものに差し替える</summary>
		public void changeMeshPosture(int in_id, Posture in_posture) {
			if (in_id < 0 || in_id >= m_front.Count) {
				return;
			}
			DispPai dpai = m_front[in_id];
			// A new object is spawned in the requested posture; if spawning fails the tile keeps
			// its old object and nothing changes.
			GameObject obj = PaiSpawner.spawn(dpai.painum, in_posture, layoutID);
			if (obj == null) {
				return;
			}
			if (dpai.gobj != null) {
				ObjDispUtil.setupToSnatchObject(obj, dpai.gobj, false);
			}
			dpai.DestroyAndReplaceGameObject(obj);
			dpai.recalcColor();
		}

		public void resetRenderActiveFlag() {
			foreach (DispPai dpai in m_front) {
				dpai.setRenderActive(true);
			}
		}

		public void updateTouchArea() {
			if (m_is_for_cutin) {
				return;
			}
			// Touch areas exist only when assist is enabled; an existing area is resized to the
			// tile's current screen position, and a missing one is created with no handlers or
			// identifier, so touches only drive the long-press assist.
			if (!DispConfig.checkAssistEnable()) {
				return;
			}
			foreach (DispPai dpai in m_front) {
				if (dpai.gobj == null) {
					continue;
				}
				PaiTouchArea touch = dpai.m_pai_touch;
				if (touch.isTouchAreaEnable()) {
					touch.resizeTouchArea(dpai.gobj, null);
				} else {
					touch.enableTouchArea(dpai.gobj, null, null, null, null, null);
				}
			}
		}

		public void OnUpdate() {
			if (m_is_for_cutin) {
				return;
			}
			if (DispConfig.checkAssistEnable()) {
				foreach (DispPai dpai in m_front) {
					if (dpai.gobj == null) {
						continue;
					}
					// Advances every tile's press timer each frame; a long press requests the
					// same-tile assist for that tile's number.
					dpai.m_pai_touch.OnUpdate_WithAssist(new PaiTouchArea.AssistType[] { PaiTouchArea.AssistType.SAME_PAI }, dpai.painum);
				}
			}
		}

		/// <summary>理牌の順: 赤5は通常の5の位置</summary>
		private static int sortKey(PaiNum in_painum) {
			// Red fives sort right after the plain five of their suit: if the plain five's base
			// value is n, the plain tile keys as 2n and the red one as 2n+1.
			return (int)PaiControlUtil.getPaiNumWithoutRED5(in_painum) * 2 + (PaiControlUtil.checkPaiNumRED5(in_painum) ? 1 : 0);
		}
	}
}
