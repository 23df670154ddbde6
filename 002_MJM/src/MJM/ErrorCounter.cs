/*
 * Keeps a persistent count for each ErrorType in the local file ecf.bin and reports each
 * occurrence to the application server. Countup reads the stored table or creates a zeroed one,
 * adds one to that error's entry and writes it back, then hands the error to Sender, which
 * throttles the server requests. GetUploadJSONText returns the whole stored table as JSON. Every
 * read and write passes through insertErrorTypeCounter, so the table holds a key for every
 * ErrorType name even when the enum gains members after the file was saved.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using MJM.Network;
using System.Net;

namespace MJM
{

	internal static class ErrorCounter
	{

		public static void Countup(ErrorType type)
		{
			// read returns null if the stored file cannot be read; in that case the count is
			// skipped and only logged, but the error is still sent.
			Hashtable hash = isExist() ? read() : create();
			if (hash != null)
			{
				string key = type.ToString();
				double? value = JSONUtil.NoExeption.GetNumberFromJSON(hash, key);
				// A missing or non-numeric entry counts as 0, so the first occurrence stores 1; a
				// stored 4 becomes 5.
				int count = (value.HasValue ? (int)value.Value : 0) + 1;
				hash[key] = count;
				write(hash);
			}
			else
			{
				UnityEngine.Debug.LogError("ErrorCounter : failed to countup " + type);
			}
			Sender.Send(type);
		}

		public static string GetUploadJSONText()
		{
			// With no file yet, a zeroed table is saved and returned, so the first upload shows
			// every ErrorType with 0.
			if (!isExist())
			{
				var hash = create();
				write(hash);
				return global::NewJSON.JsonEncode(hash);
			}
			try
			{
				return global::NewJSON.JsonEncode(read());
			}
			catch (Exception e)
			{
				var exception_hash = new Hashtable
				{
					{"exception", e.ToString()},
				};
				return global::NewJSON.JsonEncode(exception_hash);
			}
		}

		private const string SaveFileName = "ecf.bin";

		private static bool isExist()
		{
			try
			{
				return LocalStorage.Exist(SaveFileName);
			}
			catch
			{
				return false;
			}
		}

		private static Hashtable read()
		{
			try
			{
				return insertErrorTypeCounter(LocalStorage.Read(SaveFileName));
			}
			catch
			{
				return null;
			}
		}

		private static void write(Hashtable data)
		{
			// Write failures are swallowed, and the caller is not told.
			try
			{
				data = insertErrorTypeCounter(data);
				LocalStorage.Write(SaveFileName, data);
			}
			catch { }
		}

		private static Hashtable create()
		{
			return insertErrorTypeCounter(new Hashtable());
		}

		/// <summary>
		/// Adds a 0 for every ErrorType name the table lacks and leaves existing counts untouched;
		/// it changes and returns the same table.
		/// </summary>
		private static Hashtable insertErrorTypeCounter(Hashtable data)
		{
			var names = Enum.GetNames(typeof(ErrorType));
			foreach (var name in names)
			{
				if (!data.ContainsKey(name))
				{
					data[name] = 0;
				}
			}
			return data;
		}

		private static class Sender
		{
			/// <summary>
			/// Starts at one minute; the same error repeating is sent at 0, 1, 3 and 7 minutes
			/// while the interval grows to 2 and then 4 minutes.
			/// </summary>
			private static readonly TimeSpan defaultSendInterval = new TimeSpan(0, 1, 0);
			private static TimeSpan sendInterval = defaultSendInterval;
			private static DateTime lastSendTime = DateTime.MinValue;
			/// <summary>
			/// The value 0 matches no ErrorType member because the enum starts at 1, so the first
			/// error is treated as a new type.
			/// </summary>
			private static ErrorType lastError = 0;

			public static void Send(ErrorType errorType)
			{
				// Nothing is sent in offline mode or outside the Matching and Game scenes, and
				// these early returns leave the throttle state unchanged.
				if (GameModeUtil.IsOfflineMode()) return;
				var scene_name = SceneManager.GetActiveScene().name;
                if (scene_name != SceneName.Matching.ToString() && scene_name != SceneName.Game.ToString())
                {
                    return;
                }
                if (lastError != errorType) 	// 直前と違うエラーならsendInterval初期化.
                {
                    sendInterval = defaultSendInterval;
                }
                var now = DateTime.Now;
                if (now - lastSendTime < sendInterval)
                {
                    return;	// 連続で送らないように.
                }

                // The response is ignored, and the send time is recorded before the result is
                // known, so a failed request still counts toward the interval.
                ApplicationServerAPI.RequestSendAppError(
                    errorType,
                    (bool stat, HttpStatusCode success) => {/* NOP */ });

                lastSendTime = now;
                if (lastError == errorType) { sendInterval += sendInterval; }  	// 同種のエラーなら送る間隔を2倍/2の累乗に.
                lastError = errorType;
            }
		}

		/// <summary>
		/// Values start at 1; counts are stored by member name, so renaming a member starts a new
		/// counter under the new name.
		/// </summary>
		public enum ErrorType
        {
            [NotLogMessage]
            DisconnectedFromGameServer = 1,
            [NotLogMessage]
            NetStatChanged,
            [NotLogMessage]
            IPAddressChanged,
            [NotLogMessage]
            EmptyBattery,
            [NotLogMessage]
            LowMemory,
            [NotLogMessage]
            Sleep,
        }

	}

} // namespace MJM
