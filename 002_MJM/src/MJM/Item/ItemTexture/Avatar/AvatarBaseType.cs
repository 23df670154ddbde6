using UnityEngine;
using AEWidget;
using MJM.Item;

namespace MJM.Item.ItemTexture.Avatar
{
    /// <summary>
    /// Which base body, if any, sits under the avatar's clothing textures.
    /// </summary>
    internal enum AvatarBaseType
    {
		/// <summary>
		/// ベースなし
		/// </summary>
		None,

		/// <summary>
		/// 素体のアバター
		/// </summary>
		Naked,

		/// <summary>
		/// ダミーのアバター
		/// </summary>
		Dummy,
	}
}
