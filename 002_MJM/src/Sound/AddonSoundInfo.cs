/*
 * Holds playback settings for one addon sound: file name, group, category, loop type and rewind
 * point, all read-only after construction. The values come either directly from the caller or from
 * parsing a key:value text asset shipped in the same bundle as the clip. AddonSoundLoader builds
 * the direct form first and replaces it with the parsed form when a matching play-info file
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ZENROTOR;
using UnityEngine;

namespace Sound
{
    /// <summary>
    /// 再生実態情報クラスです.
    /// </summary>
    public class AddonSoundInfo
    {
        /// <summary>
        /// 追加音グループ定義
        /// </summary>
        public enum SoundGroup
        {
            /// <summary>
            /// グループを問わない場合に使うスルー要素
            /// </summary>
            ANY_GROUP,

            /// <summary>
            /// カジノ
            /// </summary>
            CASINO,

            /// <summary>
            /// 解説
            /// </summary>
            COMMENTARY,

            /// <summary>
            /// BGMアイテム
            /// </summary>
            BGM_ITEM,

            /// <summary>
            /// SPボイス
            /// </summary>
            SP_VOICE,

            /// <summary>
            /// PLUSボイス
            /// </summary>
            PLUS_VOICE,
        }

        /// <summary>
        /// サウンドの種類定義
        /// </summary>
        public enum SoundCategory
        {
            // カテゴリを問わない場合に使う
            ANY_CATEGORY,

            BGM,
            SE,
            VOICE
        }

        /// <summary>
        /// ループ設定の種類定義
        /// </summary>
        public enum WrapType
        {
            /// <summary>
            /// ループ
            /// </summary>
            LOOP,

            /// <summary>
            /// 前奏ループ
            /// </summary>
            INTRO_LOOP,

            /// <summary>
            /// ワンショット
            /// </summary>
            ONE_SHOT,
        }

        /// <summary>
        /// 再生情報ファイル名
        /// </summary>
        public readonly string FILE_NAME;

        /// <summary>
        /// 追加音グループ
        /// </summary>
        public readonly SoundGroup GROUP;

        /// <summary>
        /// サウンドカテゴリ
        /// </summary>
        public readonly SoundCategory CATEGORY;

        /// <summary>
        /// ループ種別
        /// </summary>
        public readonly WrapType WRAP_TYPE;

        /// <summary>
        /// ループ時の先頭の再戻り位置.
        /// </summary>
        public readonly float REWIND_TIME;

        /// <summary>
        /// 各値を直接指定するコンストラクターです.
        /// </summary>
        /// <param name="filename">ファイル名</param>
        /// <param name="group">追加音グループ</param>
        /// <param name="category">サウンドカテゴリ</param>
        /// <param name="wrapType">ループ種別</param>
        /// <param name="rewindTime">先頭リワインド位置</param>
        public AddonSoundInfo(string filename, SoundGroup group, SoundCategory category, WrapType wrapType, float rewindTime)
        {
            // Values are stored as given; the loader passes ONE_SHOT and 0 here when no play-info
            // file is used.
            FILE_NAME = filename;
            GROUP = group;
            CATEGORY = category;
            WRAP_TYPE = wrapType;
            REWIND_TIME = rewindTime;
        }

        /// <summary>
        /// コンストラクターです.
        /// </summary>
        public AddonSoundInfo(TextAsset in_text_asset, SoundGroup group, SoundCategory category)
        {
            StringBuilder stb = new StringBuilder(in_text_asset.ToString());
            string target = stb.ToString();
            // Splitting on both '\n' and '\r' turns each CRLF line break into an empty entry,
            // which the loop skips.
            string[] target_list = target.Split(new[] { '\n', '\r' });

            string filename = string.Empty;
            // These defaults apply when the text omits a key: an empty file name, ONE_SHOT and a
            // rewind time of 0.
            WrapType wrapType = WrapType.ONE_SHOT;
            float rewindTime = 0;

            List<WrapType> wrapTypeList = new List<WrapType>();
            // All enum values are collected so that a wrapType value can be compared with their
            // names.
            foreach (var get_val in Enum.GetValues(typeof(WrapType))) {
                wrapTypeList.Add((WrapType)get_val);
            }

            foreach (string get_target in target_list) {
                if (string.IsNullOrEmpty(get_target)) {
                    // 空行は処理しない
                    continue;
                }

                // Spaces are removed before splitting on ':', and only the second part is used. So
                // "fileName: bgm 01.ogg" gives "bgm01.ogg", and anything after a second ':' is
                // dropped.
                string[] split_target = get_target.Replace(" ", string.Empty).Split(new[] { ':' });
                if (split_target.Length < 2) {
                    continue;
                }

                string get_content = split_target[1];
                // The key tests run on the original line, so a key preceded by a space, or written
                // as "fileName :", matches none of them. If a key appears more than once, the last
                // line wins.
                if (get_target.StartsWith("fileName:")) {
                    // The directory and extension are stripped, so "sound/bgm01.ogg" becomes
                    // "bgm01".
                    filename = Path.GetFileNameWithoutExtension(get_content);
                }
                else if (get_target.StartsWith("wrapType:")) {
                    foreach (WrapType get_wrapType in wrapTypeList) {
                        // Matching is exact and case-sensitive against enum names such as
                        // "INTRO_LOOP". An unknown value leaves the earlier wrap type in place.
                        if (get_content == get_wrapType.ToString()) {
                            wrapType = get_wrapType;
                            break;
                        }
                    }
                }
                else if (get_target.StartsWith("rewindTime:")) {
                    // ループ時のリワインド位置情報設定
                    if (float.TryParse(get_content, NumberStyles.Float, CultureInfo.InvariantCulture, out rewindTime) == false) {
                        // floatへの変換失敗は0とする
                        rewindTime = 0;
                    }
                }
            }

            // REWIND_TIME holds the invariant-culture parse of the last rewindTime line, so "1.5"
            // gives 1.5 on any device locale. It is 0 when parsing failed or no such line exists.
            this.FILE_NAME = filename;
            this.GROUP = group;
            this.CATEGORY = category;
            this.WRAP_TYPE = wrapType;
            this.REWIND_TIME = rewindTime;
        }
    }
}
