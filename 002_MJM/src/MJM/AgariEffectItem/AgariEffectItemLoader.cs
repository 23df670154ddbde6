/*
 * Loads one agari-effect item's asset bundle by item number and packs what it needs into a
 * Contents object. StartLoad looks up the item's asset info and starts a coroutine. The coroutine
 * waits for the bundle loader, then reads the addon tar only for GameScene use and the thumbnail
 * only for MenuScene use, and registers each sound with the SoundManager. When the coroutine ends,
 * on success or failure, it clears IsLoading, passes LoadedContents to the callback and disposes
 * the bundle loader. Dispose stops a running coroutine, releases the loader and resets
 * LoadedContents to an empty placeholder.
 */
using System;
using UnityEngine;

namespace MJM.AgariEffectItem {
	/// <summary>
	/// アイテムロード
	/// </summary>
	/// <remarks>
	/// ・アセットの場所を考慮せず、パス指摘でアイテムをロードする機能を提供するクラス。
	/// </remarks>
	public class AgariEffectItemLoader : IDisposable 
	{
		/// <summary>
		/// ロードアイテム使用パターンenum
		/// </summary>
		public enum Usage {
			MenuScene,	//!< メニュー画面で使用するパターン
			GameScene,	//!< 対局ゲーム画面で使用するパターン
		}

		//ロードアイテム使用パターン
		private Usage AssetUsage;
		/// <summary>
		/// Set by each StartLoad and invoked by the coroutine when it finishes, so a second
		/// StartLoad during a load replaces the callback that will be invoked.
		/// </summary>
		private Action<Contents> actionOnLoadEnd;
		/// <summary>
		/// Kept so Dispose can stop a load in progress; the coroutine sets it back to null at its
		/// end.
		/// </summary>
		private Coroutine mainTask = null;
		/// <summary>
		/// A field rather than a local so that Dispose can release a bundle that is still loading.
		/// </summary>
		private AssetBundleUtil.AssetBundleLoader loader = null;

		/// <summary>
		/// ロード内容
		/// </summary>
		public class Contents
		{
			//!< アイテム番号
			public readonly int ItemID;
			//!< アドオンデータ
			private readonly Prj.Tar.TarFile AddonTar;
			//!< サムネイル画像( nullあり )
			public readonly Texture Thumbnail;
			//!< 通常和了SE名( nullあり )
			public readonly string NormalAgariJingleName;
			//!< 通常和了ボタン表示SE名( nullあり )
			public readonly string NormalAppearSEName;
			//!< 役満和了SE名( nullあり )
			public readonly string YakumanAgariJingleName;
			//!< 役満和了ボタン表示SE名( nullあり )
			public readonly string YakumanAppearSEName;

			/// <summary>
			/// Values are stored as given. The loader passes string.Empty, not null, for missing
			/// sound names, and null for the tar or thumbnail when the usage skips them.
			/// </summary>
			public Contents(int itemID, Prj.Tar.TarFile addonTar,
				Texture thumbnail,
				string normalAgariJingleName, string normalAppearSEName,
				string yakumanAgariJingleName, string yakumanAppearSEName)
			{
				ItemID = itemID;
				AddonTar = addonTar;
				Thumbnail = thumbnail;
				NormalAgariJingleName = normalAgariJingleName;
				NormalAppearSEName = normalAppearSEName;
				YakumanAgariJingleName = yakumanAgariJingleName;
				YakumanAppearSEName = yakumanAppearSEName;
			}

			///<summary>
			/// AE定義データ取得
			///</summary>
			/// <param name="original_setname">元となるアニメーションセットの名前</param>
			///<returns>AE定義データ（ nullあり ）</returns>
			public byte[] GetAEBytes(string original_setname)
			{
				// Contents built by this loader for MenuScene use have no tar, so they return null
				// here.
				if(AddonTar != null) {
					//AEファイル
					foreach(var entry in AddonTar.Entries) {
						string ext = System.IO.Path.GetExtension(entry.Name);
						if(ext != ".ae") {
							continue;
						}
						//ファイル名 original_setname + 数字のみ対応
						string filenameBase = System.IO.Path.GetFileNameWithoutExtension(entry.Name);
						// The file name must be the set name followed by one or more digits and
						// nothing else: for set name "win", "win3" and "win12" match, while "win"
						// and "win3b" do not.
						string pattern = string.Format("^{0}[0-9]+$", original_setname);
						if(!System.Text.RegularExpressions.Regex.IsMatch(filenameBase, pattern)) {
							continue;
						}
						// The first matching entry in tar order is returned and any later matches
						// are ignored.
						return entry.Content;
					}
				}
				return null;
			}
			///<summary>
			/// アドオンデータの有無
			///</summary>
			///<returns>有無</returns>
			public bool IsExistAddon()
			{
				return (AddonTar != null);
			}
			///<summary>
			/// アドオンデータの有無
			///</summary>
			/// <param name="in_contents">アイテム情報</param>
			///<returns>有無</returns>
			public static bool IsExistAddon(Contents in_contents)
			{
				// The static overloads let callers test a Contents that may be null, with null
				// counting as having nothing.
				if(in_contents == null) {
					return false;
				}
				return in_contents.IsExistAddon();
			}
			///<summary>
			/// 通常和了効果音の有無
			///</summary>
			///<returns>有無</returns>
			public bool IsExistNormalAgariJingle()
			{
				// An empty name counts as absent, which matches the string.Empty the loader stores
				// for a missing sound or one that failed to load.
				return !string.IsNullOrEmpty(NormalAgariJingleName);
			}
			///<summary>
			/// 通常和了効果音の有無
			///</summary>
			/// <param name="in_contents">アイテム情報</param>
			///<returns>有無</returns>
			public static bool IsExistNormalAgariJingle(Contents in_contents)
			{
				if(in_contents == null) {
					return false;
				}
				return in_contents.IsExistNormalAgariJingle();
			}
			///<summary>
			/// 通常和了ボタン表示効果音の有無
			///</summary>
			///<returns>有無</returns>
			public bool IsExistNormalAppearSE()
			{
				return !string.IsNullOrEmpty(NormalAppearSEName);
			}
			///<summary>
			/// 通常和了ボタン表示効果音の有無
			///</summary>
			/// <param name="in_contents">アイテム情報</param>
			///<returns>有無</returns>
			public static bool IsExistNormalAppearSE(Contents in_contents)
			{
				if(in_contents == null) {
					return false;
				}
				return in_contents.IsExistNormalAppearSE();
			}
			///<summary>
			/// 役満和了効果音の有無
			///</summary>
			///<returns>有無</returns>
			public bool IsExistYakumanAgariJingle()
			{
				return !string.IsNullOrEmpty(YakumanAgariJingleName);
			}
			///<summary>
			/// 役満和了効果音の有無
			///</summary>
			/// <param name="in_contents">アイテム情報</param>
			///<returns>有無</returns>
			public static bool IsExistYakumanAgariJingle(Contents in_contents)
			{
				if(in_contents == null) {
					return false;
				}
				return in_contents.IsExistYakumanAgariJingle();
			}
			///<summary>
			/// 役満和了ボタン表示効果音の有無
			///</summary>
			///<returns>有無</returns>
			public bool IsExistYakumanAppearSE()
			{
				return !string.IsNullOrEmpty(YakumanAppearSEName);
			}
			///<summary>
			/// 役満和了ボタン表示効果音の有無
			///</summary>
			/// <param name="in_contents">アイテム情報</param>
			///<returns>有無</returns>
			public static bool IsExistYakumanAppearSE(Contents in_contents)
			{
				if(in_contents == null) {
					return false;
				}
				return in_contents.IsExistYakumanAppearSE();
			}
		}

		//!< ロードしたアイテムの内容
		public Contents LoadedContents 
		{
			get;
			private set;
		}

		//!< アセットロード中か
		public bool IsLoading
		{
			get;
			private set;
		}

		//!< アセット取得エラー発生か
		public bool IsError
		{
			get;
			private set;
		}

		public AgariEffectItemLoader(){
			// Starts with a placeholder rather than null so LoadedContents can be read before any
			// load: item 0, no tar, no thumbnail and empty sound names, so every IsExist check is
			// false.
			LoadedContents = new Contents(0,null,null,string.Empty,string.Empty,string.Empty,string.Empty);
		}

		public void Dispose()
		{
			//コルーチンタスク停止
			if(mainTask != null) {
				// Stopping the coroutine mid-load skips its end block, so the callback is not
				// invoked and the loader has to be released here instead.
				CoroutineBeh.StopCoroutine(mainTask);
				mainTask = null;
			}
			//アセットリソース解放
			if(loader != null) {
				loader.Dispose();
				loader = null;
			}
			//保持しているアイテム解放
			LoadedContents = new Contents(0,null,null,string.Empty,string.Empty,string.Empty,string.Empty);
		}

		/// <summary>
		/// アイテム追加リクエスト
		/// </summary>
		/// <param name="assetUsage">ロードアイテム使用パターン</param>
		/// <param name="item_no">アイテム番号</param>
		/// <param name="action_on_load_end">追加処理終了時の処理</param>
		public void StartLoad(Usage assetUsage, int item_no, Action<Contents> action_on_load_end = null)
		{
			AssetUsage = assetUsage;
			actionOnLoadEnd = action_on_load_end;

			IsLoading = true;
			// LoadedContents is not reset here, so a load that fails keeps the contents from the
			// previous load.
			IsError = false;

			//アイテム情報取得
			AgariEffectItemAssetInfo info
			= AgariEffectItemListLoader.GetItemAssetInfo(item_no);
			// An unknown item fails at once, with no coroutine. Unlike the coroutine's failure
			// paths, it passes null to the callback.
			if(info == null) {
				IsLoading = false;
				IsError = true;
				if(actionOnLoadEnd != null) {
					actionOnLoadEnd(null);
				}
				return;
			}

			//アイテムロード
			mainTask = CoroutineBeh.StartCoroutine(loadTask(item_no,info));
		}

		/// <summary>
		/// アイテムロード
		/// </summary>
		/// <param name="item_no">アイテム番号</param>
		/// <param name="info">アイテムアセット情報</param>
		/// <remarks>
		/// アイテムをロードして、Contentsへ格納。
		/// </remarks>
		private System.Collections.IEnumerator loadTask(int item_no,AgariEffectItemAssetInfo info){

			//AssetBundleロード
			loader = new AssetBundleUtil.AssetBundleLoader();
			{
				string filename 
				= info.AssetFileNameWithSubPath + AssetBundleUtil.Functions.GetAssetBundleSuffix();
				loader.StartLoad(
					filename,
					AgariEffectItemUtil.GetAssetCachePath(),
					new TimeSpan(0,15,0)
				);
				//ロードが終わるまで待機
				while(loader.IsLoading) {
					// Yields one frame at a time until the bundle loader reports that it is done.
					yield return null;
				}
			}
			//エラー発生
			if(loader.IsError) {
				// The error path skips building Contents, so the callback receives the previous
				// LoadedContents.
				IsError = true;
				goto anyway;
			}

			int itemID = info.ItemID;

			//ロードが失敗した場合
			if(loader.LoadedAsset == null) {
				// A null bundle without a loader error also ends the load, but leaves IsError
				// false.
				goto anyway;
			}

			AssetBundle asset = loader.LoadedAsset;

			//アドオンデータ
			Prj.Tar.TarFile addonTar = null;
			// Addon data is read only for GameScene use. A missing file name or missing bytes
			// leaves addonTar null.
			if(AssetUsage == Usage.GameScene) {
				if(!string.IsNullOrEmpty(info.AddonFileName)){
					// The addon asset is cast to TextAsset, so a missing or differently typed asset
					// with that name gives null here and no addon data is read.
					TextAsset addon_asset = asset.LoadAsset(info.AddonFileName) as TextAsset;
					byte[] addon_data = addon_asset != null ? addon_asset.bytes : null;
					if(addon_data != null) {
						addonTar = Prj.Tar.TarFile.Read(addon_data);
						addonTar.FileName = info.AddonFileName;
					}
				}
			}

			//サムネイル画像
			Texture thumbnail = null;
			// The thumbnail is loaded only for MenuScene use, while the sounds below are set up
			// for both usages.
			if(AssetUsage == Usage.MenuScene) {
				thumbnail = !string.IsNullOrEmpty(info.ThumbnailTextureFileName) ? asset.LoadAsset(info.ThumbnailTextureFileName) as Texture : null;
			}

			//通常和了効果音
			string normalAgariJingleName = info.NormalAgariJingle != null ? setupSound(info.NormalAgariJingle.FileName, asset, Sound.AddonSoundInfo.SoundCategory.BGM) : string.Empty;
			// Jingles are registered in the BGM category and button-appearance sounds in the SE
			// category. An absent entry in info gives string.Empty.
			string normalAppearSEName = info.NormalAppearSE != null ? setupSound(info.NormalAppearSE.FileName, asset, Sound.AddonSoundInfo.SoundCategory.SE) : string.Empty;
			string yakumanAgariJingleName = info.YakumanAgariJingle != null ? setupSound(info.YakumanAgariJingle.FileName, asset, Sound.AddonSoundInfo.SoundCategory.BGM) : string.Empty;
			string yakumanAppearSEName = info.YakumanAppearSE != null ? setupSound(info.YakumanAppearSE.FileName, asset, Sound.AddonSoundInfo.SoundCategory.SE) : string.Empty;

			// LoadedContents is replaced only on this success path.
			LoadedContents
			= new Contents(itemID,addonTar,
				thumbnail,
				normalAgariJingleName,
				normalAppearSEName,
				yakumanAgariJingleName,
				yakumanAppearSEName
			);

			// The success and failure paths meet here, so IsLoading is always cleared and the
			// callback always runs once a coroutine ends normally.
			anyway:

			IsLoading = false;

			if(actionOnLoadEnd != null) {
				actionOnLoadEnd(LoadedContents);
			}

			//アセットリソース解放
			loader.Dispose();
			// The loader is disposed only after the callback returns, so the callback runs while
			// the bundle is still held.
			loader = null;

			//コルーチンを終了させておく
			mainTask = null;
		}

		/// <summary>
		/// 和了効果音のサウンド情報を作って追加
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <param name="asset">アセットバンドル。nullは禁止</param>
		/// <param name="category">カテゴリー</param>
		/// <returns>失敗時は空文字</returns>
		private string setupSound(string filename, AssetBundle asset, Sound.AddonSoundInfo.SoundCategory category)
		{
			// Returns string.Empty for a missing file name, which the Contents checks treat as no
			// sound.
			if(string.IsNullOrEmpty(filename)) {
				return string.Empty;
			}
			// The registration key is the file name without its extension, so "263.wav" becomes
			// "263".
			string soundName = System.IO.Path.GetFileNameWithoutExtension(filename);
			// If a sound with this key is already registered, it is not loaded again and its name
			// is still returned, so items with the same file name share one registered sound.
			if(SoundManager.isSceneSELoaded(soundName)) {
				//同じキー名のサウンド情報が登録済みの場合は
				//ロードしない
				goto anyWay;
			}
			AudioClip sound = asset.LoadAsset(filename) as AudioClip;
			if(sound == null) {
				//ロードした結果がnullだったら和了エフェクト自体には影響がないので空文字を返すのみに
				soundName = string.Empty;
				goto anyWay;
			}
			Sound.AddonSoundInfo soundInfo
			= new Sound.AddonSoundInfo(
				soundName,
				Sound.AddonSoundInfo.SoundGroup.ANY_GROUP,
				category,
				Sound.AddonSoundInfo.WrapType.ONE_SHOT,
				0f
			);
			// The sound is registered with scene scope, under the bundle's name, as a one-shot
			// sound in any group with the given category.
			SoundManager.addAddonSound(soundInfo,asset.name,sound,SoundManager.SoundDataScope.SCENE);
		anyWay:
			return soundName;
		}
	}
}
