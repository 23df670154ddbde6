/*
 * Provides path helpers and file-list parsing for asset bundle downloads. Paths are built from
 * DeliveryFileSettings.DLResourcesPath: the resource directory (created on demand), its
 * AssetBundles subdirectory and a platform file suffix. DecodeFileList turns comma-separated lines
 * of a list text into DecodedFileInfo entries. The download-list helpers check each
 * AssetDownloadList entry against local files to find what still has to be fetched. Start removes
 * a fixed set of old bundle directories and runs only when outside code calls it.
 */
using MJM.Delivery;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace MJM.AssetBundleUtil
{
    /// <summary>
    /// FileListをデコードしたデータを持つクラス
    /// </summary>
    public class DecodedFileInfo
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        private string m_filename;

        /// <summary>
        /// バージョン文字列
        /// </summary>
        private string m_version_str;

        /// <summary>
        /// Unique-タグに設定されている文字列
        /// </summary>
        private string m_unique_name;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_filename">ファイル名</param>
        /// <param name="in_version_str">バージョン文字列</param>
        /// <param name="in_unique_name">Unique-タグに設定されている文字列</param>
        public DecodedFileInfo(string in_filename, string in_version_str, string in_unique_name)
        {
            // Values are kept exactly as given; DecodeFileList passes the name with the bundle
            // suffix already appended.
            this.m_filename = in_filename;
            this.m_version_str = in_version_str;
            this.m_unique_name = in_unique_name;
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string Filename
        {
            get
            {
                return this.m_filename;
            }
        }

        /// <summary>
        /// バージョン文字列
        /// </summary>
        public string VersionStr
        {
            get
            {
                return this.m_version_str;
            }
        }

        /// <summary>
        /// Unique-タグに設定されている文字列
        /// </summary>
        public string unique_name
        {
            get
            {
                return this.m_unique_name;
            }
        }
    }

    public static class Functions
    {
        /// <summary> アセットダウンロード追加URL </summary>
        public static string AssetsDLAddonURL
        {
            get
            {
                return DeliveryFileSettings.DLAddonURL;
            }
        }

        /// <summary> 動作環境 </summary>
        /// <returns> 動作環境の文字列が帰ってくる </returns>
        public static string GetTargetName()
        {
            // Fixed target name that feeds GetAssetBundleSuffix, so every decoded file name ends
            // in ".Android.unity3d".
            return "Android";
        }

        /// <summary>
        /// ローカルファイルプレフィックスを取得
        /// </summary>
        /// <returns>ローカルファイルプレフィックス.</returns>
        public static string GetLocalFilePrefix()
        {
            return "file:///";
        }

        /// <summary> リソースディレクトリパスを返す </summary>
        public static string GetDLResourcePath()
        {
            // Reading the path creates the directory as a side effect, so callers can write into
            // it without checking first.
            if (!Directory.Exists(DeliveryFileSettings.DLResourcesPath))
            {
                Directory.CreateDirectory(DeliveryFileSettings.DLResourcesPath);
            }
            string retval = DeliveryFileSettings.DLResourcesPath;

            return retval;
        }

        /// <summary>
        /// アセット読み込みのパスを返す
        /// </summary>
        public static string GetAssetBundleRootPath()
        {
            string resourcesPath = GetDLResourcePath();

            StringBuilder stb = new StringBuilder(resourcesPath);
            // For example, a resource path "r" gives "r/AssetBundles".
            stb.Append("/AssetBundles");

            return stb.ToString();
        }

        /// <summary>
        /// 他 MonoBehaviour から呼ばれて始まる処理
        /// </summary>
        public static void Start()
        {
            // AssetBundle関係の古いデータを消す
            DeleteOldAssetBundles();
        }

        /// <summary> ダウンロードした古い AssetBundle を削除する </summary>
        private static void DeleteOldAssetBundles()
        {
            // Deletes one subdirectory of the bundle root with all its contents. Absent
            // directories are skipped, so repeated Start calls do no harm.
            var removeDir = new Action<string>(
                (path_tail) =>
                {
                    var path = GetAssetBundleRootPath() + "/" + path_tail;
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                }
            );

            removeDir("ba");
            removeDir("comment");
            removeDir("pva");
            removeDir("va");
        }

        /// <summary>
        /// ファイルのサフィックスを返す
        /// </summary>
        /// <returns>ファイルサフィックス</returns>
        public static string GetAssetBundleSuffix()
        {
            StringBuilder stb = new StringBuilder(".");
            stb.Append(GetTargetName());
            stb.Append(".unity3d");

            return stb.ToString();
        }

        /// <summary>
        /// 音声リストをデコードして、DecodedFileInfoのリストを返す
        /// </summary>
        /// <param name="in_voice_list">voice_list</param>
        /// <returns>ボイスリストでリストされているファイルに関しての情報を含んだリスト</returns>
        public static List<DecodedFileInfo> DecodeFileList_Default(TextAsset in_voice_list)
        {
            // All spaces and tabs are removed before parsing, including any inside file names,
            // versions or unique names.
            StringBuilder stb = new StringBuilder(in_voice_list.ToString());
            stb.Replace(" ", string.Empty);
            stb.Replace("\t", string.Empty);
            return DecodeFileList(stb);
        }

        /// <summary>
        /// アセットリストをデコードして、DecodedFileInfoのリストを返す
        /// </summary>
        /// <param name="builder">テキストアセット文字列のStringBilder</param>
        /// <returns>ファイルの情報を含んだリスト</returns>
        public static List<DecodedFileInfo> DecodeFileList(StringBuilder builder)
        {
            // 行でリストを分割する
            string file_text = builder.ToString();
            // Lines are split only on '\n', so with "\r\n" line ends the '\r' stays on the last
            // field of each line, whether that is the version or the unique name.
            string[] file_list = file_text.Split('\n');


            List<DecodedFileInfo> retval = new List<DecodedFileInfo>();

            // ターゲット指定のサフィックスを返す
            string SUFFIX = Functions.GetAssetBundleSuffix();

            foreach (var line in file_list)
            {
                if (string.IsNullOrEmpty(line))
                {
                    // 空行は無視
                    continue;
                }

                // 指定フォーマットは AssetBundleのファイル名,バージョン,UNIQUE_NAME
                // ここではcsv 分割して取得.
                var line_split = line.Split(',');

                // バージョン文字列が足りない場合は無視
                if (line_split.Length < 2)
                {
                    // A line without a comma is dropped; for example, "voice03" adds nothing.
                    continue;
                }

                // Worked example: "voice01,3" gives Filename "voice01.Android.unity3d", version
                // "3" and an empty unique name; "voice02,4,x,y" keeps "x" and ignores "y".
                if (line_split.Length < 3)
                {
                    // 3つ目が指定されていない場合はUNIQUE_NAMEは string.Empty
                    retval.Add(new DecodedFileInfo(line_split[0] + SUFFIX, line_split[1], string.Empty));
                }
                else
                {
                    // 3つとも指定されているとき
                    retval.Add(new DecodedFileInfo(line_split[0] + SUFFIX, line_split[1], line_split[2]));
                }
            }

            // 形成したリストを返す
            return retval;
        }

        /// <summary>
        /// ダウンロードの必要があるかどうか
        /// </summary>
        /// <returns><c>true</c>, 必要がある時, <c>false</c>.</returns>
        public static bool IsNeedDownload(AssetDownloadList in_asset_dl_list)
        {
            // Only the summed size decides, so missing files listed with size 0 never make a
            // download necessary.
            if (GetTotalFileSizeToDownload(in_asset_dl_list) > 0)
            {
                return true;
            }

            return false;
        }//bool IsNeedDownload(


        /// <summary>
        /// ダウンロードが必要なファイルの総量を算出して返す
        /// </summary>
        /// <param name="in_asset_dl_list">ファイル一覧</param>
        /// <returns>ダウンロードが必要なファイルの総量(byte)</returns>
        public static int GetTotalFileSizeToDownload(AssetDownloadList in_asset_dl_list)
        {

            // A null list means nothing to download.
            if (in_asset_dl_list == null)
            {
                return 0;
            }

            int retval = 0;

            foreach (var item in in_asset_dl_list.DownloadInfoList)
            {
                // The local path is LocaPath + "/" + FileName, and only existence is checked, not
                // size, so any file present at that path counts as downloaded.
                string local_file_path = string.Format("{0}/{1}", item.LocaPath, item.FileName);
                if (!File.Exists(local_file_path))
                {
                    // ファイルがローカルにない場合のみ計算する
                    retval += item.FileSize;
                }

            }

            return retval;
        }//int GetTotalFileSizeToDownload(

        /// <summary>
        /// ローカルに存在するダウンロード済みファイルをリストから消す
        /// </summary>
        /// <param name="in_asset_dl_list">ダウンロードリスト</param>
        /// <returns>ローカルに存在しないファイルだけ出来たダウンロードリスト</returns>
        public static AssetDownloadList RemoveDownloadedFiles(AssetDownloadList in_asset_dl_list)
        {
            // A null input yields an empty list rather than null.
            if (in_asset_dl_list == null)
            {
                return new AssetDownloadList(new List<AssetDownloadList.DownloadInfo>());
            }

            // Entries keep their input order; the DownloadInfo objects are shared with the input,
            // and only the list is new.
            var retval = new List<AssetDownloadList.DownloadInfo>();

            foreach (var info in in_asset_dl_list.DownloadInfoList)
            {
                string local_file_path = string.Format("{0}/{1}", info.LocaPath, info.FileName);
                if (!File.Exists(local_file_path))
                {
                    // ローカルに存在しない時だけリストに加える
                    retval.Add(info);
                }
            }

            return new AssetDownloadList(retval);
        }
    }
}
