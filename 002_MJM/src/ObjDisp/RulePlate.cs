/*
 * Shows a rule notice plate: the constructor loads the prefab matching the PlateType, instantiates
 * it, and attaches it to the layout root on the given layer. IsDispOn toggles it and Dispose
 * destroys it. With NONE, a failed load or a failed instantiate, no plate exists and both members
 * do nothing.
 */
using UnityEngine;

namespace ObjDisp
{
	public class RulePlate : System.IDisposable
	{
		public enum PlateType
		{
			NONE,
			KUITAN_NASHI,
			DEFLATION,
		};

		GameObject m_plate = null;
		public RulePlate(PlateType in_plate_type, DispConfig.LayoutID in_layout_id, DispConfig.ExtraLayer in_layer_num)
		{
			GameObject obj = null;
			if( in_plate_type == PlateType.KUITAN_NASHI )
			{
				obj = Resources.Load("OBJECT/RULE_DISP/RULE_DISP_KUITAN_NASHI") as GameObject;
			}
			else if( in_plate_type == PlateType.DEFLATION )
			{
				obj = Resources.Load("OBJECT/RULE_DISP/RULE_DISP_DEFURE") as GameObject;
			}

			if( obj != null )
			{
				this.m_plate = GameObject.Instantiate(obj);
				if( this.m_plate != null )
				{
					GameObject parent = DispConfig.getLayoutRoot(in_layout_id);
					if(parent != null)
					{
						// Parent and layer are both skipped when the layout root is null, leaving
						// the instance unparented on its prefab layer.
						ObjDispUtil.attachToParent_Origin(this.m_plate.gameObject, parent);
						ObjDispUtil.setLayerNumRecrusively(this.m_plate, (int)in_layer_num);
					}
				}
			}
		}

		public bool IsDispOn
		{
			set
			{
				if( m_plate != null )
				{
					this.m_plate.gameObject.SetActive(value);
				}
			}
		}

		public void Dispose()
		{
			if( this.m_plate != null )
			{
				GameObject.DestroyImmediate(this.m_plate);
				this.m_plate = null;
			}
		}
	}
}
