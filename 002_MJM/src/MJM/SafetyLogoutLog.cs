/*
 * Saves emergency-logout details to a local file whose name is built from the SpAPI argument id,
 * so each id has one file, and lets callers read or delete that file. Write stores a fresh table
 * of text fields. WriteBin adds blocks of integer data, as hex strings, to the same table under
 * numbered keys and keeps a call counter in "ctr".
 */
namespace MJM {
    using System;
    using System.Collections;

    /// <summary>緊急ログアウト情報のクラス</summary>
    public static class SafetyLogoutLog {
        private static string makeFileName() {
            var arg_id = BribeVex.SpAPI.get_arg_id();
            var file_name = "sll" + arg_id + ".bin";
            return file_name;
        }

        /// <summary>
        /// Returns false only when LocalStorage.Write throws. The session, revision and MAC lookups
        /// run before the try, so their exceptions reach the caller.
        /// </summary>
        public static bool Write(string place, string reason, string etc, string scene) {
            var hash = new Hashtable();
            var time = DateTime.Now;

            // STRを保存
            var file_name = makeFileName();

            // アカウント認証続行中(SESSIONが有効中)は、UniqueIDも保存する
            var uniqueID = string.Empty;
            if (MJM.Network.NetworkSessionManager.sessionData != null) {
                uniqueID = MJM.Network.NetworkSessionManager.sessionData.UniqueID;
            }
            hash.Add("uniqueID", uniqueID);

            hash.Add("time", time.ToString("yyyy-MM-dd HH:mm:ss"));

            hash.Add("place", place ?? string.Empty);
            hash.Add("reason", reason ?? string.Empty);
            hash.Add("etc", etc ?? string.Empty);
            hash.Add("scene", scene ?? string.Empty);
            hash.Add("rev", PrjConfig.Revision);
            hash.Add("mac", Device.MACAddressPlugin.GetAddr().ToString());

            try {
                LocalStorage.Write(file_name, hash);
                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// data must hold at least leng items. With index 0, each call after the first stores its
        /// block under the next counter value: stored 0 gives ctr 1, and so on. When the stored
        /// value is 16, ctr becomes 17 and the method returns true without writing, so at most 17
        /// blocks (0 to 16) are kept.
        /// </summary>
        public static bool WriteBin(string place, string reason, string etc, int[] data, int leng, int index) {
            var hash = new Hashtable();

            var time = DateTime.Now;
            // STRを保存
            var file_name = makeFileName();

            // アカウント認証続行中(SESSIONが有効中)は、UniqueIDも保存する
            var uniqueID = string.Empty;
			if(MJM.Network.NetworkSessionManager.sessionData != null) {
				uniqueID = MJM.Network.NetworkSessionManager.sessionData.UniqueID;
			}

			// データ書き込み回数制御
			int ctr = 0;
			if (LocalStorage.Exist( file_name )) {
				hash = LocalStorage.Read( file_name );
				int _work;
				// If an existing file has no "ctr" entry, ctr stays 0.
				if( Int32.TryParse( Convert.ToString( hash["ctr"] ), out _work ) ) {
					ctr = _work + 1;
					if( index == 0 ) {
						if( ctr > 16 ) {
							BribeVex.SpAPI.swrDebugPrint("Limit!!");
							return true;
						}
					}
				}
			} else {
				hash.Add("uniqueID", uniqueID);
				hash.Add("time", time.ToString("yyyy-MM-dd HH:mm:ss"));
				hash.Add("place", place ?? string.Empty);
				hash.Add("reason", reason ?? string.Empty);
				hash.Add("etc", etc ?? string.Empty);
				hash.Add("rev", PrjConfig.Revision);
				hash.Add("mac", Device.MACAddressPlugin.GetAddr().ToString());
				hash.Add("ctr", "0");
			}
			BribeVex.SpAPI.swrDebugPrint( string.Format("ctr={0}", ctr) );
			hash["ctr"] = ctr.ToString();

			// A nonzero index replaces the counter as the key prefix. The whole write is skipped
			// once a "999-000" entry exists.
			if( index != 0 ) {
				if( hash.ContainsKey("999-000") ) {
					BribeVex.SpAPI.swrDebugPrint("999 is Exist!!");
					return true;
				}
				ctr = index;
			}
			for( int i=0; i<leng; i++ ) {
	            // Keys pad the counter to width 3 with spaces and the item number to three digits,
	            // and values are uppercase hex: ctr 5, i 2 and value 255 give "  5-002" = "FF".
	            // Hashtable.Add throws if the key is already present, and this happens outside the
	            // try.
	            hash.Add(String.Format("{0,3}-{1:000}" ,ctr, i), data[i].ToString("X"));
			}

            try {
                LocalStorage.Write(file_name, hash);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public static Hashtable Read() {
            Hashtable hash = null;
            var file_name = makeFileName();

            if (LocalStorage.Exist(file_name)) {
                hash = new Hashtable();
                hash = LocalStorage.Read(file_name);
            }

            return hash;
        }

        public static void Delete() {
            var file_name = makeFileName();

            if (LocalStorage.Exist(file_name)) {
                LocalStorage.Delete(file_name);
            }
        }
    }
}
