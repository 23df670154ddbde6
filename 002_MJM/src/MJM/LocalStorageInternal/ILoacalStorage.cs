/*
 * Internal file storage for Hashtables: check, write, read and delete by file path, or read by
 * full path.
 */
using UnityEngine;

using System.Collections;
using MJM;

namespace MJM.LocalStorageInternal
{
	internal interface ILoacalStorage
	{
		bool Exist ( string filePath );
		void Write ( string filePath, Hashtable data );
		Hashtable Read ( string filePath );
		Hashtable ReadFromFullPath ( string fullPath );
		void Delete ( string filePath );
	}
}
