/*
 * Checks downloaded files against their file-list entries. ValidateLocalFiles reads the header
 * list JSON once, takes its "Addon" table, and runs validateLocalFile on each entry, returning one
 * status per entry in input order. A missing file is NotFound. A file whose byte sum differs from
 * the recorded checksum is CheckSumError and is renamed with '.crp'. An add-on archive missing
 * from the Addon table is HeaderIsLost.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MJM.Delivery;


namespace DLFileList
{
	/// <summary>
	/// DLFileInformationの情報をもとにダウンロード済みファイルの検査を行え機能です。
	/// </summary>
	public class Validation
	{
		#region Structures

		/// <summary>
		/// 検査レベル
		/// </summary>
		public enum CheckLevel
		{
			FullCheck,

			/// <summary>
			/// Skips the checksum and goes straight to the header check.
			/// </summary>
			SkipCrcCheck,
		}

		/// <summary>
		/// 検査条件
		/// </summary>
		public enum ValidateStatus
		{
			Ok,

			CheckSumError,

			NotFound,
			
			HeaderIsLost,
		}

		public class ValidatedDLFileInfo
		{
			public readonly ValidateStatus Status;

			public readonly DLFileInformation Info;

			public ValidatedDLFileInfo(ValidateStatus status , DLFileInformation info)
			{
				Status = status;
				Info = info;
			}
		}

		#endregion


		#region Constructors
		#endregion


		#region Public Method

		/// <summary>
		/// ローカルファイルの検査を行います。
		/// </summary>
		/// <param name="level">検査レベル</param>
		/// <param name="infoList">ダウンロードファイルリスト情報</param>
		/// <returns>検査結果の情報</returns>
		public static List<ValidatedDLFileInfo> ValidateLocalFiles(CheckLevel level, List<DLFileInformation> infoList)
		{
			List<ValidatedDLFileInfo> validatedList = new List<ValidatedDLFileInfo>();
			Hashtable headerListJSON_AddonRoot = null;

			Hashtable rootHashTable = DeliveryFileUtil.ReadHeaderListJSON();
			if (rootHashTable != null) {
				// If the JSON cannot be read, the table stays null, and every add-on archive that
				// reaches the header check becomes HeaderIsLost.
				headerListJSON_AddonRoot = MJM.JSONUtil.NoExeption.GetTableFromJSON(rootHashTable, "Addon");
			}

			foreach (DLFileInformation info in infoList)
			{
				ValidateStatus status = validateLocalFile(level, info, headerListJSON_AddonRoot);
				validatedList.Add(new ValidatedDLFileInfo(status, info));
			}

			return validatedList;
		}

		/// <summary>
		/// ローカルファイルの検査を行います。
		/// </summary>
		/// <param name="level">検査レベル</param>
		/// <param name="info">ダウンロードファイルリスト情報</param>
		/// <param name="headerListJSON_AddonRoot">/Addon/headeListJSONのルートHashtable</param>
		private static ValidateStatus validateLocalFile(CheckLevel level, DLFileInformation info, Hashtable headerListJSON_AddonRoot)
		{
			ValidateStatus status = ValidateStatus.Ok;

			if (!File.Exists(info.LocalFullPath))
			{
				status = ValidateStatus.NotFound;
			}
			else
			{
				bool doHeaderCheck = false;
				// crc検査
				{
					if (level == CheckLevel.SkipCrcCheck)
					{
						doHeaderCheck = true;
					}
					else
					{
						ulong crc = getCrc(info.LocalFullPath);
						if (crc == info.Data.Checksum)
						{
							doHeaderCheck = true;
						}
						else
						{
							status = ValidateStatus.CheckSumError;
							Util.WriteLogAndAddPlayLog(string.Format("crc err: ({0}-{1}) {2}", crc, info.Data.Checksum, info.LocalFullPath));

							// 壊れているファイルは名を変えて削除しない状態にします。
							string to = Util.DeliveryAddonPathToCorruptedFilePath(info.LocalFullPath);
							// File.Move throws if the destination exists, so an older .crp is
							// deleted first; the failed file is renamed, not deleted.
							if (File.Exists(to)) { File.Delete(to); }
							File.Move(info.LocalFullPath, to);
						}
					}
				}

				// ヘッダーファイルが実体にふくまれているかのチェック
				if ( doHeaderCheck )
				{
					// Only add-on archives need a header entry (their header.json, recorded when they
					// are fetched); Delivery files and asset bundles pass once the checksum passes.
					if ( info.Data.FileType == FileType.Addon && info.ContentType == DLFileInformation.Content.Addon )
					{
						Hashtable _hlJSON = headerListJSON_AddonRoot;
						if ( _hlJSON == null )
						{
							status = ValidateStatus.HeaderIsLost;
						}
						else
						{
							if ( !_hlJSON.ContainsKey( info.LocalFileName ) )
							{
								status = ValidateStatus.HeaderIsLost;
							}
						}
					}
				}
			}

			return status;
		}

		/// <summary>
		/// crcを取得します。
		/// </summary>
		/// <param name="filname">ファイル名</param>
		/// <returns>crc値</returns>
		private static ulong getCrc(string filname)
		{
			FileStream st = new FileStream(filname, FileMode.Open, FileAccess.Read);
			BinaryReader br = new BinaryReader(st);
			ulong crc = 0;
			
			int bitPos = 0;
			while (true)
			{
				// Reads in blocks of up to 1024 bytes; an empty result marks the end of the file.
				// bitPos carries across blocks.
				byte[] bytes = new byte[1024];
				bytes = br.ReadBytes(bytes.Length);
				if (bytes.Length == 0)
				{
					break;
				}
				
				foreach (byte b in bytes)
				{
					// Each byte is shifted by 0, 8, … 56 bits in turn and added, wrapping on ulong
					// overflow; the ninth byte starts again at 0. Example: bytes 01 02 give 1 +
					// 512 = 513.
					crc += (ulong)b << bitPos;
					bitPos = (bitPos + 8) % 64;
				}
			}
			
			br.Close();
			st.Close();
			st.Dispose();
			
			return crc;
		}

		#endregion
	}
}
