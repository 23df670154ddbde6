/*
 * Builds the web and cache paths for agari-effect asset bundles and parses the bundle list text
 * into item info records. The path methods join AssetBundleUtil settings with folder names from
 * Defines. The download checks only test whether the cached bundle file exists at
 * GetAssetCacheFullPath. DecodeAgariEffectItemAssetList reads the list line by line as a small
 * state machine: each AssetName line starts a new record, and the FileSize line and the "- " file
 * entries after an Assets: line fill in the record being built.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;
using MJM.AssetBundleUtil;
using Prj;

namespace MJM.AgariEffectItem {
	/// <summary>
	/// 和了エフェクトアイテムに関する情報や操作を集めたユーティリティ
	/// </summary>
	public class AgariEffectItemUtil 
	{
		//! Web上のファイルパス取得
		public static string GetWebReadPath()
		{
			// Joins the addon download URL, the web folder name and the platform target name, and
			// puts a slash only before the target name.
			return string.Format("{0}{1}/{2}",
				AssetBundleUtil.Functions.AssetsDLAddonURL,
				Defines.WEB_PATH_NAME,
				AssetBundleUtil.Functions.GetTargetName()
			);
		}

		//!< Cacheフォルダのパス（ルートパス指定）
		public static string GetAssetCachePath()
		{
			// The bundle root path with the cache folder name under it; the loader passes this as
			// the cache location.
			return string.Format("{0}/{1}",AssetBundleUtil.Functions.GetAssetBundleRootPath(),Defines.CACHE_PATH_NAME);
		}

		/// <summary>
		/// AssetCacheのフルパス
		/// </summary>
		/// <param name="info">アイテムアセット情報</param>
		/// <returns>
		/// 和了エフェクトアイテムのアセットバンドルファイルのフルパス。
		/// 存在するか分からない情報なので注意して使用すること。
		///	</returns>
		public static string GetAssetCacheFullPath(AgariEffectItemAssetInfo info)
		{
			// Cache folder, then the item's file name with its sub-path, then the platform bundle
			// suffix. The path is built whether or not the file exists.
			string ret = string.Format(
				"{0}/{1}{2}",
					GetAssetCachePath(),
					info.AssetFileNameWithSubPath,
					AssetBundleUtil.Functions.GetAssetBundleSuffix()
			);
			return ret;
		}

		/// <summary>
		/// AssetNameから、Itemの番号部分のみを抜きだした文字列を取得
		/// </summary>
		/// <param name="assetName">アセットバンドル名</param>
		/// <returns>アイテム番号部分のみの文字列</returns>
		public static string AssetNameToItemNumberString(string assetName)
		{
			// Removes every occurrence of the prefix, not only a leading one. The decoder then
			// parses the rest as the item number, and any non-digit text left over makes that
			// parse fail.
			return assetName.Replace(Defines.ASSET_NAME_PREFIX, string.Empty);
		}

		/// <summary>
		/// 指定したアイテムアセットがダウンロード済みか？
		/// </summary>
		/// <param name="info">アイテムアセット情報</param>
		/// <returns>ダウンロード済みならtrue</returns>
		public static bool IsAssetDownloaded(AgariEffectItemAssetInfo info)
		{
			//ファイルが書き出されているか
			string fullpath = GetAssetCacheFullPath(info);
			// Only checks that the file exists; its size and content are not checked.
			if(!File.Exists(fullpath)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// 現在読込みされてる全てのアイテムアセットがダウンロード済みか？
		/// </summary>
		/// <returns>ダウンロード済みならtrue</returns>
		public static bool IsAllAssetsDownloaded()
		{
			// An empty list counts as all downloaded and returns true.
			var assets = AgariEffectItemListLoader.LoadedAssetInfo;
			foreach(var v in assets) {
				if(!IsAssetDownloaded(v)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 和了エフェクトアセットバンドルの一覧情報テキストアセットをデコードして情報リストを得る
		/// </summary>
		/// <param name="assetList">一覧情報テキストアセット</param>
		/// <returns>アセットバンドル情報リスト</returns>
		public static List<AgariEffectItemAssetInfo> DecodeAgariEffectItemAssetList(TextAsset assetList)
		{
			List<AgariEffectItemAssetInfo> ret = new List<AgariEffectItemAssetInfo>();

			// A null asset gives an empty list, not null.
			if(assetList == null) {
				return ret;
			}

			var content = new StringBuilder(assetList.ToString());
			var text = content.ToString();

			//改行
			var separator = new[] {'\n', '\r'};
			// CRLF text splits into extra empty lines; these match no prefix and are skipped.
			var lines = text.Split(separator);

			List<Tuple<string,long>> informSize = new List<Tuple<string,long>>();
			string assetName = string.Empty;
			string subPath = string.Empty;
			AgariEffectItemAssetInfo info = null;

			bool searchAssetList = false;

			foreach(var line in lines) {
				if(line.StartsWith("AssetName:")) {
					// All spaces are removed. For "AssetName: items/abc_12", assetName becomes
					// "abc_12" and subPath becomes "items"; a name with no slash gets an empty
					// subPath.
					string a = line.Replace("AssetName:",string.Empty).Replace(" ",string.Empty);
					var names = a.Split('/').ToList();
					assetName = names.Last();
					subPath = string.Empty;
					if(names.Count >= 2) {
						subPath = a.Replace(string.Format("/{0}",assetName),string.Empty);
					}
					// The previous record is added only when the next AssetName line begins; the
					// last record is added after the loop.
					if(info != null) {
						ret.Add(info);
						info = null;
					}
					info = new AgariEffectItemAssetInfo();
					info.AssetFileName = assetName;
					// If the number part does not parse, ItemID is 0.
					if(!int.TryParse(AssetNameToItemNumberString(assetName),out info.ItemID)) {
						info.ItemID = 0;
					}
					info.SubPath = subPath;
					info.AddonFileName = string.Empty;
				} else if(line.StartsWith("FileSize:")) {
					string a = line.Replace("FileSize:",string.Empty).Replace(" ",string.Empty);
					long fileSize = 0;
					if(long.TryParse(a,out fileSize)) {
						informSize.Add(TupleUtil.Make(assetName,fileSize));
						if(info != null) {
							// The size goes to the record currently being built.
							info.FileSize = fileSize;
						}
					}
				} else if(line.StartsWith("Assets:")) {
					// This flag stays set, so every later "- " line is applied to whichever record
					// is current.
					searchAssetList = true;
				} else if(searchAssetList && line.StartsWith("- ")){
					//ファイルリスト
					//- Assets/Resources/How2/AgariEffectItem/AgariEffectItems/AssetBundleLabel/Addon/Addon_effects_000994_sa.bytes
					//- Assets/Resources/How2/AgariEffectItem/AgariEffectItems/AssetBundleLabel/Thumbnail/BG_Configure0005.png
					//- Assets/Resources/How2/AgariEffectItem/AgariEffectItems/AssetBundleLabel/AppearSE/Yakuman/115.wav
					//- Assets/Resources/How2/AgariEffectItem/AgariEffectItems/AssetBundleLabel/AppearSE/Normal/263.wav
					//- Assets/Resources/How2/AgariEffectItem/AgariEffectItems/AssetBundleLabel/AgariJingle/Yakuman/115.wav
					//- Assets/Resources/How2/AgariEffectItem/AgariEffectItems/AssetBundleLabel/AgariJingle/Normal/263.wav
					string filename = line.Replace("- ",string.Empty);
					var names = filename.Split('/').ToList();
					var shortname = names.Last();
					if(string.IsNullOrEmpty(shortname)) {
						continue;
					}
					// The kind of file is chosen by folder substring in this order: Addon,
					// Thumbnail, AppearSE, AgariJingle. A later entry of the same kind overwrites
					// an earlier one.
					if(filename.Contains("/Addon/")){
						info.AddonFileName = shortname;
					} else if(filename.Contains("/Thumbnail/")) {
						info.ThumbnailTextureFileName = shortname;
					} else if(filename.Contains("/AppearSE/")){
						// A sound file under neither /Yakuman/ nor /Normal/ is ignored.
						if(filename.Contains("/Yakuman/")) {
							info.YakumanAppearSE
							= new Sound.AddonSoundFileInfo(
								shortname,
								string.Empty,
								Sound.AddonSoundInfo.SoundGroup.ANY_GROUP,
								Sound.AddonSoundInfo.SoundCategory.SE
							);
						} else if(filename.Contains("/Normal/")) {
							info.NormalAppearSE
							= new Sound.AddonSoundFileInfo(
								shortname,
								string.Empty,
								Sound.AddonSoundInfo.SoundGroup.ANY_GROUP,
								Sound.AddonSoundInfo.SoundCategory.SE
							);
						}
					} else if(filename.Contains("/AgariJingle/")) {
						if(filename.Contains("/Yakuman/")) {
							info.YakumanAgariJingle
							= new Sound.AddonSoundFileInfo(
								shortname,
								string.Empty,
								Sound.AddonSoundInfo.SoundGroup.ANY_GROUP,
								Sound.AddonSoundInfo.SoundCategory.SE
							);
						} else if(filename.Contains("/Normal/")) {
							info.NormalAgariJingle
							= new Sound.AddonSoundFileInfo(
								shortname,
								string.Empty,
								Sound.AddonSoundInfo.SoundGroup.ANY_GROUP,
								Sound.AddonSoundInfo.SoundCategory.SE
							);
						}
					}
				}
			}
			// Adds the final record, which no later AssetName line added.
			if(info != null) {
				ret.Add(info);
				info = null;
			}

			return ret;
		}
	}
}
