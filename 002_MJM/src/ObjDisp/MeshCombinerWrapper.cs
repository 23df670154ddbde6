/*
 * Gathers a GameObject hierarchy into a list and drives a MeshCombiner over it. combine() clears
 * the combiner, feeds it each listed object, merges the meshes, then deactivates the sources.
 * divorce() reactivates the sources and runs combineMeshes on a cleared combiner. The list must be
 * filled with addList before combine. Dispose releases only the combiner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ObjDisp
{
	public class MeshCombinerWrapper : IDisposable {
		private MeshCombinerWrapper() {}

		public MeshCombinerWrapper(string in_name,int in_max){
			m_gobj_list = new List<GameObject>();
			m_combiner = new MeshCombiner(in_name,in_max);
		}
		public GameObject gameObject {get{
				if(m_combiner == null){
					return null;
				}
				return m_combiner.getGameObject();
			}}
		public void Dispose(){
			if(m_combiner != null){
				m_combiner.Dispose();
			}
		}
		/// <summary>
		/// Children are added depth-first before their parent, so each parent follows all its
		/// descendants; root R with child C gives [C, R].
		/// </summary>
		public void addList(GameObject in_gobj){
			if(m_gobj_list == null){return;}
			uint childs = (uint)in_gobj.transform.childCount;
			for(uint i=0;i<childs;++i){
				addList(in_gobj.transform.GetChild((int)i).gameObject);
			}
			m_gobj_list.Add(in_gobj);
		}
		public void clearList(){
			if(m_gobj_list == null){return;}
			m_gobj_list.Clear();
		}
		public void activateObjectsInList(bool in_flag){
			if(m_gobj_list == null){return;}
			for(int i=0;i<m_gobj_list.Count;++i){
				if(m_gobj_list[i] == null){
					continue;
				}
				m_gobj_list[i].SetActive(in_flag);
			}
		}
		public void destroyObjectsInList(){
			if(m_gobj_list == null){return;}
			for(int i=0;i<m_gobj_list.Count;++i){
				GameObject.DestroyImmediate(m_gobj_list[i]);
				// The slot stays in the list but is nulled, so activateObjectsInList skips it
				// afterwards; Count is unchanged.
				m_gobj_list[i] = null;
			}
		}
		public void combine(){
			if(m_combiner == null){return;}
			m_combiner.clear();
			foreach(GameObject obj in m_gobj_list){
				m_combiner.addGameObjectMesh(obj);
			}
			m_combiner.combineMeshes();
			// Runs after combineMeshes, so the sources are hidden only once the merged mesh has
			// been built.
			activateObjectsInList(false);
		}
		public void divorce(){
			activateObjectsInList(true);
			if(m_combiner == null){return;}
			m_combiner.clear();
			m_combiner.combineMeshes();
		}

		// public variables
		public List<GameObject> m_gobj_list;
		// private variables
		private MeshCombiner m_combiner;
	}//end of class MeshCombinerWrapper
}//end of namespace ObjDisp
