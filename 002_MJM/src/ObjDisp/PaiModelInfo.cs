/*
 * Indexes the children of a root built from the tile prefab by tile number, so a tile model can be
 * fetched by PaiNum without a name search each time. The constructor reads every direct child. For
 * each number from DispConfig.getAllPainumList, it stores the child whose name matches
 * PaiData.PaiNumToString in a 42-slot array. Dispose only drops references, and destroying the
 * objects is left to the caller.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObjDisp{
	// 牌はこのクラスでインスタンス化されたgameObjectを使って管理する.
	public class PaiModelInfo{
		private List<GameObject> children = null; // 牌のプレハブから生成したGameObject.シートに並べる時の子供リスト.
		private GameObject[] pai_objects = null; // 牌番号（PaiNum）でソート済み.
		private PaiModelInfo(){}
		public PaiModelInfo( GameObject in_root ){
			children = new List<GameObject>();
			pai_objects = new GameObject[ 42 ];
			int child_num = in_root.transform.childCount;
			if( child_num > 0 ){
				// Only direct children are read; grandchildren are not searched by findByName.
				for(int i=0; i<child_num;++i){ children.Add( in_root.transform.GetChild(i).transform.gameObject ); } // 親に対して登録された子供を片っ端から読み込む
			}
			MJM.PaiNum[] num_list = DispConfig.getAllPainumList();
			foreach( MJM.PaiNum num in num_list ){
				// A number with no child of that name leaves its slot null.
				pai_objects [(int)num] = findByName( MJM.PaiData.PaiNumToString(num) );
			}
		}
		public void Dispose(){
			// ここで呼ぶDestroy,DestroyImmediateは、公式マニュアルにあるように、この処理を呼んだオブジェクトが死んだ後で

			// 参照できなくなるので、呼ぶ側でやっとく必要がある。
			children.Clear();
			children.TrimExcess();
			if( pai_objects != null ){
				for(int i = 0; i < pai_objects.Length; ++i ){
					if( pai_objects[i] == null ){ continue; }
					pai_objects[i] = null;
				}
				pai_objects = null;
			}
		}
		
		public GameObject findByName( string name ){
			GameObject ret = null;
			// The loop does not stop at the first match, so if two children share a name, the last
			// one wins.
			foreach( GameObject go in children ){
				if( go.name == name ){
					ret = go;
				}
			}
			return ret;
		}
		public GameObject findByPaiNum( MJM.PaiNum num ){
			// Numbers outside 0 up to PN_PAI_ALL_MAX return null instead of indexing the array.
			if( (int)num < 0 || num >= MJM.PaiNum.PN_PAI_ALL_MAX ){ return null; }
			return pai_objects[ (int)num ];
		}
	}
}//end of namespace ObjDisp
