/*
 * Shows one of three marker GameObjects loaded from Resources: a call marker, a rainbow ron
 * marker, and a ring that is a child of the rainbow marker. reqMarker hides everything and then
 * shows the objects for the requested type, unless a marker of equal or higher priority is already
 * shown. erase hides all three objects. isActive combines object visibility with the stored type.
 * updateMarkerTransform moves whichever objects are visible onto a target's position.
 */
using UnityEngine;

namespace ObjDisp {
public class NakiRonMarker {
	public enum MarkerType {
		NAKI,
		RON_NORMAL,
		RON_RAINBOW,
		RON_RAINBOW_TARGETTING,
	};
	/// <summary>
	/// Holds the last requested type. isActive trusts it only while the call or rainbow object is
	/// visible, and erase resets it to NAKI.
	/// </summary>
	private MarkerType m_marker_type;
	private GameObject m_gobj_naki;
	private GameObject m_gobj_rainbow;
	private GameObject m_gobj_rainbow_outside;
	private GameObject m_naki_marker_prefab;
	private GameObject m_ron_marker_prefab;
	private GameObject m_ron_marker_outside_prefab;

    //constructor
    public NakiRonMarker() {
		// Each prefab that loads is instantiated once, placed under the default layout root and
		// hidden. A prefab that fails to load leaves its field null, and the other methods check
		// for null.
		m_naki_marker_prefab = Resources.Load("ObjDispPrefabs/Prop/CURSOR") as GameObject;
		if (m_naki_marker_prefab != null) {
			m_gobj_naki = GameObject.Instantiate(m_naki_marker_prefab);
			if (m_gobj_naki != null) {
				m_gobj_naki.transform.parent = DispConfig.getLayoutRoot(DispConfig.LayoutID.DEFAULT_SPACE).transform;
				m_gobj_naki.SetActive(false);
			}
		}

		m_ron_marker_prefab = Resources.Load("ObjDispPrefabs/Prop/CURSOR_RAINBOW") as GameObject;
		if (m_ron_marker_prefab != null) {
			m_gobj_rainbow = GameObject.Instantiate(m_ron_marker_prefab);
			if (m_gobj_rainbow != null) {
				m_gobj_rainbow.transform.parent = DispConfig.getLayoutRoot(DispConfig.LayoutID.DEFAULT_SPACE).transform;
				m_gobj_rainbow.SetActive(false);
			}
		}

		m_ron_marker_outside_prefab = Resources.Load("ObjDispPrefabs/Prop/CURSORRING") as GameObject;
		if (m_ron_marker_outside_prefab != null) {
			m_gobj_rainbow_outside = GameObject.Instantiate(m_ron_marker_outside_prefab);
			if (m_gobj_rainbow_outside != null) {
				// The ring is a child of the rainbow instance, so deactivating the rainbow object
				// also hides the ring in the hierarchy.
				m_gobj_rainbow_outside.transform.parent = m_gobj_rainbow.transform;
				m_gobj_rainbow_outside.SetActive(false);
			}
		}

		m_marker_type = MarkerType.NAKI;
    } // --- end of constructor ---

	public void reqMarker(MarkerType in_marker_type) {
		// --- すでに表示中の場合無視 ---
		switch(in_marker_type) {
		// A NAKI request never replaces any shown ron marker. A RON_NORMAL request never replaces
		// a rainbow one. The rainbow kinds skip only a repeat of themselves.
		case MarkerType.NAKI:
			if (this.isActive(MarkerType.NAKI)) {
				return;
			}
			if (this.isActive(MarkerType.RON_NORMAL)) {
				return;
			}
			if (this.isActive(MarkerType.RON_RAINBOW)) {
				return;
			}
			if (this.isActive(MarkerType.RON_RAINBOW_TARGETTING)) {
				return;
			}
			break;
		case MarkerType.RON_NORMAL:
			if (this.isActive(MarkerType.RON_NORMAL)) {
				return;
			}
			if (this.isActive(MarkerType.RON_RAINBOW)) {
				return;
			}
			if (this.isActive(MarkerType.RON_RAINBOW_TARGETTING)) {
				return;
			}
			break;
		case MarkerType.RON_RAINBOW:
			if (this.isActive(MarkerType.RON_RAINBOW)) {
				return;
			}
			break;
		case MarkerType.RON_RAINBOW_TARGETTING:
			if (this.isActive(MarkerType.RON_RAINBOW_TARGETTING)) {
				return;
			}
			break;
		}
		// Everything is hidden first, so only one marker kind is visible once the request has been
		// handled.
		this.erase();
		// TARGETTING shows the rainbow body plus its ring, and RON_RAINBOW shows the body alone.
		// NAKI and RON_NORMAL share the call object.
		if (in_marker_type == MarkerType.RON_RAINBOW_TARGETTING) {
			if (this.m_gobj_rainbow != null) {
				this.m_gobj_rainbow.SetActive(true);
			}
			if (this.m_gobj_rainbow_outside != null) {
				this.m_gobj_rainbow_outside.SetActive(true);
			}
		} else if (in_marker_type == MarkerType.RON_RAINBOW) {
			if (this.m_gobj_rainbow != null) {
				if (!this.m_gobj_rainbow.activeSelf) {
					this.m_gobj_rainbow.SetActive(true);
				}
			}
			if (this.m_gobj_rainbow_outside != null) {
				this.m_gobj_rainbow_outside.SetActive(false);
			}
		} else {
			if (this.m_gobj_naki != null) {
				this.m_gobj_naki.SetActive(true);
				if (this.m_gobj_naki.GetComponent<Animation>() != null) {
					if (in_marker_type == MarkerType.NAKI) {
						// --- 鳴きマーカーはアニメーションあり ---
						this.m_gobj_naki.GetComponent<Animation>().Play();
					} else {
						// --- ロン宣言はアニメーションなし ---
						this.m_gobj_naki.GetComponent<Animation>().Stop();
						// Rewinding every clip to time 0 after Stop leaves the call object on its
						// first frame, so it appears as a still marker for a normal ron.
						foreach(AnimationState ani_state in this.m_gobj_naki.GetComponent<Animation>()) {
							ani_state.time = 0.0f;
						}
					}
				}
			}
		}
		m_marker_type = in_marker_type;
	}

	public void erase() {
		if (this.m_gobj_naki != null) {
			this.m_gobj_naki.SetActive(false);
		}
		if (this.m_gobj_rainbow != null) {
			this.m_gobj_rainbow.SetActive(false);
		}
		if (this.m_gobj_rainbow_outside != null) {
			this.m_gobj_rainbow_outside.SetActive(false);
		}
		m_marker_type = MarkerType.NAKI;
	}

	/// <summary>
	/// Returns true only when the call or rainbow object is visible and the stored type matches.
	/// For example, after reqMarker(RON_NORMAL) the call object is visible, so isActive(NAKI) is
	/// false and isActive(RON_NORMAL) is true.
	/// </summary>
	public bool isActive(MarkerType in_type) {
		bool active_flag = false;
		if (this.m_gobj_naki != null) {
			if (this.m_gobj_naki.activeSelf) {
				active_flag = true;
			}
		}
		if (this.m_gobj_rainbow != null) {
			if (this.m_gobj_rainbow.activeSelf) {
				active_flag = true;
			}
		}
		if (!active_flag) {
			return false;
		}
		if (this.m_marker_type != in_type) {
			return false;
		}
		return true;
	}
	
	public bool isNakiMarkerActive() {
		return (this.isActive(MarkerType.NAKI));
	}

	public bool isRonMarkerActive() {
		// The three ron kinds differ only in which objects reqMarker showed.
		return (this.isActive(MarkerType.RON_NORMAL) || this.isActive(MarkerType.RON_RAINBOW) || this.isActive(MarkerType.RON_RAINBOW_TARGETTING));
	}

	public void updateMarkerTransform(Transform in_target_transform) {
		if (in_target_transform == null) {
			return;
		}
		var tmp_new_pos = in_target_transform.position;
		// Only the target's x and z are followed. The height is fixed at 0.1 and the rotation is
		// cleared, whatever the target's height or tilt.
		tmp_new_pos.y = 0.1f;
		// Hidden objects are skipped, so they keep their old transforms until they are shown and
		// updated again.
		if (this.m_gobj_naki != null) {
			if (this.m_gobj_naki.activeSelf) {
				this.m_gobj_naki.transform.position = tmp_new_pos;
				this.m_gobj_naki.transform.rotation = Quaternion.identity;
				this.m_gobj_naki.transform.localScale = Vector3.one * 1.5f;
			}
		}
		if (this.m_gobj_rainbow != null) {
			if (this.m_gobj_rainbow.activeSelf) {
				this.m_gobj_rainbow.transform.position = tmp_new_pos;
				this.m_gobj_rainbow.transform.rotation = Quaternion.identity;
				this.m_gobj_rainbow.transform.localScale = Vector3.one * 1.5f;
			}
		}
		if (this.m_gobj_rainbow_outside != null) {
			if (this.m_gobj_rainbow_outside.activeSelf) {
				this.m_gobj_rainbow_outside.transform.position = tmp_new_pos;
				this.m_gobj_rainbow_outside.transform.rotation = Quaternion.identity;
				// The ring keeps unit local scale. Because it is a child of the rainbow object,
				// which is scaled 1.5, its world scale is 1.5 × 1 = 1.5.
				this.m_gobj_rainbow_outside.transform.localScale = Vector3.one;
			}
		}
	}
} // --- end of class NakiRonMarker ---

} // --- end of namespace ObjDisp ---
