/*
 * Static helpers that compute the URLs and local paths of download file lists, build request and
 * dialog-setting objects for the downloaders, and format sizes and progress for dialogs. Path
 * helpers compose from DeliveryFileSettings, AssetBundleUtil roots and Defines names, inserting
 * '/' between parts. Request builders turn delivery and event download lists into per-file
 * requests. The id-based builders map a Defines.FileListID to its file list path or dialog text
 * and return null for ids they do not handle. Messages go to the play log; WriteLog is kept only
 * in builds defining USE_DEBUG_LOG.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MJM.Delivery;
using MJM.Event;
using MJM.SystemUI;
using UnityEngine;


namespace DLFileList
{
	/// <summary>
	/// ダウンロードファイルリストのユーティリティ。
	/// </summary>
	public static class Util
	{
		#region Properties

		#endregion


		#region Public Method
		
		/// <summary>
		/// ダウンロード用のサーバーのディレクトリ名を取得します。
		/// </summary>
		/// <param name="url">対象のURL。</param>
		/// <returns>ディレクトリ名。</returns>
		/// <example>
		/// GetWebDirectoryName("http://files.example/abc/def/ghi/jkl.txt") == "http://files.example/abc/def/ghi"
		/// </example>
		public static string GetWebDirectoryName(string url)
		{
			// Path.GetFileName returns the text after the last slash; removing '/' plus that name
			// leaves the directory part.
			string fileName = Path.GetFileName( url );
			string dirName = url.Replace( string.Format( "/{0}", fileName ), string.Empty );
			
			return dirName;
		}

		
		/// <summary>
		/// ダウンロード用のサーバーの第一階層のURLを取得します。
		/// </summary>
		/// <param name="version">バージョン文字列</param>
		/// <returns>第一階層のURL</returns>
		/// <example>
		/// var addonRootURL = GetAddonRootURL();
		/// </example>
		public static string GetAddonRootURL( string version = null )
		{
			// With no version, the configured URL is returned without trailing slashes. With a
			// version, the version is appended to the URL as stored, so any separator must already
			// be there. Example: "base/" gives "base", and with "v2" gives "base/v2".
			if ( string.IsNullOrEmpty( version ) )
			{
				return MJM.Delivery.DeliveryFileSettings.DLAddonURL.TrimEnd(new char[]{'/'});
			}
			return MJM.Delivery.DeliveryFileSettings.DLAddonURL + version;
		}

		/// <summary>
		/// ダウンロード用のオンラインアドオンディレクトリからファイルリストのURLを取得します。
		/// </summary>
		public static string GetOnlineAddonDLFileListURL()
		{
			// URL form: DLAddonURL plus FILELIST_ROOT, then '/' and the online addon list name.
			return getAddonDLFileListURL() + "/" + getOnlineAddonDLFileListName();
		}
		
		/// <summary>
		/// ダウンロード用のオンラインファイルリストのフルパスを取得します。
		/// </summary>
		/// <returns>ダウンロード用のオンラインファイルリストのフルパス</returns>
		public static string GetOnlineAddonDLFileListFullPath()
		{
			// Local counterpart of the URL above, rooted in the Addon folder under the DL resource
			// path.
			return getAddonDLFileListPath() + "/" + getOnlineAddonDLFileListName();
		}

		/// <summary>
		/// アセットのファイルリストが格納されているパスを取得します。
		/// </summary>
		public static string GetAssetDLFileListPath()
		{
			return MJM.AssetBundleUtil.Functions.GetAssetBundleRootPath() + "/" + Defines.FILELIST_ROOT;
		}
		
		/// <summary>
		/// アセットのファイル名を取得します。
		/// </summary>
		/// <param name="fileListType">ファイルリストの種類。</param>
		/// <returns>アセットのファイル名</returns>
		public static string GetAssetDLFileListName(DLFileListReceiver.AssetFileListType fileListType)
		{
			string assetFileListName = string.Empty;
			// An unknown type leaves the base name empty, giving '.<target>.txt'.
			switch (fileListType)
			{
			case DLFileListReceiver.AssetFileListType.Bundle:
				assetFileListName = Defines.ASSET_FILELIST_NAME_BUNDLE;
				break;
			case DLFileListReceiver.AssetFileListType.Bgm:
				assetFileListName = Defines.ASSET_FILELIST_NAME_BGM;
				break;
			case DLFileListReceiver.AssetFileListType.Commentary:
				assetFileListName = Defines.ASSET_FILELIST_NAME_COMMENTARY;
				break;
			default:
				break;
			}

			// Example: Bgm gives ASSET_FILELIST_NAME_BGM, a dot, the AssetBundleUtil target name,
			// then '.txt'.
			string targetName = string.Format("{0}.{1}.txt", assetFileListName, MJM.AssetBundleUtil.Functions.GetTargetName());

			return targetName;
		}

		/// <summary>
		/// アセットのファイルリストのフルパスを取得します。
		/// </summary>
		/// <param name="fileListType">ファイルリストの種類。</param>
		/// <returns>アセットのファイルリストのフルパス</returns>
		public static string GetAssetDLFileListFullPath(DLFileListReceiver.AssetFileListType fileListType)
		{
			return GetAssetDLFileListPath() + "/" + GetAssetDLFileListName(fileListType);
		}
		
		/// <summary>
		/// deliveryのアドオンのファイルパスからファイルリストのファイルパスを取得するのに使います。
		/// </summary>
		/// <param name="addonFilePath">アドオンのファイルパス。</param>
		/// <returns>ファイルリストのファイルパス。</returns>
		public static string DeliveryAddonPathToFileListPath(string addonFilePath)
		{
			// The file list sits next to the add-on, with '.txt' appended to its full name; for
			// example 'x.zip' becomes 'x.zip.txt'.
			return addonFilePath + ".txt";
		}
		
		/// <summary>
		/// deliveryのアドオンのファイルパスから破損ファイルのファイルパスを取得するのに使います。
		/// </summary>
		/// <param name="addonFilePath">アドオンのファイルパス。</param>
		/// <returns>破損ファイルのファイルパス。</returns>
		public static string DeliveryAddonPathToCorruptedFilePath(string addonFilePath)
		{
			// A corrupted file keeps its name with '.crp' appended; Validation moves files that
			// fail the checksum to this path.
			return addonFilePath + ".crp";
		}

		/// <summary>
		/// デリバリー用のファイルリストDL情報のリストを作ります。
		/// </summary>
		/// <returns>デリバリー用のファイルリストDL情報のリスト。</returns>
		public static List< DLFileListDownloader.ReqArgs > CreateDeliveryFileListReqArgs()
		{
			// Delivery and event lists are each added only when available, and every request built
			// from them allows errors.
			List< DLFileListDownloader.ReqArgs > reqList = new List< DLFileListDownloader.ReqArgs >();

			// デリバリー
			if (GlobalSceneManager.HasValidDeliveryDownloadList == true)
			{
				// Delivery file-list requests are created with errors allowed.
				reqList.AddRange(createDeliveryFileListReqArgsInner(GlobalSceneManager.DeliveryDownloadList, true));
			}

			// イベント
			if (EventManager.IsGetEventInfoFailed == false)
			{
				reqList.AddRange(createDeliveryFileListReqArgsInner(EventManager.CreateDownloadList(), true));
			}

			return reqList;
		}

		private static List< DLFileListDownloader.ReqArgs > createDeliveryFileListReqArgsInner(DownloadList dl_list, bool is_error_allowed = false)
		{
			List< DLFileListDownloader.ReqArgs > reqList = new List< DLFileListDownloader.ReqArgs >();
			DownloadFileData[] dl_files = dl_list.GetDownloadFiles();

			foreach (DownloadFileData file in dl_files)
			{
				// The list is fetched from the add-on URL plus '.txt' and saved under the delivery
				// base path with only its file name, so entries with the same file name share one
				// local path.
				string urlToFileList  = DeliveryAddonPathToFileListPath(file.URL);
				string pathToFileList = DeliveryFileSettings.Delivery.BasePath + "/" + Path.GetFileName(urlToFileList);

				reqList.Add(new DLFileListDownloader.ReqArgs(urlToFileList, pathToFileList, is_error_allowed));
			}

			return reqList;         
		}

		/// <summary>
		/// デリバリー用のファイルリストDL情報のリストを作ります。
		/// </summary>
		/// <returns>デリバリー用のファイルリストDL情報のリスト。</returns>
		public static List< DLFileListResourceDownloader.ReqArgs > CreateDeliveryResourceReqArgs()
		{
			// Same sources as CreateDeliveryFileListReqArgs, but producing resource requests that
			// point at the same local paths the file-list requests use.
			List< DLFileListResourceDownloader.ReqArgs > reqList = new List< DLFileListResourceDownloader.ReqArgs >();

			// デリバリー
			if (GlobalSceneManager.HasValidDeliveryDownloadList == true)
			{
				DownloadList dl_list = GlobalSceneManager.DeliveryDownloadList;
				reqList.AddRange(createDeliveryResourceReqArgsInner(dl_list));
			}

			// イベント
			if (EventManager.IsGetEventInfoFailed == false)
			{
				DownloadList dl_list = EventManager.CreateDownloadList();
				reqList.AddRange(createDeliveryResourceReqArgsInner(dl_list));
			}

			return reqList;
		}

		private static List< DLFileListResourceDownloader.ReqArgs > createDeliveryResourceReqArgsInner(DownloadList dl_list)
		{
			List< DLFileListResourceDownloader.ReqArgs > reqList = new List< DLFileListResourceDownloader.ReqArgs >();
			DownloadFileData[] dl_files = dl_list.GetDownloadFiles();

			foreach (DownloadFileData file in dl_files)
			{
                                // Only the file name of the derived list URL is used, to rebuild
                                // the same local path as the file-list request.
                                string urlToFileList  = DeliveryAddonPathToFileListPath(file.URL);
				string pathToFileList = DeliveryFileSettings.Delivery.BasePath + "/" + Path.GetFileName(urlToFileList);

				// Every entry, whether from the delivery list or the event list, is tagged
				// EventAddon with FileType.Delivery and errors allowed.
				reqList.Add(new DLFileListResourceDownloader.ReqArgs(Defines.FileListID.EventAddon, pathToFileList,  MJM.Delivery.FileType.Delivery, true));
			}

			return reqList;         
		}
		
		/// <summary>
		/// ローカル保存用のファイル情報一覧を作ります。
		/// </summary>
		/// <param name="fileListID">ファイルリストのID。</param>
		/// <param name="isErrorAllowed">エラー許可フラグ。</param>
		/// <param name="dataList">ダウンロードファイルリストのデータ一覧。</param>
		/// <returns>ローカル保存用のファイル情報一覧。</returns>
		public static List< DLFileInformation > CreateDLFileInformationList(Defines.FileListID fileListID, bool isErrorAllowed, List< DLFileData > dataList)
		{
			// Each data item gets one information object with the given id and error flag; an
			// empty input gives an empty list.
			List< DLFileInformation > infoList = new List< DLFileInformation >();
			foreach (DLFileData data in dataList)
			{
				infoList.Add(new DLFileInformation(fileListID, isErrorAllowed, data));
			}
			return infoList;
		}

		/// <summary>
		/// 表示用のファイルサイズを取得します。
		/// </summary>
		/// <param name="totalSize">byte単位のサイズ。</param>
		/// <param name="kbSize">kb単位のサイズ。</param>
		/// <param name="mbSize">mb単位のサイズ。</param>
		private static void getViewSize(long totalSize, out float kbSize, out float mbSize)
		{
			// Binary units: 1 KB is 1024 bytes and 1 MB is 1024 KB.
			kbSize = totalSize / 1024f;
			mbSize = kbSize / 1024f;
		}

		/// <summary>
		/// 表示用のファイルサイズ文字を取得します。
		/// </summary>
		/// <param name="totalSize">byte単位のサイズ。</param>
		/// <returns>表示用のファイルサイズ文字</returns>
		public static string GetViewSizeStr(long totalSize)
		{
			float kbSize, mbSize;
			getViewSize(totalSize, out kbSize, out mbSize);
			
			string viewSizeStr;
			// The first unit whose value is above 0.1 is used. Example: 2,097,152 bytes is 2048 KB
			// and 2 MB, shown as '2.0 MB'. 500 bytes is about 0.49 KB, shown as '0.5 KB'. 100
			// bytes is under 0.1 KB and falls through to bytes.
			if ( mbSize > 0.1f )
			{
				viewSizeStr = mbSize.ToString("N1") + " MB";
			}
			else if ( kbSize > 0.1f )
			{
				viewSizeStr = kbSize.ToString("N1") + " KB";
			}
			else
			{
				// Byte counts use the 'N' format, which adds group separators and the culture's
				// decimal digits.
				viewSizeStr = totalSize.ToString("N") + " B";
			}
			
			return viewSizeStr;
		}

		/// <summary>
		/// 通信料メッセージを表示するかどうかを判断します。
		/// </summary>
		/// <param name="totalSize">byte単位のサイズ。</param>
		/// <returns>true:表示する、false:表示しない</returns>
		public static bool IsDispWifiMessage(long totalSize)
		{
			float kbSize, mbSize;
			getViewSize(totalSize, out kbSize, out mbSize);
			// The message is shown from 50 MB upward, i.e. from 52,428,800 bytes.
			if ( mbSize < 50f )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ダイアログのメッセージを作ります。
		/// </summary>
		/// <param name="totalCount">総カウント数</param>
		/// <param name="currentNum">現在の番号</param>
		/// <param name="progress">プログレス(0.0f～1.0f)</param>
		/// <param name="isDispProgress">プログレスを表示するかどうか</param>
		/// <returns>ダイアログのメッセージ</returns>
		public static string CreateMessage(int totalCount, int currentNum, float progress, bool isDispProgress)
		{
			const string downloadMessage = "ファイルをダウンロードしています。";

			string message = downloadMessage;
			// A percentage is added only when totalCount is positive and display is requested.
			if (0 < totalCount && isDispProgress)
			{
				float progressPercent = progress * 100f;
				// Any positive progress shows at least 0.1％, so 0.0004 (0.04 percent) does not
				// appear as 0.0％; zero stays 0.0％.
				if ( progressPercent > 0 ) { progressPercent = Mathf.Max(0.1f, progressPercent); }
				message += string.Format("\n{0:f1}％", progressPercent );
			}

			return message;
		}

		/// <summary>
		/// ダイアログのメッセージを作ります。
		/// </summary>
		/// <returns>ダイアログのメッセージ</returns>
		public static string CreateMessage()
		{
			// Without counts, the message is the plain download text with no percentage.
			return CreateMessage(0, 0, 0.0f, false);
		}

		/// <summary>
		/// 指定BGMアイテムIDの一覧からダウンロード情報を取得します
		/// </summary>
		public static List<DLFileInformation> ListupDownloadBgmInformation(List<DLFileInformation> src_list, List< uint > item_id_list)
		{
			var return_list = new List<DLFileInformation>();

			foreach (var info in src_list)
			{
				bool is_add = false;

				string filePath;
				// Entries that resolve as header-list files are kept regardless of item ids.
				if (info.TryGetLocalFullPathAsHeaderList(out filePath))
				{
					is_add = true;
				}
				else
				{
					var item_id = Sound.BgmItemUtil.GetBgmUniqueName(info.LocalFileName);
					foreach (var bgm_item_id in item_id_list)
					{
						// Ids are compared as decimal strings against the unique name taken from
						// the local file name; for example 305 matches "305". An empty id list
						// keeps only header-list entries.
						if (string.Format("{0}",bgm_item_id) == item_id)
						{
							is_add = true;
							break;
						}
					}
				}

				if (is_add)
				{
					return_list.Add(info);
				}
			}

			return return_list;
		}

                public static DLFileListResourceDownloader.ReqArgs CreateDLFileListResourceDownloaderReqArgs(Defines.FileListID id)
		{
			// Only these four ids are mapped, each to an Addon-type request with false as the last
			// argument; any other id, EventAddon included, returns null.
			switch (id)
			{
			case Defines.FileListID.OnlineAddon:
				return new DLFileListResourceDownloader.ReqArgs(Defines.FileListID.OnlineAddon, 
                                                                                GetOnlineAddonDLFileListFullPath(),
                                                                                MJM.Delivery.FileType.Addon,
                                                                                false);

                                
			case Defines.FileListID.BundleAssets:
				return new DLFileListResourceDownloader.ReqArgs(Defines.FileListID.BundleAssets, 
                                                                                GetAssetDLFileListFullPath(DLFileListReceiver.AssetFileListType.Bundle),
                                                                                MJM.Delivery.FileType.Addon,
                                                                                false);
                                
                        case Defines.FileListID.BgmAssets:
				return new DLFileListResourceDownloader.ReqArgs(Defines.FileListID.BgmAssets, 
                                                                                GetAssetDLFileListFullPath(DLFileListReceiver.AssetFileListType.Bgm),
                                                                                MJM.Delivery.FileType.Addon,
                                                                                false);

			case Defines.FileListID.CommentaryAssets:
				return new DLFileListResourceDownloader.ReqArgs(Defines.FileListID.CommentaryAssets, 
                                                                                GetAssetDLFileListFullPath(DLFileListReceiver.AssetFileListType.Commentary),
                                                                                MJM.Delivery.FileType.Addon,
                                                                                false);

			default:
				return null;			
			}
		}
		
		public static DLFileListResourceDownloader.DialogSetting CreateDLFileListResourceDownloaderDialogSetting(Defines.FileListID id)
		{
			switch (id)
			{
			case Defines.FileListID.OnlineAddon:
			case Defines.FileListID.BundleAssets:
			case Defines.FileListID.EventAddon:
				// Online addon, bundle and event ids share one dialog setting, whose last text
				// mentions offline-only play.
				return new DLFileListResourceDownloader.DialogSetting(string.Format("{0}を\nダウンロードします。", MJM.MjWords.RESOURCE_NAME_ONLINE),
				                                                      MessageDialog.ButtonType.StartDownload,
				                                                      MessageDialog.ButtonType.Quit,
				                                                      null,
				                                                      null,
				                                                      "オフラインモードのみプレイできます。");

			case Defines.FileListID.BgmAssets:
				return new DLFileListResourceDownloader.DialogSetting(string.Format("{0}を\nダウンロードします。", MJM.MjWords.RESOURCE_NAME_UPDATED),
				                                                      MessageDialog.ButtonType.StartDownload,
				                                                      MessageDialog.ButtonType.Quit,
				                                                      null,
				                                                      null,
				                                                      string.Empty);

			case Defines.FileListID.CommentaryAssets:
				return new DLFileListResourceDownloader.DialogSetting("最新の実況・解説ボイスデータを\nダウンロードします。",
				                                                      MessageDialog.ButtonType.StartDownload,
				                                                      MessageDialog.ButtonType.Quit,
				                                                      null,
				                                                      () => {
									    Config.ConfigSetting configSetting = Config.ConfigWatcher.Load();
									    configSetting.Addon.CommentEnable = Config.AddonEnable.Off;
									    Config.ConfigWatcher.Save(configSetting);
				                                            },
				                                            "実況・解説ボイスが利用できません。");

			default:
				return null;
			}
		}

	        public static DLFileListResourceDownloader.DialogSetting CreateUpdatedDLFileListResourceDownloaderDialogSetting()
	        {
		    // Same content as the BgmAssets case of
		    // CreateDLFileListResourceDownloaderDialogSetting, used for menu update downloads.
		    return new DLFileListResourceDownloader.DialogSetting(string.Format("{0}を\nダウンロードします。", MJM.MjWords.RESOURCE_NAME_UPDATED),
				                                          MessageDialog.ButtonType.StartDownload,
				                                          MessageDialog.ButtonType.Quit,
				                                          null,
				                                          null,
				                                          string.Empty);
		}

		/// <summary>
		/// Calls to this method are removed at compile time unless USE_DEBUG_LOG is defined.
		/// </summary>
		[System.Diagnostics.Conditional("USE_DEBUG_LOG")]
		public static void WriteLog(string message)
		{
		}
		#endregion


		#region Private Method
		
		/// <summary>
		/// アドオンディレクトリのルートパスを取得します。
		/// </summary>
		/// <returns>アドオンディレクトリのルートパス</returns>
		private static string getAddonRootPath()
		{
			return MJM.AssetBundleUtil.Functions.GetDLResourcePath() + "/Addon";
		}

		/// <summary>
		/// ダウンロード用のアドオンファイルリストパスを取得します。
		/// </summary>
		/// <returns>ダウンロード用のアドオンファイルリストパス</returns>
		private static string getAddonDLFileListURL()
		{
			return DeliveryFileSettings.DLAddonURL + Defines.FILELIST_ROOT;
		}

		/// <summary>
		/// ダウンロード用のアドオンファイルリストパスを取得します。
		/// </summary>
		/// <returns>ダウンロード用のアドオンファイルリストパス</returns>
		private static string getAddonDLFileListPath()
		{
			return getAddonRootPath() + "/" + Defines.FILELIST_ROOT;
		}

		/// <summary>
		/// ファイルリスト拡張子を取得します。
		/// </summary>
		private static string getFileListExtension()
		{
			return string.Format("{0}.txt", MJM.AssetBundleUtil.Functions.GetTargetName() );
		}

		/// <summary>
		/// オンラインアドオンのファイルリスト名称を取得します。
		/// </summary>
		private static string getOnlineAddonDLFileListName()
		{
			// Example: ONLINE_ADDON_FILELIST_NAME, its suffix, a dot, then the target name and
			// '.txt'.
			return string.Format("{0}{1}.{2}", Defines.ONLINE_ADDON_FILELIST_NAME, Defines.ONLINE_ADDON_FILELIST_NAME_SUFFIX, getFileListExtension());
		}
		#endregion

		public static void AddPlayLog(string message)
		{
			MJM.PlayLog.AppendLine( "DLFILELIST", message );
		}

		public static void WriteLogAndAddPlayLog(string message)
		{
			// WriteLog may be compiled out, but the play log entry under "DLFILELIST" is still
			// added.
			WriteLog(message);

			AddPlayLog(message);
		}

	}

}
