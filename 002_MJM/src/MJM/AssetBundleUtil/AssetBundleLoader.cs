/**
 * @file   AssetBundleLoader.cs
 * @brief  アセットのロードを管理する
 */
using System.Xml.Serialization;
using UnityEngine;

namespace MJM.AssetBundleUtil
{
    /// <summary>
    /// 読み込み終了時に解放する非常駐用アセットローダー
    /// </summary>
    internal class AssetBundleLoader : AssetBundleLoaderBase
    {
        public AssetBundleLoader() : base()
        {
        }

        /// <summary>
        /// Unload(false) frees the bundle but keeps assets already taken from it, such as a
        /// TextAsset loaded earlier. The field is cleared so a second Dispose does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (m_loaded_asset != null)
            {
                m_loaded_asset.Unload(false);
                m_loaded_asset = null;
            }
        }
    }
}
