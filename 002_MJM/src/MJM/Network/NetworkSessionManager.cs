/*
 * Holds the current session in a static property and, on every Set, writes it as JSON under one
 * storage key. LoadLastSessionData reads that JSON back. The three storage functions are bound to
 * PlayerPrefs by default; SetPlayerPrefsDelegate replaces them, and affects only calls made after
 * it runs. Clear drops only the in-memory session and leaves the stored copy in place.
 */
using System.Collections;

namespace MJM.Network {
	/// <summary>
	/// Keeps the current session in memory and persists the last one in PlayerPrefs, or in the
	/// storage given to SetPlayerPrefsDelegate.
	/// </summary>
	public static class NetworkSessionManager {
		/// <summary>
		/// The same key is used for saving and loading, so only the most recent session is kept.
		/// </summary>
		static readonly string SavePrefsKey = "LastSessionData";
		public delegate void SetStringDelegate(string key, string value);
		public delegate bool HasKeyDelegate(string key);
		public delegate string GetStringDelegate(string key);
		/// <summary>
		/// Values are set once through the constructor, since all setters are private.
		/// </summary>
		public class SessionData {
			public SessionData(string loginID, string sessionKey, int userID, int playID, string uniqueID, string mjmID, string settingUpdateTime) {
				this.LoginID = loginID;
				this.SessionKey = sessionKey;
				this.UserID = userID;
				this.PlayID = playID;
				this.UniqueID = uniqueID;
				this.MJMID = mjmID;
				this.SettingUpdateTime = settingUpdateTime;
			}
			//セッションデータ
			public string   LoginID{ get; private set; }
			public string SessionKey{ get; private set; }			
			public int     UserID{ get; private set; }
			public int     PlayID{ get; private set; }
			public string UniqueID{ get; private set; }
			public string    MJMID{ get; private set; }
			public int PlayCount  { get; private set; }
			public string SettingUpdateTime { get; private set; }

			public override string ToString() {
				return ToJSONText(this);
			}
			/// <summary>
			/// Writes the seven constructor values under their property names, which are the same
			/// keys FromJSONText reads back.
			/// </summary>
			public static string ToJSONText(SessionData data)
			{
				var item = new Hashtable();
				item.Add("LoginID", data.LoginID);
				item.Add("SessionKey", data.SessionKey);
				item.Add("UserID", data.UserID);
				item.Add("PlayID", data.PlayID);
				item.Add("UniqueID", data.UniqueID);
				item.Add("MJMID", data.MJMID);
				item.Add("SettingUpdateTime", data.SettingUpdateTime);
				return NewJSON.JsonEncode(item);
			}
			public static SessionData FromJSONText(string text) { 
				// Null text is treated as "{}". A decode result that is not an object gives an
				// empty table, so every field falls back: strings to an empty string and numbers
				// to 0.
				var table = (NewJSON.JsonDecode(text ?? "{}") as Hashtable) ?? new Hashtable();
				string loginID = JSONUtil.NoExeption.GetStringFromJSON(table, "LoginID") ?? string.Empty;
				string sessionKey = JSONUtil.NoExeption.GetStringFromJSON(table, "SessionKey") ?? string.Empty;
				int userID = (int)(JSONUtil.NoExeption.GetNumberFromJSON(table, "UserID") ?? 0);
				int playID = (int)(JSONUtil.NoExeption.GetNumberFromJSON(table, "PlayID") ?? 0);
				string uniqueID = JSONUtil.NoExeption.GetStringFromJSON(table, "UniqueID") ?? string.Empty;
				string mjmID = JSONUtil.NoExeption.GetStringFromJSON(table, "MJMID") ?? string.Empty;
				// SettingUpdateTime has no fallback and may be null.
				string settingUpdateTime = JSONUtil.NoExeption.GetStringFromJSON(table, "SettingUpdateTime");
                return new SessionData(loginID, sessionKey, userID, playID, uniqueID, mjmID, settingUpdateTime);
            }
		}
		public static SessionData sessionData {
			get;
			private set;
		}
		public static void Clear() {
			NetworkSessionManager.sessionData = null;
		}
        /// <summary>
        /// sessionData is assigned before the save. A null argument would throw inside ToJSONText,
        /// which dereferences it, so Clear is the route for dropping the session.
        /// </summary>
        public static void Set(SessionData data)
        {
            NetworkSessionManager.sessionData = data;
            //プレファレンスにセッションデータを保存しておく
            saveLastSessionData(data);
		}
        private static void saveLastSessionData(SessionData data)
        {
            setString(SavePrefsKey, SessionData.ToJSONText(data));
        }
		/// <summary>
		/// Returns null only when the key is absent. Otherwise it always returns a SessionData,
		/// even from empty or malformed stored text.
		/// </summary>
		public static SessionData LoadLastSessionData()
        {
			if(hasKey(SavePrefsKey)) return SessionData.FromJSONText(getString(SavePrefsKey));
            return null;
		}
		/// <summary>
		/// These default to the UnityEngine.PlayerPrefs methods when the class is initialised.
		/// </summary>
		static SetStringDelegate setString = UnityEngine.PlayerPrefs.SetString;
		static HasKeyDelegate hasKey = UnityEngine.PlayerPrefs.HasKey;
		static GetStringDelegate getString = UnityEngine.PlayerPrefs.GetString;
		/// <summary>
		/// All three functions are replaced together without a null check, so passing null makes a
		/// later Set or LoadLastSessionData throw NullReferenceException.
		/// </summary>
		public static void SetPlayerPrefsDelegate(
			SetStringDelegate setStringDelegate,
			HasKeyDelegate hasKeyDelegate,
			GetStringDelegate getStringDelegate
		) {
			setString = setStringDelegate;
			hasKey = hasKeyDelegate;
            getString = getStringDelegate;
		}
	}
}
