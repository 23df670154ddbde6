/*
 * Writes AccountData to the keychain as one JSON object in the layout AccountFileReader.Load
 * parses, and erases stored account data.
 */
using System;
using System.Collections;


using JSON = MJM.JSONUtil;
using LS = MJM.LocalStorage;

using MJM;

namespace Regist
{
	public class AccountFileWriter
	{
		public AccountFileWriter()
		{
		}

		/// <summary>
		/// AccountDataが持つ情報を保存する（キーチェーンアクセス）
		/// </summary>
		/// <param name="data">保存する情報</param>
		public void Save( AccountData data )
		{
			try
			{
				Hashtable rootjson = new Hashtable();
				// Null slots are left out rather than written, so the reader leaves them null.
				if (data.AutoRegistData != null)
				{
					rootjson["AutoRegistData"] = data.AutoRegistData.MakeJsonHashtable();
				}

				if ( data.ManualRegistData != null )
				{
					rootjson["ManualRegistData"] = data.ManualRegistData.MakeJsonHashtable();
				}

				rootjson["RememberMe"] = data.RememberMe;

				MJM.Keychain.Save(NewJSON.JsonEncode(rootjson));
			}
			catch ( Exception exc )
			{
				throw exc;
			}
		}


		/// <summary>
		/// 登録削除
		/// </summary>
		public void Delete()
		{
			// Empty keychain text is what Load treats as no account. Any legacy file is removed as
			// well.
			MJM.Keychain.Save(string.Empty);

			if ( LS.Exist( RegistSettings.RegistDataFilePath ) )
			{
				LS.Delete( RegistSettings.RegistDataFilePath );
			}
		}
	}
}
