/*
 * Loads the center plate model from Resources and instantiates it on the given layer. It attaches
 * the plate at the origin of the default layout root and turns it toward a seat. The plate shows
 * only when IsDispOn is set true while IsWaremeExists is true. IsDispOn is applied only when set,
 * so a later change to IsWaremeExists takes effect at the next IsDispOn assignment.
 */
using UnityEngine;
using System;

namespace ObjDisp{
	/*
	 * 中央の割れプレート．
	 */
	public class WaremePlate3D : System.IDisposable {
		private GameObject m_plate;

		private int m_seat;

		//Constructor.
		public WaremePlate3D( DispConfig.LayoutID in_layout_id, DispConfig.ExtraLayer in_layer_num ){
			// Set before IsDispOn below, so the new plate starts hidden.
			IsWaremeExists = false;
			// まずは割れプレートをロードしてインスタンス生成
			GameObject load_obj = Resources.Load( "OBJECT/TAKU/WAREME/wareme" ) as GameObject;
			// If the resource is missing, m_plate stays null and Seat, IsDispOn and Dispose all do
			// nothing.
			if( load_obj != null ){
				m_plate = GameObject.Instantiate( load_obj );
				if( m_plate != null ){
					// The layer is applied to the plate and all of its children.
					ObjDispUtil.setLayerNumRecrusively( m_plate, (int)in_layer_num );
				}

				// 東席に配置
				Seat = 0;

				// ディスプレイオフ
				IsDispOn = false;
			}
		}

		//----------------------------------------------------
		// プロパティ
		//----------------------------------------------------

		// どこからでもプレートの存在をチェックできるように持つ
		public bool IsWaremeExists{get;set;}

		// 表示スイッチ　プレートが無ければONにしても意味なし
		public bool IsDispOn{
			set{
				if( m_plate != null ){
					m_plate.gameObject.SetActive ( value && IsWaremeExists );
				}
			}
		}

		// 席.  0:東　1:南　2:西　3:北
		public int Seat{
			get{ return m_seat; }
			set{
				if( m_plate != null ){
					GameObject base_table = DispConfig.getLayoutRoot( DispConfig.LayoutID.DEFAULT_SPACE );
					// Without the layout root, the seat value is not stored, and the previous one
					// stays.
					if( base_table != null ){
						// 中央にアタッチ
						ObjDispUtil.attachToParent_Origin(m_plate.gameObject, base_table );
						m_seat = value;

						// 第 Seat 席.
						m_plate.gameObject.transform.localRotation = Quaternion.Euler( 0, -m_seat * 90, 0 );
					}
				}
			}
		}

		public void Dispose(){
			if( m_plate != null ){
				GameObject.DestroyImmediate( m_plate );
				m_plate = null;
			}
		}
	}
}
