using UnityEngine;
using System.Collections.Generic;
using MJM;

namespace ObjDisp {
	/// <summary>
	/// 山牌の表示席: the dead-wall tiles shown in a dora cut-in (the dora indicators face up,
	/// the new kan dora and the ura dora turning over), laid out in a row on the seat.
	/// </summary>
	public class PaiSeatYAMAHAI {
		private int m_seat;
		private bool m_is_for_cutin;
		private List<GameObject> m_pai_list = new List<GameObject>();

		public PaiSeatYAMAHAI(int in_seat, bool in_is_for_cutin) {
			m_seat = in_seat;
			m_is_for_cutin = in_is_for_cutin;
		}

		private DispConfig.LayoutID layoutID {
			get { return m_is_for_cutin ? DispConfig.LayoutID.CUTIN_SPACE : DispConfig.LayoutID.DEFAULT_SPACE; }
		}

		public void clear() {
			foreach (GameObject go in m_pai_list) {
				if (go != null) {
					Object.Destroy(go);
				}
			}
			m_pai_list.Clear();
		}

		/// <summary>局開始のドラ表示牌（表向き）</summary>
		public void createKyokuDoraCutinWanpai(List<PaiNum> in_dora_list) {
			clear();
			foreach (PaiNum pn in in_dora_list) {
				addPai(PaiSpawner.spawn(pn, Posture.OPEN_FACE, layoutID));
			}
			recalcTranslation();
		}

		/// <summary>槓ドラ: the last indicator turns from face down to face up.</summary>
		public void createKanDoraCutinWanpai(List<PaiNum> in_dora_list) {
			clear();
			for (int i = 0; i < in_dora_list.Count; i++) {
				if (i == in_dora_list.Count - 1) {
					addCrossfadePai(in_dora_list[i]);
				} else {
					addPai(PaiSpawner.spawn(in_dora_list[i], Posture.OPEN_FACE, layoutID));
				}
			}
			recalcTranslation();
		}

		/// <summary>裏ドラ: the indicators face up, each ura dora turning over beside it.</summary>
		public void createUraDoraCutinWanpai(List<PaiNum> in_omote_painum, List<PaiNum> in_ura_painum) {
			clear();
			foreach (PaiNum pn in in_omote_painum) {
				addPai(PaiSpawner.spawn(pn, Posture.OPEN_FACE, layoutID));
			}
			foreach (PaiNum pn in in_ura_painum) {
				addCrossfadePai(pn);
			}
			recalcTranslation();
		}

		public void addYamahaiShadows(CubeShadow in_shadow) {
			if (in_shadow == null) {
				return;
			}
			foreach (GameObject go in m_pai_list) {
				if (go == null) {
					continue;
				}
				Renderer r = go.GetComponent<Renderer>();
				if (r != null && !r.enabled) {
					continue;
				}
				in_shadow.addShadowObject(go, DispConfig.getPaiSize(), m_is_for_cutin);
			}
		}

		private void addPai(GameObject in_obj) {
			if (in_obj != null) {
				m_pai_list.Add(in_obj);
			}
		}

		private void addCrossfadePai(PaiNum in_painum) {
			GameObject root = ObjDispUtil.setupToCrossfade(in_painum, null, Posture.CLOSE_FACE, Posture.OPEN_FACE);
			addPai(root);
		}

		private void recalcTranslation() {
			GameObject handle = DispConfig.getLayoutSeat(m_seat, layoutID);
			Vector3 pai_size = DispConfig.getPaiSize();
			Vector3 trans = new Vector3(pai_size.x * (m_pai_list.Count - 1) * 0.5f, pai_size.y * 0.5f, 0.0f);
			foreach (GameObject go in m_pai_list) {
				if (handle != null) {
					go.transform.parent = handle.transform;
				}
				go.transform.localPosition = trans;
				go.transform.localRotation = Quaternion.identity;
				trans.x -= pai_size.x;
			}
		}
	}
}
