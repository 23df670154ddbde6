/**
 * @file   ResidentAssetBundleLoader.cs
 * @brief  アセットのロードを管理する
 */
using System.Xml.Serialization;
using UnityEngine;

namespace MJM.AssetBundleUtil
{
    /// <summary>
    /// Disposeした時にはじめて解放する常駐用アセットローダー
    /// </summary>
    internal class ResidentAssetBundleLoader : AssetBundleLoaderBase
    {
        public ResidentAssetBundleLoader() : base()
        {
        }

        /// <summary>
        /// Only drops the reference without unloading, so the bundle stays loaded in Unity after
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {
            m_loaded_asset = null;
        }
    }
}
