/*
 * Shows a single KOGE prefab instance, loaded from Resources at construction: request creates it
 * once and afterwards only moves it, and clear destroys it so the next request creates a new one.
 */
using UnityEngine;
using DraveBex;
using TouchWrapper;

namespace Game.Console
{
	public class KogeEffect
	{
		// コゲ生成用プレハブ
		private GameObject	m_koge_prefab;
		
		// 生成したゲームオブジェクト
		private GameObject	m_koge_gobj;

		public KogeEffect()
		{
			m_koge_prefab = Resources.Load( "ObjDispPrefabs/Prop/KOGE" ) as GameObject;
			
			m_koge_gobj = null;
		}

		/// <summary>
		/// 状態をクリアする
		/// </summary>
		public void clear()
		{
			if ( m_koge_gobj != null )
			{
				Object.Destroy( m_koge_gobj );
				m_koge_gobj = null;
			}
		}


		/// <summary>
		/// コゲ生成のリクエスト
		/// </summary>
		/// <param name="in_parent_gobj">親となるゲームオブジェクト</param>
		public void request( GameObject in_parent_gobj )
		{
			if ( m_koge_gobj == null )
			{
				m_koge_gobj = UnityEngine.Object.Instantiate( m_koge_prefab );
			}
			// The parent's x and z are copied with a fixed height of 0.1; the object is not made
			// its child, so it won't follow later moves.
			m_koge_gobj.transform.position = new Vector3(
				in_parent_gobj.transform.position.x,
				0.1f,
				in_parent_gobj.transform.position.z
			);
			m_koge_gobj.transform.rotation = Quaternion.identity;
			m_koge_gobj.transform.localScale = Vector3.one;
		}
	}
}
