/*
 * Holds one effect item's asset-bundle metadata: the item ID, the bundle file name and optional
 * sub-path, the file size, an add-on file name, four optional add-on sound entries and a thumbnail
 * name. Public fields and a parameterless constructor keep it a plain data record, and
 * AssetFileNameWithSubPath joins the sub-path and file name into one lookup path.
 */
using System.Xml.Serialization;

namespace MJM.AgariEffectItem
{
	/// <summary>
	/// エフェクトアイテムのアセットファイル情報
	/// </summary>
	public class AgariEffectItemAssetInfo
	{
	    /// <summary>アイテムID</summary>
		public int ItemID;

	    /// <summary>アセットバンドルファイルの名前(拡張子含む)</summary>
		public string AssetFileName;

	    /// <summary>アセットバンドルのパス</summary>
		public string SubPath;

	    /// <summary>エフェクトアイテムファイルサイズ</summary>
		public long FileSize;

	    /// <summary>外部DLのファイル名</summary>
		public string AddonFileName;

	    /// <summary>アガリジングルの拡張音データのファイル名</summary>
        public Sound.AddonSoundFileInfo NormalAgariJingle = null;

	    /// <summary>アガリ時エフェクト+音の拡張音データのファイル名(通常役)</summary>
        public Sound.AddonSoundFileInfo NormalAppearSE = null;

	    /// <summary>アガリジングルの拡張音データのファイル名(役満)</summary>
        public Sound.AddonSoundFileInfo YakumanAgariJingle = null;

	    /// <summary>アガリ時エフェクト+音の拡張音データのファイル名</summary>
        public Sound.AddonSoundFileInfo YakumanAppearSE = null;

	    /// <summary>サムネイルのテクスチャファイル名</summary>
		public string ThumbnailTextureFileName;

        public AgariEffectItemAssetInfo()
        {
        }

        public string AssetFileNameWithSubPath
		{
			get
			{
				// A null or empty SubPath yields the bare file name; otherwise SubPath "a/b" with
				// AssetFileName "x" gives "a/b/x".
				if(string.IsNullOrEmpty(SubPath))
				{
					return AssetFileName;
				}
				return SubPath + "/" + AssetFileName;
			}
		}
	}
}
