using UnityEngine;

namespace MJM.Network.Internal
{
	/// <summary>
	/// <para>HTTPリクエストのクエリに使う WWWForm を保持する。</para>
	/// </summary>
	internal class UseWWW
	{
		/// <summary>
		/// This is null until a caller assigns it; the constructor sets nothing.
		/// </summary>
		public WWWForm form;
		
		public UseWWW() {
		}
	}
}
