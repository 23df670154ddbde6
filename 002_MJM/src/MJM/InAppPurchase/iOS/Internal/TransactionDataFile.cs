/*
 * Keeps a Hashtable of purchase transaction data keyed by transaction ID, loaded from and saved to
 * a reserved local storage file. Read must run first: it always leaves a table, which is empty
 * when the file is missing or unreadable. HasData, the indexer and Remove use that table without a
 * null check.
 */
using System;
using System.Collections;

namespace MJM.InAppPurchase.iOS.Internal
{
	/// <summary>
	/// 課金トランザクションについて管理するファイルを表す. 
	/// </summary>
	public class TransactionDataFile
	{
		Hashtable data;

		public TransactionDataFile ()
		{
		}

		/// <summary>
		/// ファイルが存在するかどうか.
		/// </summary>
		public bool IsExist ()
		{
			// Any exception while checking counts as no file.
			try{
							return LocalStorage.Exist (LocalStorage.ReserveFile.IAPTransaction);
					} catch  {
							return false;
					}
		}

		/// <summary>
		/// ファイルを読み込みます．自分で判断しましょう．
		/// </summary>
		public void Read ()
		{
			StateMachine.Util.IAPLog.Write ("TransactionDataFile : 読み込み開始");
			data = null;
			try{
					if (IsExist()) {
						StateMachine.Util.IAPLog.Write ("TransactionDataFile : ファイル発見");
						data = LocalStorage.Read (LocalStorage.ReserveFile.IAPTransaction);
					}
			}catch( Exception e){
				StateMachine.Util.IAPLog.Write ("TransactionDataFile : 読み込み中に例外発生\n" + e);
				data = null;
			}
			if (data == null) {
				StateMachine.Util.IAPLog.Write ("TransactionDataFile : 読み込めなかったので空データ生成");
				data = new Hashtable() ;
			}
		}
		
		public void Write()
		{
			// Write failures are swallowed, so a failed save goes unreported and the in-memory
			// table stays unchanged.
			try{
				LocalStorage.Write (LocalStorage.ReserveFile.IAPTransaction, data);
			}catch{
			}
		}

		/// <summary>
		/// 指定したデータがファイル内に存在するかどうか
		/// </summary>
		/// <returns><c>true</c>, if data exists, <c>false</c> if not</returns>
		/// <param name="transactionID">Transaction I.</param>
		public bool HasData (TransactionID transactionID)
		{
			return data.ContainsKey (transactionID.ID);
		}

		/// <summary>
		/// インデクサです．
		/// </summary>
		/// <returns>指定したトランザクションに関連づけられているデータ</returns>
		/// <param name="tid">Tid.</param>
		public string this [TransactionID tid] {
			get{
				// Returns null when the ID is absent or its value is not a string.
				return data[tid.ID] as string;
			}
			set{
				// Hashtable.Add throws when the ID is already present, so an entry must be removed
				// before it can be set again.
				data.Add (tid.ID, value);
			}
		}

		/// <summary>
		/// (用途が)終わったトランザクションのファイルから削除する．
		/// </summary>
		/// <param name="transactionID">Transaction I.</param>
		public void Remove (TransactionID transactionID)
		{
			if (data.ContainsKey (transactionID.ID)) {
				data.Remove (transactionID.ID);
			}
		}

		public string ReservedMJMIDForPurchase
		{
			get{
				// The reserved ID lives in the same table as the transactions under the key
				// "reservedID", so Write saves it with them.
				if( data != null) return JSONUtil.NoExeption.GetStringFromJSON( data, "reservedID");
				else return null;
			}
			set{
				if( data != null)  data[ "reservedID"] = value;
			}
		}
	}
}
