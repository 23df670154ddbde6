/*
 * Turns a native string pointer into a managed string, returning null for a zero pointer instead
 * of calling the marshaller.
 */
using System;
using System.Runtime.InteropServices;

// ユーティリティ
	
namespace CriAtomDebugDetail
{
	public class Utility
	{
		public Utility() { }
		
		static public string PtrToStringAutoOrNull(System.IntPtr stringPtr)
        {
            return ((stringPtr != System.IntPtr.Zero) ? Marshal.PtrToStringAuto(stringPtr) : null);
        }
	}
	
	}
