/*
 * Asset type holding a list of asset bundle paths, each with an enabled flag, created from the
 * Create menu.
 */
using UnityEngine;

namespace Selnolix
{
    [System.Serializable]
    public class AssetBundlePathData {
        public string mPath;
        public bool enabled;
    }

    [CreateAssetMenu(menuName = "ScriptableObject/AssetBundlePath", fileName = "AssetBundlePath", order = 1)]
    public class AssetBundlePaths : ScriptableObject
    {
        public AssetBundlePathData[] mDatas;
    }
}
