using UnityEngine;

namespace Selnolix{
	/// <summary>
	/// 捨牌データ
	/// </summary>
	[System.Serializable, CreateAssetMenu(menuName = "ScriptableObject/StaringData",
		fileName = "StaringData", order = 1)]
	public class StaringData : ScriptableObject{
		/// <summary>
		/// 各々直前に捨てた牌+手牌のデータ文字列
		/// </summary>
		public string[] mDatas;
	}
}
