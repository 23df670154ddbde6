/*
 * Reads AccountData into Data, either from the keychain with Load or from an older JSON file with
 * LoadOldFile. Exist reports whether the last read produced data. Both loaders clear Data first
 * and clear it again on any exception, so a partly parsed result is never left in Data.
 * LoadOldFile deletes the old file once it has been read fully.
 */
using System;
using System.Collections;
using System.IO;

using JSON = MJM.JSONUtil;
using LS = MJM.LocalStorage;

using MJM;

namespace Regist
{
	/// <summary>
	/// ゲーム始動時なのでファイルアクセスはゲーム開始時に制限解除する -> PlayerSave のみの利用
	/// </summary>
	public class AccountFileReader
	{

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AccountFileReader()
		{
		}

		public bool Exist
		{
			// True only after a load that found text and finished without an exception. An empty
			// keychain leaves it false.
			get{ return (Data != null); }
		}
		public AccountData Data
		{
			get; 
			private set;
		}

		/// <summary>
		/// データのLoad (キーチェーンアクセス)
		/// </summary>
		public void Load()
		{
			// Clearing first means a previous result does not survive an empty or failing read.
			clear();

			try
			{
				string accountJSONText = MJM.Keychain.Load();
				// Missing or empty keychain text means no account, not an error; Data stays null.
				if ( string.IsNullOrEmpty( accountJSONText ) ) { return; }

				System.Collections.Hashtable rootjson = NewJSON.JsonDecode( accountJSONText ) as Hashtable;
				if ( rootjson == null )
				{
					// Text that does not decode to a Hashtable, such as an array or a bare number,
					// is thrown here so the catch below resets Data.
					throw new ApplicationException( "Load() : accountJSONText is not json text." );
				}

				Data = new AccountData();

				// Each slot is optional. A missing key leaves the slot null, which AccountData
				// treats as not enabled.
				if ( rootjson.ContainsKey( "AutoRegistData" ) )
				{
					Hashtable autoHash = JSONUtil.GetTableFromJSON( rootjson, "AutoRegistData" );
					Data.AutoRegistData = new AccountData.RegistData( autoHash );
				}

				if ( rootjson.ContainsKey( "ManualRegistData" ) )
				{
					Hashtable manualHash = JSONUtil.GetTableFromJSON( rootjson, "ManualRegistData" );
					Data.ManualRegistData = new AccountData.RegistData( manualHash );
				}

				// If reading RememberMe throws, the catch discards the whole result, including
				// slots already parsed.
				Data.RememberMe = JSONUtil.GetBooleanFromJSON( rootjson, "RememberMe" );
			}
			catch ( Exception )
			{
				clear();
			}
		}


		/// <summary>
		/// 旧ファイルが存在すれば読み込む
		/// </summary>
		public void LoadOldFile()
		{
			clear();

			try
			{
				if ( LS.Exist( RegistSettings.RegistDataFilePath ) )
				{
					Hashtable rootjson = null;

					// Opens the file under Application.persistentDataPath, using the same relative
					// path that LS.Exist checked above.
					using ( System.IO.FileStream stream = new FileStream( UnityEngine.Application.persistentDataPath + "/" + RegistSettings.RegistDataFilePath, FileMode.Open, FileAccess.Read ) )
					using ( StreamReader reader = new StreamReader( stream ) )
					{
						string rootJSONText = reader.ReadToEnd();
						// rootjson is null when the text is not a JSON object. ContainsKey below
						// then throws, and the catch clears Data.
						rootjson = NewJSON.JsonDecode( rootJSONText ) as Hashtable;
					}

					Data = new AccountData();

					if ( rootjson.ContainsKey( "AutoRegistData" ) )
					{
						Hashtable autoHash = JSONUtil.GetTableFromJSON( rootjson, "AutoRegistData" );
						Data.AutoRegistData = new AccountData.RegistData( autoHash );
					}

					if ( rootjson.ContainsKey( "ManualRegistData" ) )
					{
						Hashtable manualHash = JSONUtil.GetTableFromJSON( rootjson, "ManualRegistData" );
						Data.ManualRegistData = new AccountData.RegistData( manualHash );
					}

					Data.RememberMe = JSONUtil.GetBooleanFromJSON( rootjson, "RememberMe" );

					// The old file is deleted only after a complete parse, so a file that fails to
					// parse stays on disk.
					LS.Delete( RegistSettings.RegistDataFilePath );
				}
			}
			catch ( Exception )
			{
				clear();
			}
		}

		/// <summary>
		/// clear collection.
		/// </summary>
		private void clear()
		{
			Data = null;
		}
	}
}
