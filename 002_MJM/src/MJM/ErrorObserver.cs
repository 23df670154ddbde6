/*
 * Records error numbers reported through ISphingoErrorTypeObserver, per login ID, and backs them
 * up to the local file /eob.bin. Each login keeps a history queue trimmed to the newest 50
 * records. PrepareUpload moves that history into a staging queue and marks the login as uploading;
 * after that, ClearUploaded discards the staged records or RestoreUpload merges them back ahead of
 * newer ones. Save writes the history, the staging queues and the uploading flags together. Load
 * replaces the current state with the saved one, or with an empty state when the file is missing
 * or unreadable.
 */
using BribeVex;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MJM
{
	public static class ErrorObserver
	{
		private static readonly string BackupFilePath = "/eob.bin";

		/// <summary>
		/// Replaced by Load, so references taken from SphingoErrorNoObserver before a Load point to
		/// the previous instance.
		/// </summary>
		private static ErrorObserverImpl impl = new ErrorObserverImpl();

		public static ISphingoErrorTypeObserver SphingoErrorNoObserver { get { return impl; } }

		public static bool Save()
		{
			Hashtable all_data = new Hashtable();
			// All of the observer's data sits under this one key, which Load reads back.
			all_data["SphingoErrorNoArray"] = impl.GetSaveData();

			try
			{
				LocalStorage.Write(BackupFilePath, all_data);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static bool Load()
		{
			// The state is reset first, so a missing file or a failed import leaves the observer
			// empty rather than holding earlier records.
			impl = new ErrorObserverImpl();

			try
			{
				if (LocalStorage.Exist(BackupFilePath))
				{
					bool import_success = false;

					Hashtable hash = LocalStorage.Read(BackupFilePath);
					// The result is simply impl.Load's result, which is false when the saved table
					// lacks the key.
					import_success |= impl.Load(JSONUtil.NoExeption.GetTableFromJSON(hash, "SphingoErrorNoArray"));
					return import_success;
				}
				return false;
			}
			catch
			{
				// A backup that fails to read or parse is deleted and the state is reset, so the
				// next Load finds no file.
				RemoveBackup();
				impl = new ErrorObserverImpl();
				return false;
			}
		}

		public static bool RemoveBackup()
		{
			try
			{
				if (LocalStorage.Exist(BackupFilePath))
				{
					LocalStorage.Delete(BackupFilePath);
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		private class ErrorObserverImpl : ISphingoErrorTypeObserver
		{
			/// <summary>
			/// One error report; GameStartTime is saved as yyyy-MM-dd HH:mm:ss text and parsed back
			/// on load, so anything finer than a second is lost.
			/// </summary>
			private struct SphingoErrorData
			{
				public DateTime GameStartTime;
				public uint MatchID;
				public int ErrorNo;
				public SpAPI.ErrorType ErrorType;
			}

			/// <summary>
			/// Upper bound for each login's history queue, applied in Add and RestoreUpload.
			/// </summary>
			private static int MaxCount = 50;
			private Dictionary<string, Queue<SphingoErrorData>> sphingoErrorDataList = new Dictionary<string, Queue<SphingoErrorData>>();
			/// <summary>
			/// Records moved out by PrepareUpload, held until ClearUploaded drops them or
			/// RestoreUpload returns them to the history.
			/// </summary>
			private Dictionary<string, Queue<SphingoErrorData>> prepareUploadList = new Dictionary<string, Queue<SphingoErrorData>>();
			/// <summary>
			/// Set true by PrepareUpload and false by ClearUploaded or RestoreUpload, and saved and
			/// loaded with the queues.
			/// </summary>
			private Dictionary<string, bool> isUploading = new Dictionary<string, bool>();

			public ErrorObserverImpl()
			{ }

			void ISphingoErrorTypeObserver.Add(string loginID, DateTime gameStartTime, uint matchID, int errorNo, SpAPI.ErrorType errorType)
			{
				if (!sphingoErrorDataList.ContainsKey(loginID))
				{
					sphingoErrorDataList[loginID] = new Queue<SphingoErrorData>();
				}
				sphingoErrorDataList[loginID].Enqueue(new SphingoErrorData
				{
					GameStartTime = gameStartTime,
					MatchID = matchID,
					ErrorNo = errorNo,
					ErrorType = errorType,
				});

				// Drops the oldest records first, so the 51st Add for a login removes that login's
				// first record.
				while (sphingoErrorDataList[loginID].Count > MaxCount)
				{
					sphingoErrorDataList[loginID].Dequeue();
				}
			}

			/// <summary>
			/// Serializes only the history queue, not staged records; after PrepareUpload the
			/// history is empty, so text built then holds only errors added since.
			/// </summary>
			string ISphingoErrorTypeObserver.GetUploadJSONText(string loginID)
			{
				if (!sphingoErrorDataList.ContainsKey(loginID))
				{
					sphingoErrorDataList[loginID] = new Queue<SphingoErrorData>();
				}

				var array = new ArrayList();
				foreach (var data in sphingoErrorDataList[loginID])
				{
					array.Add(new Hashtable
					{
						{"GameStartTime", data.GameStartTime.ToString("yyyy-MM-dd HH:mm:ss")},
						{"MatchID", data.MatchID},
						{"ErrorNo", data.ErrorNo},
						{"ErrorType", (int)data.ErrorType},
					});
				}
				return global::NewJSON.JsonEncode(array);
			}

			void ISphingoErrorTypeObserver.PrepareUpload(string loginID)
			{
				if (!prepareUploadList.ContainsKey(loginID))
				{
					prepareUploadList[loginID] = new Queue<SphingoErrorData>();
				}
				if (!sphingoErrorDataList.ContainsKey(loginID))
				{
					sphingoErrorDataList[loginID] = new Queue<SphingoErrorData>();
				}
				// Appends the whole history behind anything already staged and leaves the history
				// empty; a second PrepareUpload without ClearUploaded or RestoreUpload adds to the
				// same staging queue.
				while (sphingoErrorDataList[loginID].Count > 0)
				{
					prepareUploadList[loginID].Enqueue(sphingoErrorDataList[loginID].Dequeue());
				}
				isUploading[loginID] = true;
			}

			void ISphingoErrorTypeObserver.ClearUploaded(string loginID)
			{
				// Indexes prepareUploadList directly, so PrepareUpload must have run for this
				// login first.
				prepareUploadList[loginID].Clear();
				isUploading[loginID] = false;
			}

			/// <summary>
			/// Like ClearUploaded, this needs both queues for the login to exist, which
			/// PrepareUpload guarantees.
			/// </summary>
			void ISphingoErrorTypeObserver.RestoreUpload(string loginID)
			{
				// Staged records go first and newer history after, and the front is trimmed, so
				// the newest 50 survive; e.g. 40 staged plus 20 new makes 60, and the 10 oldest
				// staged records are dropped.
				Queue<SphingoErrorData> tmp = new Queue<SphingoErrorData>(MaxCount + 1);
				while (prepareUploadList[loginID].Count > 0)
				{
					tmp.Enqueue(prepareUploadList[loginID].Dequeue());
				}

				while (sphingoErrorDataList[loginID].Count > 0)
				{
					tmp.Enqueue(sphingoErrorDataList[loginID].Dequeue());
				}

				while (tmp.Count > MaxCount)
				{
					tmp.Dequeue();
				}
				sphingoErrorDataList[loginID] = tmp;
				isUploading[loginID] = false;
			}

			/// <summary>
			/// Builds three tables keyed by login ID, stored under history, prepare_upload and
			/// is_uploading, with records in the same field layout as the upload text.
			/// </summary>
			public Hashtable GetSaveData()
			{
				Func<Queue<SphingoErrorData>, ArrayList> convertToArray = (q) =>
				{
					var array = new ArrayList();
					foreach (var data in q)
					{
						array.Add(new Hashtable
						{
							{"GameStartTime", data.GameStartTime.ToString("yyyy-MM-dd HH:mm:ss")},
							{"MatchID", data.MatchID},
							{"ErrorNo", data.ErrorNo},
							{"ErrorType", (int)data.ErrorType},
						});
					}
					return array;
				};

				var hash = new Hashtable();
				{ // sphingoErrorDataList;
					var subhash = new Hashtable();
					foreach (string loginID in sphingoErrorDataList.Keys)
					{
						subhash[loginID] = convertToArray(sphingoErrorDataList[loginID]);
					}
					hash["history"] = subhash;
				}
				{ // prepareUploadList;
					var subhash = new Hashtable();
					foreach (string loginID in prepareUploadList.Keys)
					{
						subhash[loginID] = convertToArray(prepareUploadList[loginID]);
					}
					hash["prepare_upload"] = subhash;
				}
				{ // isUploading;
					var subhash = new Hashtable();
					foreach (string loginID in isUploading.Keys)
					{
						subhash[loginID] = isUploading[loginID];
					}
					hash["is_uploading"] = subhash;
				}
				return hash;
			}

			/// <summary>
			/// Rebuilds all three maps from a table made by GetSaveData; non-string keys are
			/// skipped, and a missing section leaves its map empty.
			/// </summary>
			public bool Load(Hashtable hash)
			{
				if (hash == null)
				{
					return false;
				}

				Func<ArrayList, Queue<SphingoErrorData>> convertToQueue = (array) =>
				{
					var q = new Queue<SphingoErrorData>();
					if (array != null)
					{
						// Each element must be a Hashtable or the foreach cast throws; a
						// GameStartTime that DateTime.Parse rejects also throws, and either
						// exception reaches the catch in ErrorObserver.Load.
						foreach (Hashtable datahash in array)
						{
							var data = new SphingoErrorData
							{
								GameStartTime = DateTime.Parse(JSONUtil.GetStringFromJSON(datahash, "GameStartTime")),
								MatchID = (uint)JSONUtil.GetNumberFromJSON(datahash, "MatchID"),
								ErrorNo = (int)JSONUtil.GetNumberFromJSON(datahash, "ErrorNo"),
								ErrorType = (SpAPI.ErrorType)(int)JSONUtil.GetNumberFromJSON(datahash, "ErrorType"),
							};
							q.Enqueue(data);
						}
					}
					return q;
				};

				sphingoErrorDataList = new Dictionary<string, Queue<SphingoErrorData>>();
				{ // sphingoErrorDataList;
					var subhash = JSONUtil.NoExeption.GetTableFromJSON(hash, "history");
					if (subhash != null)
					{
						foreach (object obj in subhash.Keys)
						{
							string loginID = obj as string;
							if (loginID == null)
							{
								continue;
							}
							sphingoErrorDataList[loginID] = convertToQueue(JSONUtil.NoExeption.GetArrayFromJSON(subhash, loginID));
						}
					}
				}

				prepareUploadList = new Dictionary<string, Queue<SphingoErrorData>>();
				{ // prepareUploadList;
					var subhash = JSONUtil.NoExeption.GetTableFromJSON(hash, "prepare_upload");
					if (subhash != null)
					{
						foreach (object obj in subhash.Keys)
						{
							string loginID = obj as string;
							if (loginID == null)
							{
								continue;
							}
							prepareUploadList[loginID] = convertToQueue(JSONUtil.NoExeption.GetArrayFromJSON(subhash, loginID));
						}
					}
				}
				isUploading = new Dictionary<string, bool>();
				{ // isUploading;
					var subhash = JSONUtil.NoExeption.GetTableFromJSON(hash, "is_uploading");
					if (subhash != null)
					{
						foreach (object obj in subhash.Keys)
						{
							string loginID = obj as string;
							if (loginID == null)
							{
								continue;
							}
							// A null result loads as false.
							isUploading[loginID] = (JSONUtil.NoExeption.GetBooleanFromJSON(subhash, loginID) ?? false);
						}
					}
				}

				return true;
			}
		}
	}
}
