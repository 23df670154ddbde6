/*
 * Static facade over local file storage. Path-based calls create a fresh LocalStorageDefault on
 * every call. ReserveFile-based calls look up a file name and fixed size in fileInfoList and use
 * LocalStorageDefaultFixedSize with that size. Setup must succeed first: it creates each missing
 * reserve file at its fixed size and sets IsReserveFileReady. Until then, every ReserveFile
 * overload throws InvalidOperationException. WriteReadableFormat uses a separate readable-format
 * writer instead.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Prj;

using MJM.LocalStorageInternal;

namespace MJM
{
	public static class LocalStorage
	{
		/// <summary>
		/// Maps each ReserveFile to its file name and fixed size. Every enum value needs an entry
		/// here, or lookups throw KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<ReserveFile,Prj.Tuple<string,Size>> fileInfoList;
		
		static LocalStorage()
		{
			var dic = new Dictionary<ReserveFile,Prj.Tuple<string,Size>>();
			dic.Add( ReserveFile.PlayerSeedCounter, TupleUtil.Make( "psc.bin", Size._128Byte ) );
			dic.Add( ReserveFile.IAPTransaction, TupleUtil.Make( "iap_transaction", Size._128Byte ) );
			fileInfoList = dic;
		}

		/* private */

		private static ILoacalStorage createImpl()
		{
			// A new instance per call, so this class keeps no storage object between calls.
			return new LocalStorageDefault();
		}

		private static ILoacalStorage createImpl( long fixedSize )
		{
			return new LocalStorageDefaultFixedSize( fixedSize );
		}

		/* public interface */

		// 使用容量予約ファイルの作成が完了したらtrue
		public static bool IsReserveFileReady
		{
			get;
			private set;
		}

		/// <summary>
		/// 使用容量予約ファイルの作成(ゲーム開始時に一回呼べばいい)
		/// </summary>
		public static bool Setup()
		{
			// Any exception makes Setup return false and leaves IsReserveFileReady unchanged.
			try
			{
				// LocalStorageのファイル生成
				var reserveFiles = Enum.GetValues( typeof( ReserveFile ) ) as ReserveFile[];

				foreach ( var f in reserveFiles )
				{
					// Existing files are not recreated, so calling Setup again keeps their
					// contents.
					if ( !Exist( fileInfoList[f].Item1 ) )
					{
						LocalStorageDefaultFixedSize.CreateEmpty( ( long )fileInfoList[f].Item2, fileInfoList[f].Item1 );
					}
				}

				IsReserveFileReady = true;

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 予約容量ファイルが占める容量の合計値
		/// </summary>
		public static long GetTotalReserveFileSize()
		{
			// Adds up the configured sizes whether or not the files exist. With two 128-byte
			// entries, the total is 256.
			var reserveFiles = Enum.GetValues( typeof( ReserveFile ) ) as ReserveFile[];

			long size = 0;

			foreach ( var f in reserveFiles )
			{
				size += ( long )fileInfoList[f].Item2;
			}

			return size;
		}


		/// <summary>
		/// 特定のファイルが存在するかのチェック
		/// </summary>
		public static bool Exist( string filePath )
		{
			return createImpl().Exist( filePath );
		}

		/// <summary>
		/// 予約容量ファイルが存在するかのチェック
		/// </summary>
		public static bool Exist( ReserveFile file )
		{
			if ( !IsReserveFileReady )
			{
				throw new System.InvalidOperationException( "reserve file not ready" );
			}

			// Passes the same fixed size that Setup used to create this file.
			var p = fileInfoList[file];

			return createImpl( ( long )p.Item2 ).Exist( p.Item1 );
		}


		/// <summary>
		/// ファイルに書き出し
		/// </summary>
		public static void Write( string filePath, Hashtable saveData )
		{
			createImpl().Write( filePath, saveData );
		}

		/// <summary>
		/// ファイルに書き出し(予約容量ファイル)
		/// </summary>
		public static void Write( ReserveFile file, Hashtable saveData )
		{
			if ( !IsReserveFileReady )
			{
				throw new System.InvalidOperationException( "reserve file not ready" );
			}

			var p = fileInfoList[file];

			createImpl( ( long )p.Item2 ).Write( p.Item1, saveData );
		}

		/// <summary>
		/// ファイルに書き出し(人間が読める形のデータフォーマット)
		/// </summary>
		public static void WriteReadableFormat( string filePath, Hashtable saveData )
		{
			new LocalStorageDefaultReadable().Write( filePath, saveData );
		}


		/// <summary>
		/// ファイルから読み込み
		/// </summary>
		public static Hashtable Read( string filePath )
		{
			return createImpl().Read( filePath );
		}

		/// <summary>
		/// ファイルから読み込み(予約容量ファイル)
		/// </summary>
		public static Hashtable Read( ReserveFile file )
		{
			if ( !IsReserveFileReady )
			{
				throw new System.InvalidOperationException( "reserve file not ready" );
			}

			var p = fileInfoList[file];

			return createImpl( ( long )p.Item2 ).Read( p.Item1 );
		}

		/// <summary>
		/// 指定位置から読み込み
		/// </summary>	
		public static Hashtable ReadFromFullPath( string fullPath )
		{
			return createImpl().ReadFromFullPath( fullPath );
		}


		/// <summary>
		/// ファイルを削除
		/// </summary>
		public static void Delete( string filePath )
		{
			createImpl().Delete( filePath );
		}

		/// <summary>
		/// ファイルを削除(予約容量ファイル)
		/// </summary>
		public static void Delete( ReserveFile file )
		{
			if ( !IsReserveFileReady )
			{
				throw new System.InvalidOperationException( "reserve file not ready" );
			}

			var p = fileInfoList[file];

			createImpl( ( long )p.Item2 ).Delete( p.Item1 );
		}
		
		/// <summary>
		/// Each value is a size in bytes, cast to long where it is used.
		/// </summary>
		public enum Size : long
		{
			_128Byte		= 128L,
			_256Byte		= 256L,
			_4KB			= 4096L,
			_8KB			= 8192L,
		}

		public enum ReserveFile
		{
			PlayerSeedCounter,
			IAPTransaction
		}
	}
}
