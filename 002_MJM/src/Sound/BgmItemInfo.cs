/*
 * Builds a BgmItemInfo, an item id plus a list of BgmInfo entries, from colon-separated key/value
 * text. Parse splits the text into lines and cleans each key and value with getRawKeyword. A
 * "file" key starts a new entry. Any usage, wrapType and rewindTime keys that follow fill in that
 * entry until the next "file" key or the end of the text closes it. GetBgmInfo then finds entries
 * by usage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using UnityEngine;

namespace Sound {
	/// <summary>
	/// Bgm item info.
	/// </summary>
	public class BgmInfo {
		/// <summary>
		/// ANY_PURPOSE is the first member, so an entry with no recognised usage keeps it as its
		/// default.
		/// </summary>
		public enum BgmUsage {
			ANY_PURPOSE,
			BGM,
			REACH,
		}
		public enum WrapType {
			LOOP,
			INTRO_LOOP,
			ONE_SHOT
		}
		public string FILENAME;
		public BgmUsage USAGE;
		public WrapType WRAP_TYPE = WrapType.LOOP;
		public float REWIND_TIME = 0.0f;
	}
	/// <summary>
	/// Item.bgmファイルから情報を保存する
	/// </summary>	
	public class BgmItemInfo {
		#region member
		private uint m_item_id = 0;
		private List<BgmInfo> m_data = new List<BgmInfo>();

		#endregion
		#region accessor
		public uint ITEM_ID { get { return m_item_id; } }
		public List<BgmInfo> BGM_DATA_LIST { get { return m_data; } }
		#endregion
		#region public method
		public BgmItemInfo() {
		}
		public BgmItemInfo(uint in_id) {
			m_item_id = in_id;
		}
		public void SetItemID(uint in_item_id) {
			m_item_id = in_item_id;
		}
		public void AddBgmInfo(BgmInfo in_data) {
			m_data.Add(in_data);
		}
		/// <summary>
		/// Searches in the order entries were added and returns the first match or null, so a later
		/// entry with the same usage is never returned.
		/// </summary>
		public BgmInfo GetBgmInfo(BgmInfo.BgmUsage in_usage) {
			foreach(var e in m_data) {
				if(e.USAGE == in_usage) { return e; }
			}
			return null;
		}
		public List<String> GetBgmFilenameList() {
			List<string> ret = new List<string>();
			foreach(var e in m_data) {
				ret.Add(e.FILENAME);
			}
			return ret;
		}
		#endregion

	}

	public static class BgmItemInfoParser {
		/// <summary>
		/// Parse the text asset(member!).
		/// </summary>
		/// <param name="in_text_asset">In_text_asset.</param>
		public static BgmItemInfo Parse_TextAsset(TextAsset in_text_asset) {
			var sb = new StringBuilder(in_text_asset.ToString());
			return Parse(sb);
		}
		public static BgmItemInfo Parse(StringBuilder in_builder) {
			var stex = in_builder.ToString();
			var rows = stex.Split('\n');
			var info = new BgmItemInfo();
			BgmInfo bgm_info = null;
			foreach(var row in rows) {
				if( string.IsNullOrEmpty(row)) { continue; }
				// Only the parts before and after the first colon are used, so a value such as
				// "a:b" becomes "a".
				var items = row.Split(':');
				if( string.IsNullOrEmpty(items[0])) { continue; }
				// Every space, hyphen, tab and line break is removed, even inside the text, so "-
				// file : my bgm" gives key "file" and value "mybgm".
				var key_name = getRawKeyword(items[0]);
				string str_value = string.Empty;
				if(items.Length < 2) {
				} else {
					str_value = getRawKeyword(items[1]);
				}
				Debug.Log("key_name:(" + key_name + ") value:(" + str_value + ")");
				// 共通の変な文字を除去したものをkey_nameとして、処理を進める
				bool error_occur = false;
				if(key_name == "itemID") {
					uint value;
					if(uint.TryParse(str_value, out value)) {
						info.SetItemID(value);
					} else {
						error_occur = true;
					}
				}
				else if(key_name == "sounds") {
				} else if(key_name == "file") {
					// A new file key adds the entry built so far, so entries keep file order;
					// usage, wrapType and rewindTime keys before the first file key are ignored.
					if(bgm_info != null) {							
						info.AddBgmInfo(bgm_info); }
					bgm_info = new BgmInfo();
					bgm_info.FILENAME = str_value;
				} else if(bgm_info == null){
				} else if(key_name == "usage") {
					// Any other value leaves the current usage as it was.
					if(str_value == "BGM") {
						bgm_info.USAGE = BgmInfo.BgmUsage.BGM;
					} else if(str_value == "REACH") {
						bgm_info.USAGE = BgmInfo.BgmUsage.REACH;
					}
				} else if(key_name == "wrapType") {
					if(str_value == "INTRO_LOOP") {
						bgm_info.WRAP_TYPE = BgmInfo.WrapType.INTRO_LOOP;
					} else if(str_value == "ONE_SHOT") {
						bgm_info.WRAP_TYPE = BgmInfo.WrapType.ONE_SHOT;
					}
				} else if(key_name == "rewindTime") {
					float value;
					// Invariant culture makes "1.5" parse the same under any device locale; if
					// parsing fails, REWIND_TIME stays 0.
					if(float.TryParse(str_value, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
						bgm_info.REWIND_TIME = value;
					} else {
						error_occur = true;
					}
				}
				if(error_occur) {
				}
			}
			// Adds the last entry, since no later file key closes it.
			if(bgm_info != null) {
				info.AddBgmInfo(bgm_info);
				bgm_info = null;
			}
			return info;
		}
		#region private method
		private static string getRawKeyword(string in_src) {
			return in_src.Replace(" ", string.Empty)
				.Replace("-", string.Empty)
				.Replace("\t", string.Empty)
					.Replace("\n", string.Empty)
					.Replace("\r", string.Empty);
		}
		#endregion
	}
}
