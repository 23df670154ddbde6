using UnityEngine;
using MJM;

namespace ObjDisp {
	/// <summary>表示オブジェクトの共通処理</summary>
	public static class ObjDispUtil {
	}
}
