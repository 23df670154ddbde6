/*
 * Holds one tile's display state. Callers set the four assist flags, which take effect only when
 * recalcColor writes the matching mask colour into the mesh. The render flag is stored apart from
 * the object, so it survives DestroyAndReplaceGameObject.
 */
using UnityEngine;
using MJM;

namespace ObjDisp {
	/// <summary>
	/// 表示牌: one spawned tile object, its face, what it was spawned for, its assist marks and its
	/// touch area.
	/// </summary>
	public class DispPai {
		public GameObject gobj;
		public PaiNum painum;
		public PaiUsage usage;
		public PaiTouchArea m_pai_touch;
		public DispPaiStatus Status = new DispPaiStatus();

		public bool IsTsumogiri { get; set; }
		public bool IsSamePai { get; set; }
		public bool IsGenbutsu { get; set; }
		public bool IsDoraPai { get; set; }

		private bool m_is_render_active = true;

		public DispPai(GameObject in_obj, PaiNum in_painum, PaiUsage in_usage) {
			gobj = in_obj;
			painum = in_painum;
			usage = in_usage;
			// The touch area is named after the object, or "pai" when there is none.
			m_pai_touch = new PaiTouchArea(in_obj != null ? in_obj.name : "pai");
		}

		public bool isRenderActive() {
			return m_is_render_active;
		}

		public void setRenderActive(bool in_active) {
			m_is_render_active = in_active;
			// The flag is kept even when there is no object, so a later replacement picks it up.
			if (gobj == null) {
				return;
			}
			// Includes inactive children, so renderers under disabled parts follow the flag too.
			foreach (Renderer r in gobj.GetComponentsInChildren<Renderer>(true)) {
				r.enabled = in_active;
			}
		}

		/// <summary>アシスト状態に合わせて牌の色を付け直す</summary>
		public void recalcColor() {
			if (gobj == null) {
				return;
			}
			DispConfig.PaiMaskType mask = DispConfig.PaiMaskType.NONE;
			// The first match wins: same tile, then genbutsu, then dora, then tsumogiri. Example:
			// a dora that was also tsumogiri gets TSUMOGIRI_DORA, but if it is also a same tile it
			// gets SAME_PAI.
			if (IsSamePai) {
				mask = DispConfig.PaiMaskType.SAME_PAI;
			} else if (IsGenbutsu) {
				mask = DispConfig.PaiMaskType.GENBUTSU;
			} else if (IsDoraPai) {
				mask = IsTsumogiri ? DispConfig.PaiMaskType.TSUMOGIRI_DORA : DispConfig.PaiMaskType.DORA_PAI;
			} else if (IsTsumogiri) {
				mask = DispConfig.PaiMaskType.TSUMOGIRI;
			}
			ObjDispUtil.overwriteMeshVertexColor(gobj, DispConfig.getPaiMaskColor(mask));
		}

		public void disableTouchArea() {
			if (m_pai_touch != null) {
				m_pai_touch.disableTouchArea();
			}
		}

		/// <summary>表示オブジェクトを差し替える（古いものは破棄）</summary>
		public void DestroyAndReplaceGameObject(GameObject in_new_obj) {
			// Passing the current object again keeps it alive and only re-applies the render flag.
			if (gobj != null && gobj != in_new_obj) {
				Object.Destroy(gobj);
			}
			gobj = in_new_obj;
			setRenderActive(m_is_render_active);
		}
	}
}
