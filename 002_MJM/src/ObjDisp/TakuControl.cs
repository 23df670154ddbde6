using System.Collections;
using UnityEngine;

namespace ObjDisp
{
	/// <summary>
	/// The table (RAXA) and its centre display (INF) for each layout space, and the wareme plate on
	/// the default table. Created by DispManager; DispManager shows and hides the parts per scene.
	/// </summary>
	public class TakuControl : System.IDisposable
	{
		private static readonly string TAKU_PREFAB_PATH = "OBJECT/TAKU/RAXA00/RAXA00";
		private static readonly string INF_PREFAB_PATH = "OBJECT/INF/INF00/INF00_DISPLAY";
		private static readonly string EVENT_RAXA_TEXTURE_PATH = "Texture/GAME/RAXA_EVENT";

		/// <summary>
		/// Event table texture loaded by LoadRaxaTexture; null shows the normal table.
		/// </summary>
		private static Texture2D s_event_raxa_texture = null;

		private GameObject[] m_taku = new GameObject[(int)DispConfig.LayoutID.MAX];
		private GameObject[] m_inf = new GameObject[(int)DispConfig.LayoutID.MAX];
		private WaremePlate3D m_wareme_plate = null;

		public TakuControl()
		{
			for (int i = 0; i < (int)DispConfig.LayoutID.MAX; i++)
			{
				DispConfig.LayoutID layout_id = (DispConfig.LayoutID)i;
				bool is_cutin = (layout_id == DispConfig.LayoutID.CUTIN_SPACE);

				m_taku[i] = spawn(TAKU_PREFAB_PATH, layout_id,
					is_cutin ? DispConfig.ExtraLayer.LAYER_CUTIN_TAKU : DispConfig.ExtraLayer.LAYER_TAKU);
				// The cut-in INF sits on the cut-in tile layer; CenterConsole3D reads that layer back.
				m_inf[i] = spawn(INF_PREFAB_PATH, layout_id,
					is_cutin ? DispConfig.ExtraLayer.LAYER_CUTIN_PAI : DispConfig.ExtraLayer.LAYER_INF);

				applyTakuLook(m_taku[i]);
			}

			m_wareme_plate = new WaremePlate3D(DispConfig.LayoutID.DEFAULT_SPACE, DispConfig.ExtraLayer.LAYER_TAKU);
		}

		private static GameObject spawn(string in_path, DispConfig.LayoutID in_layout_id, DispConfig.ExtraLayer in_layer)
		{
			GameObject prefab = Resources.Load(in_path) as GameObject;
			if (prefab == null)
			{
				return null;
			}
			GameObject obj = GameObject.Instantiate(prefab);
			if (obj == null)
			{
				return null;
			}
			GameObject parent = DispConfig.getLayoutRoot(in_layout_id);
			if (parent != null)
			{
				ObjDispUtil.attachToParent_Origin(obj, parent);
			}
			ObjDispUtil.setLayerNumRecrusively(obj, (int)in_layer);
			return obj;
		}

		/// <summary>
		/// Colours the table for the current rule, and puts the event texture on it when one is loaded.
		/// </summary>
		private static void applyTakuLook(GameObject in_taku)
		{
			if (in_taku == null)
			{
				return;
			}
			Renderer renderer = in_taku.GetComponentInChildren<Renderer>();
			if (renderer == null || renderer.material == null)
			{
				return;
			}
			renderer.material.color = DispConfig.getTakuColor(DispConfig.getTakuType());
			if (s_event_raxa_texture != null)
			{
				renderer.material.mainTexture = s_event_raxa_texture;
			}
		}

		/// <summary>
		/// Loads the event table texture when the config allows it, or drops it when not.
		/// </summary>
		public static IEnumerator LoadRaxaTexture(MJM.SceneName in_scene_name)
		{
			bool is_enable = global::Config.ConfigWatcher.Config == null
				|| global::Config.ConfigWatcher.Config.Device.EventRaxaEnable;
			if (!is_enable)
			{
				s_event_raxa_texture = null;
				yield break;
			}
			s_event_raxa_texture = Resources.Load(EVENT_RAXA_TEXTURE_PATH) as Texture2D;
			yield return null;
		}

		/// <summary>
		/// Drops the event table texture, so the next table shows the normal one.
		/// </summary>
		public static void ReleaseRaxaTexture()
		{
			s_event_raxa_texture = null;
		}

		public void activateTakuModel(DispConfig.LayoutID in_layout_id)
		{
			setActive(m_taku, in_layout_id, true);
		}

		public void deactivateTakuModel(DispConfig.LayoutID in_layout_id)
		{
			setActive(m_taku, in_layout_id, false);
		}

		public void activateInfModel(DispConfig.LayoutID in_layout_id)
		{
			setActive(m_inf, in_layout_id, true);
		}

		public void deactivateInfModel(DispConfig.LayoutID in_layout_id)
		{
			setActive(m_inf, in_layout_id, false);
		}

		public GameObject getInfObject(DispConfig.LayoutID in_layout_id)
		{
			return m_inf[(int)in_layout_id];
		}

		/// <summary>
		/// Shows or hides the default-space INF base.
		/// </summary>
		public void changeInfBaseDispFlag(bool in_is_disp)
		{
			setActive(m_inf, DispConfig.LayoutID.DEFAULT_SPACE, in_is_disp);
		}

		/// <summary>
		/// Puts the wareme plate in front of the seat (0:east 1:south 2:west 3:north) and shows it.
		/// </summary>
		public void SetWaremePlate(int in_seat)
		{
			if (m_wareme_plate == null)
			{
				return;
			}
			m_wareme_plate.Seat = in_seat;
			m_wareme_plate.IsWaremeExists = true;
			m_wareme_plate.IsDispOn = true;
		}

		public void EraseWaremePlate()
		{
			if (m_wareme_plate == null)
			{
				return;
			}
			m_wareme_plate.IsDispOn = false;
			m_wareme_plate.IsWaremeExists = false;
		}

		/// <summary>
		/// False while no wareme plate is set.
		/// </summary>
		public bool GetWaremePlateSeat(out int out_seat)
		{
			out_seat = 0;
			if (m_wareme_plate == null || !m_wareme_plate.IsWaremeExists)
			{
				return false;
			}
			out_seat = m_wareme_plate.Seat;
			return true;
		}

		private static void setActive(GameObject[] in_objs, DispConfig.LayoutID in_layout_id, bool in_active)
		{
			GameObject obj = in_objs[(int)in_layout_id];
			if (obj != null)
			{
				obj.SetActive(in_active);
			}
		}

		public void Dispose()
		{
			for (int i = 0; i < (int)DispConfig.LayoutID.MAX; i++)
			{
				if (m_taku[i] != null)
				{
					GameObject.DestroyImmediate(m_taku[i]);
					m_taku[i] = null;
				}
				if (m_inf[i] != null)
				{
					GameObject.DestroyImmediate(m_inf[i]);
					m_inf[i] = null;
				}
			}
			if (m_wareme_plate != null)
			{
				m_wareme_plate.Dispose();
				m_wareme_plate = null;
			}
		}
	}
}
