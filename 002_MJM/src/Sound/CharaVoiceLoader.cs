/*
 * Loads character voice assets from downloaded resources by voice ID and reports the outcome
 * through a finish event. The event carries the name shared by the loaded files and the underscore
 * suffix of each file. LoadFromDLResources registers its end-of-load callback before it starts the
 * base loader. The static GetValidVoiceInfo works separately: it scans the group's loaded voice
 * list for an ID match whose asset bundle exists in the cache.
 */
using UnityEngine;
using System.Collections.Generic;
using MJM;
using System.IO;
using static SoundManager;
using System.Text.RegularExpressions;

namespace Sound
{
	/// <summary>
	/// Carries the result of one voice load to OnLoadFinished subscribers, and only the constructor
	/// sets its values.
	/// </summary>
	public class CharaVoiceLoadFinishEventArgs : System.EventArgs
	{
		/// <summary>
		/// ロードを最後まで完走せずエラー終了したか
		/// </summary>
		public bool IsError { get { return m_is_error; } }
		/// <summary>
		/// ロード要求に使用したアセットファイル名（拡張子を除き、末尾の_\dを除外したもの）
		/// </summary>
		public string RequestName { get { return m_request_name; } }
		/// <summary>
		/// リクエスト成功した末尾の_\dパスフィックスリスト
		/// </summary>
		public List<string> SuffixList { get { return m_suffix_list; } }

		readonly bool m_is_error;
		readonly string m_request_name;
		List<string> m_suffix_list = new List<string>();

		public CharaVoiceLoadFinishEventArgs(bool in_is_error, string in_request_name, List<string> in_suffix_list)
		{
			this.m_is_error = in_is_error;
			this.m_request_name = in_request_name;
			// The caller's list reference is stored, replacing the list created by the field
			// initializer.
			this.m_suffix_list = in_suffix_list;
		}
	}

	public class CharaVoiceLoader : AddonSoundLoader
	{
		public event Sound.CharaVoiceLoadFinishEventHandler OnLoadFinished;

		public CharaVoiceLoader(AddonSoundInfo.SoundGroup in_group)
			: base(in_group)
		{}

		/// <summary>
		/// ボイスIDに一致するボイスをDLリソースから読み込み、完了時にOnLoadFinishedを通知する
		/// </summary>
		/// <param name="in_voice_id">ボイスID</param>
		public bool LoadFromDLResources(uint in_voice_id)
		{
			// Registered before the base load starts, this callback turns each loaded file name
			// into a suffix and derives one request name.
			this.SetActionOnLoadEnd((args) =>
			{
				string request_name = string.Empty;
				List<string> suffix_list = new List<string>();
				foreach (var voice in args.Info)
				{
					string assetFileNameWithoutExtension = Path.GetFileNameWithoutExtension(voice.FILE_NAME);
					// The greedy pattern removes everything up to the last underscore, so
					// "abc0123_2" gives "2". A name without an underscore is kept whole.
					string suffix = Regex.Replace(assetFileNameWithoutExtension, ".*_", string.Empty, RegexOptions.CultureInvariant);   // 末尾の_\dを残す
					suffix_list.Add(suffix);
					// Only the first file sets the request name, by removing "_" plus its suffix,
					// so "abc0123_2" yields "abc0123". Later files only add their suffixes.
					if(string.IsNullOrEmpty(request_name)) { request_name = Regex.Replace(assetFileNameWithoutExtension, "_" + suffix, string.Empty, RegexOptions.CultureInvariant); }
				}
				// With no loaded files, both the request name and the suffix list stay empty.
				CharaVoiceLoadFinishEventArgs eventArgs = new CharaVoiceLoadFinishEventArgs(args.IsError, request_name, suffix_list);

				// The null check skips raising the event when nothing is subscribed.
				if(this.OnLoadFinished != null) { OnLoadFinished(eventArgs); }
				return;
			});

			// The pattern is lowercase letters, optional zeros, then the decimal ID, anchored at
			// both ends. ID 123 matches "abc123" and "abc000123" but not "abc1234".
			return base.LoadFromDLResources(
				AddonSoundInfo.SoundCategory.VOICE,
				SoundDataScope.SCENE,
				new AddonSoundDefines.MatchPatternOrder(AddonSoundDefines.MatchPatternCheckType.Regex, string.Format("^[a-z]+[0]*{0}$", in_voice_id))
			);
		}

		/// <summary>
		/// 有効なボイスのインポを取得
		/// なお、ここで返したインフォは使用できる状態にある保障しかない
		/// 再生や組み変え等を行う場合は、必ずLoadし、リスト、re.loadで状態を得る必要がある点に注意する
		/// </summary>
		/// <param name="in_group">グループ</param>
		/// <param name="in_voice_item_id">ボイスアイテムID</param>
		/// <returns>ボイスインフォ</returns>
		public static AddonSoundAssetInfo GetValidVoiceInfo(AddonSoundInfo.SoundGroup in_group, uint in_voice_item_id)
		{
			string cache_path = AddonSoundUtil.GetCachePath(in_group);

			// VOICEリストを取得
			var voice_list = AddonSoundVoiceListLoader.LoadedVoiceList(in_group);

			// Entries are checked in list order, and the first ID match decides the result.
			foreach(var voice in voice_list)
			{
				// キャラID + 表情番号
				string voice_item_id_str = Regex.Replace(voice.AssetFileName, "[a-z]*", string.Empty);

				uint voice_item_id;
				if(uint.TryParse(voice_item_id_str, out voice_item_id) == true)
				{
					if(voice_item_id != in_voice_item_id)
					{
						continue;
					}
				}
				else
				{
					continue;
				}

				// キャッシュがない場合はnullを返す
				var cache_file_path = cache_path + "/" + voice.AssetFileNameWithSubPath + MJM.AssetBundleUtil.Functions.GetAssetBundleSuffix();
				// A missing cache file ends the search with null instead of trying later entries.
				if(File.Exists(cache_file_path) == false)
				{
					return null;
				}

				return voice;
			}

			// No entry carried the requested ID.
			return null;
		}
	}
}
