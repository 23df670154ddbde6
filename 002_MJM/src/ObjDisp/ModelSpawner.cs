/*
 * Indexes a prefab's direct children by name, or the prefab itself if it has no children, and
 * spawns clones on request. Each clone gets the given layer across its hierarchy and has shadow
 * casting disabled, and it is attached to a parent when one is given.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObjDisp
{
	public class ModelSpawner
	{
		public ModelSpawner(GameObject in_root_prefab)
		{
			if(in_root_prefab == null) return;
			m_parts_list = new Dictionary<string, GameObject>();
			int childs = in_root_prefab.transform.childCount;
			if(childs > 0){
				for(int i=0;i<childs;i++){
					GameObject obj = in_root_prefab.transform.GetChild(i).gameObject;
					// Two children with the same name make Dictionary.Add throw ArgumentException.
					m_parts_list.Add(obj.name, obj);
				}
			}
			else{
				m_parts_list.Add(in_root_prefab.name, in_root_prefab);
			}
		}
		public GameObject spawn(string in_name, int in_layer, GameObject in_parent = null)
		{
			GameObject base_obj;
			m_parts_list.TryGetValue(in_name, out base_obj);
			// An unknown name leaves base_obj null, so spawn returns null.
			if(base_obj == null) return null;
			
			GameObject obj = GameObject.Instantiate(base_obj);
			if(obj == null) return null;
			ObjDispUtil.setLayerNumRecrusively(obj, in_layer);
			ObjDispUtil.disableShadowCastFlagsRecrusively(obj);

			if(in_parent != null){
				ObjDispUtil.attachToParent_Origin(obj, in_parent);
			}
			return obj;
		}
		
		private	Dictionary<string, GameObject> m_parts_list;
	}//end of class ModelSpawner
}
