/*
 * Helpers built around the stored header list and the delivery folder. ReadHeaderListJSON loads
 * the header-list JSON from LocalStorage, renames rooted keys under "Addon" to bare file names,
 * and deletes the stored file when reading fails. IsExistDeliveryFile, readAEFileFromDLResources
 * and ReadDeliveryFileHeaders all start from it. readAEFileFromDLResources finds the listed
 * archives that hold a given AE entry, keeps delivery files only if a whitelist allows them, picks
 * one, and opens the tar nested inside it. CreateDownloadList turns category flags into addon
 * downloads, and RemoveUnwantedDeliveryFiles deletes delivery-folder files that match no download
 * entry.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Prj;

namespace MJM.Delivery
{
	internal static class DeliveryFileUtil
	{
		public static DownloadList CreateDownloadList(DeliveryFileSettings.AddonFileCategory cateFlags)
		{
			var dlList = new DownloadList();

			// True when every bit of cate is set in bitFlags: flags with bits 1 and 2 set match
			// the members 1, 2 and 3, and a member with value 0 would always match.
			Func<DeliveryFileSettings.AddonFileCategory, DeliveryFileSettings.AddonFileCategory, bool> flagEqual = (bitFlags, cate) => (bitFlags & cate) == cate;

			List<DeliveryFileSettings.AddonFileCategory> dlCategories = new List<DeliveryFileSettings.AddonFileCategory>();
			var allFlags = (DeliveryFileSettings.AddonFileCategory[])Enum.GetValues(typeof(DeliveryFileSettings.AddonFileCategory));
			foreach (var fl in allFlags)
			{
				if (flagEqual(cateFlags, fl))
				{
					dlCategories.Add(fl);
				}
			}

			foreach (var cat in dlCategories)
			{
				// A file listed under several selected categories is added once, because
				// AddAddonDownloadFile keeps the first entry for each name.
				var dlFiles = DeliveryFileSettings.AddonCategoryFileTable[cat];
				foreach (var file in dlFiles)
				{
					dlList.AddAddonDownloadFile(DeliveryFileSettings.AddonFileDataTable[file]);
				}
			}

			return dlList;
		}


		public static void RemoveUnwantedDeliveryFiles(DownloadList dlList)
		{
			// Without the folder there is nothing to delete.
			if (!System.IO.Directory.Exists(DeliveryFileSettings.Delivery.BasePath))
			{
				return;
			}

			// Addon entries are compared too. A folder file survives if its name equals an entry's
			// name or that name's file-list or corrupted-marker companion from DLFileList.Util;
			// any other file is deleted.
			var filesToDL = dlList.GetDownloadFiles();
			var files = System.IO.Directory.GetFiles(DeliveryFileSettings.Delivery.BasePath);
			foreach (var path in files)
			{
				var finfo = new System.IO.FileInfo(path);
				bool saveConfirmed = false;

				foreach (var dlFile in filesToDL)
				{
					if (finfo.Name == dlFile.Name)
					{
						saveConfirmed = true;
						break;
					}
					if (finfo.Name == DLFileList.Util.DeliveryAddonPathToFileListPath(dlFile.Name))
					{
						saveConfirmed = true;
						break;
					}
					if (finfo.Name == DLFileList.Util.DeliveryAddonPathToCorruptedFilePath(dlFile.Name))
					{
						saveConfirmed = true;
						break;
					}
				}

				if (!saveConfirmed)
				{
					System.IO.File.Delete(path);
				}
			}
		}

		
		public static Prj.Tar.TarFile ReadAEFileFromDLResources(string aeFileSetName)
		{
			return readAEFileFromDLResources(aeFileSetName);
		}

		public static Prj.Tar.TarFile ReadAEFileFromDLResourcesWithDeliveryFileName(string aeFileSetName, string deliveryFileName)
		{
			return readAEFileFromDLResources(aeFileSetName, deliveryFileName);
		}

		/// 指定された配信ファイルは存在するかを調べます。
		public static bool IsExistDeliveryFile(string deliveryFileName)
		{
			// True only when an "Addon" entry keyed exactly deliveryFileName has type Delivery and
			// the file exists in the delivery folder; non-string keys and non-table values are
			// skipped.
			System.Collections.Hashtable headerList = ReadHeaderListJSON();
			if (headerList == null) { return false; }

			System.Collections.Hashtable addonList = JSONUtil.NoExeption.GetTableFromJSON(headerList, "Addon");
			if (addonList == null) { return false; }

			foreach (object key in addonList.Keys)
			{
				if (!(key is string)) { continue; }

				System.Collections.Hashtable json = addonList[key] as System.Collections.Hashtable;
				if (json == null) { continue; }
				
				// A missing or unparsable type counts as Addon, so such entries never pass the
				// Delivery check below.
				FileType type = getFileTypeFromHeader(json);
				// 配信ファイルじゃないならスキップ
				if (type != FileType.Delivery) { continue; }

				// deliveryFileName とファイル名が一致しないならスキップ
				if (deliveryFileName != (string)key) { continue; }

				var filePath = DeliveryFileSettings.Delivery.BasePath + "/" + key;
				if (System.IO.File.Exists(filePath))
				{
					return true;
				}
			}
			return false;
		}

		private static Prj.Tar.TarFile readAEFileFromDLResources(string aeFileSetName, string addonFileName = null)
		{
			// The AE path is matched against each entry's aeFileList and later against tar entry
			// names; the set name "foo" gives "Data/AE/foo.ae".
			string aeFile = "Data/AE/" + aeFileSetName + ".ae";

			System.Collections.Hashtable headerList = ReadHeaderListJSON();
			if (headerList == null) { return null; }

			System.Collections.Hashtable addonList = JSONUtil.NoExeption.GetTableFromJSON(headerList, "Addon");
			if (addonList == null) { return null; }

			List<string> filepaths = new List<string>();
			bool isExistDeliveryFile = false;
			bool isExistStreamingAsset = false;
			foreach (string key in addonList.Keys)
			{
				System.Collections.Hashtable json = addonList[key] as System.Collections.Hashtable;
				if (json != null)
				{
					FileType type = getFileTypeFromHeader(json);

					// Same path rule as DeliveryFileHeader.FullPath.
					string filepath =
							type == FileType.Addon
							? DeliveryFileSettings.Addon.BasePath + "/" + key
							: (type == FileType.Delivery)
								? DeliveryFileSettings.Delivery.BasePath + "/" + key
								: key;

					// お知らせページで見れない配信ファイルは除外
					if (type == FileType.Delivery)
					{
						if (!isAllowedToDispDeliveryFile(key))
						{
							continue;
						}
					}

					string[] ae_fileset = (JSONUtil.GetArrayFromJSON(json, "aeFileList")).ToArray(typeof(string)) as string[];
					if (ae_fileset.Contains(aeFile))
					{
						// Only archives present on disk are kept, and the flags record whether
						// both kinds were found.
						if (System.IO.File.Exists(filepath))
						{
							filepaths.Add(filepath);

							if (type == FileType.Addon)
							{
								isExistStreamingAsset = true;
							}
							else if (type == FileType.Delivery)
							{
								isExistDeliveryFile = true;
							}
						}
					}
				}
			}


			if (filepaths.Count <= 0) { return null; }

			string latest_filepath = null;

			// With an explicit file name, the match is by file name alone; there is no sorting or
			// preference by kind, and no match gives null.
			if (!string.IsNullOrEmpty(addonFileName))
			{
				int i = filepaths.FindIndex((p) => System.IO.Path.GetFileName(p) == addonFileName);
				if (i >= 0)
				{
					latest_filepath = filepaths[i];
				}
				else
				{
					return null;
				}
			}
			else
			{
				// When both kinds hold the AE file, paths containing the addon base path are
				// dropped so a delivery file wins.
				if (isExistDeliveryFile && isExistStreamingAsset)
				{
					filepaths.RemoveAll((p) => p.Contains(DeliveryFileSettings.Addon.BasePath));
				}
				// Sorts by creation time, oldest first, using the sign of the tick difference, so
				// Last() is the newest; of files created at 10:00 and 11:00, the 11:00 one is
				// used.
				filepaths.Sort((lhs, rhs) =>
				{
					var lhs_date = System.IO.File.GetCreationTime(lhs);
					var rhs_date = System.IO.File.GetCreationTime(rhs);
					var d_time = (lhs_date - rhs_date).Ticks;
					return d_time > 0 ? 1 : d_time < 0 ? -1 : 0;
				});

				if (filepaths.Count > 0)
				{
					latest_filepath = filepaths.Last();
				}
			}

			// The matching entry is itself a tar archive and is read a second time. Its FileName
			// becomes the outer path plus "/" and the entry name. If no entry matches, the result
			// is null.
			Prj.Tar.TarFile tar = Prj.Tar.TarFile.Read(latest_filepath);
			foreach (var entry in tar.Entries)
			{
				if (entry.Name == aeFile)
				{
					var tarInTar = Prj.Tar.TarFile.Read(entry.Content);
					tarInTar.FileName = latest_filepath + "/" + entry.Name;
					return tarInTar;
				}
			}

			return null;
		}


		/// <summary>
		/// Null input or an unparsable "type" both fall back to Addon.
		/// </summary>
		private static FileType getFileTypeFromHeader(System.Collections.Hashtable json)
		{
			if (json == null) { return FileType.Addon; }

			try
			{
				return (FileType)Enum.Parse(typeof(FileType), JSONUtil.GetStringFromJSON(json, "type") );
			}
			catch
			{
				// 失敗
				return FileType.Addon;
			}
		}


		/// 未イベント中のファイルのAEをディスパッチすることのないように配信ファイルをホワイトリストでチェックする
		private static bool isAllowedToDispDeliveryFile(string deliveryFileName)
		{
			// Stops at the first whitelist that accepts the name: events, then banners, then the
			// global delivery download list.
			return isAllowedToDispDeliveryFileEvent(deliveryFileName)
					|| isAllowedToDispDeliveryFileBanner(deliveryFileName)
					|| isAllowedToDispDeliveryFileManager(deliveryFileName)
					;
		}

		// イベントホワイトリストで確認
		private static bool isAllowedToDispDeliveryFileEvent(string deliveryFileName)
		{
			// While the event manager is not ready, event announcements allow nothing, even if the
			// name is listed.
			if (!Event.EventManager.IsReady) { return false; }

			var announceList = Event.EventManager.AnnounceDataList;
			if (announceList == null) { return false; }
			
			return announceList.Any((announce) => announce.Name == deliveryFileName);
		}

		// バナーホワイトリストで確認
		private static bool isAllowedToDispDeliveryFileBanner(string deliveryFileName)
		{
			if (Banner.BannerInfoManager.Count <= 0) { return false; }

			var banners = Banner.BannerInfoManager.BannerInfoList;
			return banners.Any((banner) => banner.SaveFileName == deliveryFileName );
		}

		// マネージャー保持リストで確認
		private static bool isAllowedToDispDeliveryFileManager(string deliveryFileName)
		{
			return GlobalSceneManager.DeliveryDownloadList.GetDownloadFiles().Any((file) => file.Name == deliveryFileName);
		}
		
		public static System.Collections.Hashtable ReadHeaderListJSON()
		{
			try
			{
				// An exception here counts as a missing file: it returns null without deleting
				// anything.
				if (LocalStorage.Exist(DeliveryFileSettings.HeaderListFileRelPath) == false)
				{
					// 存在しないならこの時点で読み込み失敗
					return null;
				}
			}
			catch(Exception)
			{
				return null;
			}

			System.Collections.Hashtable result = null;

			// A read that throws or yields null leaves result null, and the finally block then
			// deletes the stored header list.
			try
			{
				result = LocalStorage.Read(DeliveryFileSettings.HeaderListFileRelPath);
				result = absolutePathToRelativePath_for_ver_1_0_13_patch(result);
			}
			catch (Exception) { }
			finally
			{
				if (result == null)
				{
					// 読み込み失敗
					LocalStorage.Delete(DeliveryFileSettings.HeaderListFileRelPath);
				}
			}
			return result;
		}

		/// <summary>
		/// Rewrites each rooted key to its bare file name in place and returns the same table; a
		/// rooted key ending in /x.tar becomes "x.tar". Changes are collected first because a
		/// Hashtable cannot be modified while its keys are enumerated. Two rooted keys with the
		/// same file name end as one entry holding the later value. Errors are logged and the table
		/// is returned as it stands.
		/// </summary>
		private static System.Collections.Hashtable absolutePathToRelativePath_for_ver_1_0_13_patch(System.Collections.Hashtable headerList)
		{
			try
			{
				var addonList = JSONUtil.GetTableFromJSON(headerList, "Addon");
				var keys = addonList.Keys;

				var changeList = new List<Prj.Tuple<string, Prj.Tuple<string ,System.Collections.Hashtable>>>();
				foreach (var key in keys)
				{
					if(System.IO.Path.IsPathRooted((string)key))
					{
						// 絶対パスの場合
						var newKey = System.IO.Path.GetFileName((string)key);

						var value = (System.Collections.Hashtable)addonList[key];
						changeList.Add(TupleUtil.Make(key as string, TupleUtil.Make(newKey, value)));
					}
				}

				foreach (var change in changeList)
				{
					addonList.Remove(change.Item1);
					addonList[change.Item2.Item1] = change.Item2.Item2;
				}
			}
			catch(Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
			}

			return headerList;
		}

		/// <summary>
		/// Entries whose header cannot be built are added as null, so the returned array can
		/// contain null elements.
		/// </summary>
		public static DeliveryFileHeader[] ReadDeliveryFileHeaders()
		{
			var headerList = ReadHeaderListJSON();
			var addonList = JSONUtil.GetTableFromJSON(headerList, "Addon");
			var keys = addonList.Keys;

			var list = new List<DeliveryFileHeader>();
			foreach (var keyName in keys)
			{
				var name = keyName as string;
				if (name == null) { continue; }

				list.Add(DeliveryFileHeader.CreateFromJSONObject(name, JSONUtil.NoExeption.GetTableFromJSON(addonList, name)));
			}
			return list.ToArray();
		}
	}
}
