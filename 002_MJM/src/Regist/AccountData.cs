/*
 * Holds saved login credentials in two optional slots, AutoRegistData (issued by the app) and
 * ManualRegistData (created on an external site), plus a RememberMe flag. RegistData turns one
 * slot into a Hashtable with MakeJsonHashtable and rebuilds it with its Hashtable constructor, so
 * both sides must use the same four keys. A slot counts as enabled only when it exists and its
 * last certification succeeded. GetValidRegistData returns the enabled slot, preferring the manual
 * one. GetRegistData falls back to whichever slot exists.
 */
using System;
using System.Collections;

using MJM;

namespace Regist
{
    /// <summary>
    /// アカウント情報
    /// </summary>
    public class AccountData
    {

        /// <summary>
        /// アカウント種別
        /// </summary>
        public enum AccountType
        {
            /// <summary>
            /// MJM_ID is the fallback type. The constructors choose it when the source is null, or
            /// when the stored Type text is empty or cannot be parsed.
            /// </summary>
            MJM_ID,     //!< @brief 麻雀格闘倶楽部ID
            DORBETOR_ID,    //!< @brief セガID
        }

        /// <summary>
        /// 登録データ情報
        /// </summary>
        public class RegistData
        {
            /// <summary>
            /// ログインID (セガID or 麻雀格闘倶楽部ID)
            /// </summary>
            public string LoginID { get; set; }
            /// <summary>
            /// パスワード
            /// </summary>
            public string Password { get; set; }
            /// <summary>
            /// 最後に登録チェックしたか
            /// </summary>
            public bool IsLastCertifyOK { get; set; }
            /// <summary>
            /// 認証タイプ
            /// </summary>
            public AccountType Type { get; set; }

            /// <summary>
            /// jsonのハッシュテーブルからのコンストラクタ
            /// </summary>
            /// <param name="json">jsonのハッシュテーブル（Deserialize後のHashtable）</param>
            public RegistData( Hashtable json )
            {
                // A null table gives empty strings rather than nulls for the ID and password, the
                // same state as a null copy source.
                if ( json == null )
                {
                    LoginID = string.Empty;
                    Password = string.Empty;
                    IsLastCertifyOK = false;
                    Type = AccountType.MJM_ID;
                }
                else
                {
                    // The login ID is stored under the key "MJM-ID" even for DORBETOR_ID accounts;
                    // MakeJsonHashtable writes the same key, so both must change together.
                    LoginID = JSONUtil.GetStringFromJSON( json, "MJM-ID" );
                    Password = JSONUtil.GetStringFromJSON( json, "Password" );
                    IsLastCertifyOK = JSONUtil.GetBooleanFromJSON( json, "IsLastCertifyOK" );
                    // Type is read through JSONUtil.NoExeption, unlike the three keys above. An
                    // empty or null result drops to the MJM_ID default instead of reaching
                    // Enum.Parse.
                    string typeStr = JSONUtil.NoExeption.GetStringFromJSON( json, "Type" );

                    if ( string.IsNullOrEmpty( typeStr ) )
                    {
                        Type = AccountType.MJM_ID;
                    }
                    else
                    {
                        try
                        {
                            // Enum.Parse reads back the member name that MakeJsonHashtable stores,
                            // so "DORBETOR_ID" round-trips. The match is case-sensitive, so
                            // "dorbetor_id" throws and the catch picks MJM_ID. Numeric text such
                            // as "1" is also accepted and maps to DORBETOR_ID.
                            Type = (AccountType)Enum.Parse( typeof( AccountType ), typeStr );
                        }
                        catch
                        {
                            Type = AccountType.MJM_ID;
                        }
                    }
                }
            }

            /// <summary>
            /// Copies each field. A null source gives the same empty-string state as a null
            /// Hashtable.
            /// </summary>
            public RegistData( RegistData src )
            {
                if ( src == null )
                {
                    LoginID = string.Empty;
                    Password = string.Empty;
                    IsLastCertifyOK = false;
                    Type = AccountType.MJM_ID;
                    return;
                }

                LoginID = src.LoginID;
                Password = src.Password;
                IsLastCertifyOK = src.IsLastCertifyOK;
                Type = src.Type;
            }

            /// <summary>
            /// Unlike the other two constructors, this one leaves LoginID and Password null.
            /// IsLastCertifyOK stays false and Type stays MJM_ID, the enum's zero value.
            /// </summary>
            public RegistData()
            {
            }

            /// <summary>
            /// ハッシュテーブルを作成する (just json)
            /// </summary>
            /// <returns>given format hashtable (not open <MJM-ID> <Password>)</returns>
            public Hashtable MakeJsonHashtable()
            {
                // The keys must match those read by the Hashtable constructor. Type is stored as
                // its name string so that Enum.Parse can restore it.
                Hashtable keychainJson = new Hashtable();

                keychainJson.Add( "MJM-ID", LoginID );
                keychainJson.Add( "Password", Password );
                // Stored as a boolean, not a string, so the reader uses GetBooleanFromJSON for it.
                keychainJson.Add( "IsLastCertifyOK", IsLastCertifyOK );
                keychainJson.Add( "Type", Type.ToString() );

                return keychainJson;
            }
        }


        /// <summary>
        /// セーブ＆ロード全体に関わるデータ
        /// </summary>
        public bool RememberMe { get; set; }


        /// <summary>
        /// アプリから発行されたアカウント情報
        /// </summary>
        public RegistData AutoRegistData { get; set; }
        /// <summary>
        /// 外部サイトから作成されたアカウント情報
        /// </summary>
        public RegistData ManualRegistData { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AccountData()
        {

        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="src"></param>
        public AccountData( AccountData src )
        {
            // src must be non-null. Each present slot is duplicated through the RegistData copy
            // constructor, so changing the copy's slots leaves the source unchanged. A null slot
            // stays null rather than becoming an empty RegistData.
            if ( src.AutoRegistData != null )
            {
                AutoRegistData = new RegistData( src.AutoRegistData );
            }

            if ( src.ManualRegistData != null )
            {
                ManualRegistData = new RegistData( src.ManualRegistData );
            }

            RememberMe = src.RememberMe;
        }

        /// <summary>
        /// 現在の条件に合致するRegistDataを返す (自動・手動両方OKだったら手動取る)
        /// </summary>
        /// <returns>given RegistData</returns>
		public RegistData GetValidRegistData()
		{
			// Manual wins when both slots are certified. Manual true with Auto true returns
			// ManualRegistData. Manual false with Auto true returns AutoRegistData.
			if (IsManualRegistDataEnable())
			{
				return ManualRegistData;
			}

			if ( IsAutoRegistDataEnable())
			{
				return AutoRegistData;
			}
			
			// Reached when neither slot both exists and has IsLastCertifyOK set.
			return null;
		}

        /// <summary>
        /// 使われるかわからないRegistDataを返す
        /// </summary>
        /// <returns></returns>
		public RegistData GetRegistData()
		{
			RegistData data = GetValidRegistData();
			if ( data == null )
			{
				// No slot is certified, so this returns whichever slot exists, still preferring
				// manual. The result is null only when both slots are null.
				data = (ManualRegistData == null) ? AutoRegistData : ManualRegistData;
			}
			return data;
		}

		public bool IsManualRegistDataEnable()
		{
			// Both this check and IsAutoRegistDataEnable require the slot to be present and its
			// last certification to have succeeded.
			return (ManualRegistData != null && ManualRegistData.IsLastCertifyOK );
		}

		public bool IsAutoRegistDataEnable()
		{
			return (AutoRegistData != null && AutoRegistData.IsLastCertifyOK);
		}
    }
}
