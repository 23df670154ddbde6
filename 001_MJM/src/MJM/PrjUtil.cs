/*
 * Static helpers for a Unity project: element-wise comparison of two-dimensional arrays, deep
 * copies by binary serialization, text and binary logging, debug file saving and loading, XML
 * string serialization with timing, reflection-based enumeration, and call-stack text. LogWriter
 * and DebugSaveLoad both build paths under Application.persistentDataPath with "/" separators and
 * catch file exceptions, so a failed write or read shows only as a missing file or an empty
 * string. SetAwakeTime must run before LogWriter writes anything, because its three directory
 * fields stay null until then.
 */
using System;
using System.IO;

using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

namespace MJM
{
	public static class PrjUtil {
		// 配列同士の比較
		public static bool RectangularArrayEquals<T>(T[,] a, T[,] b) {
			if (null == a && null == b) {
				return true;
			}
			
			if (null == a || null == b) {
				return false;
			}
			
			// Row and column counts must both match before any element is checked, so a 2x3 array
			// and a 3x2 array differ even when they hold the same six values.
			if ((a.GetLength(0) != b.GetLength(0)) || (a.GetLength(1) != b.GetLength(1))) {
				return false;
			}
			
			for (int i = 0; i < a.GetLength(0); i++) {
				for (int j = 0; j < a.GetLength(1); j++) {
					// The Equals of a's element is used, so for reference types a null element in
					// a throws NullReferenceException.
					if (!a[i,j].Equals(b[i,j])) {
						return false;
					}
				}
			}
			return true;
		}
		
        [Obsolete("iPhoneだとJITで動かせないのでBinaryFormatterでランタイムエラーになります")]
		public static T DeepCopy<T>(T source) {
		    object dest = null;		    
		    using (MemoryStream ms = new MemoryStream()) {
		        BinaryFormatter bf = new BinaryFormatter();
		        bf.Serialize(ms, source);
				// Serialize leaves the stream at its end, so rewinding to 0 lets Deserialize read
				// what was just written; every object reachable from source must be serializable.
				ms.Position = 0;
				dest = bf.Deserialize(ms);
			}
		    return (T)dest;
		}
		
		/// <summary>
		/// Writes log files into a tree for each launch: a day folder named yyMMdd, a session
		/// folder named HHmmss inside it, and an append folder that all sessions of that day share.
		/// Files are opened under lockObj, so writers on different threads take turns.
		/// </summary>
		public static class LogWriter {
			private static string todayLogDir;
			private static string currentLogDir;
			private static string appendLogDir;
			
			private static object lockObj = new object();
			
			public static void SetAwakeTime( DateTime awakeTime ) 
			{
				// For a launch at 09:05:03 the session folder is the day folder plus "/090503".
				todayLogDir = string.Format("{0}/{1}", Application.persistentDataPath, awakeTime.ToString("yyMMdd") );
				currentLogDir = string.Format("{0}/{1}", todayLogDir, awakeTime.ToString("HHmmss") );
				appendLogDir = string.Format ("{0}/append", todayLogDir);
			}
			
			public static string LogDirectory { 
				get { 
					return currentLogDir;
				} 
			}
			
			public static void write_log( string filename, string log ) {
				write_log_text( currentLogDir, filename, log, true );
			}
			
			/// <summary>
			/// Without allowOverwrite, an existing file makes the write fail silently and the first
			/// file is kept.
			/// </summary>
			public static void write_log( string filename, byte[] log, bool allowOverwrite = false ) {
				write_log_binary( currentLogDir, filename, log, allowOverwrite );
			}
	
			public static void write_log_append( string filename, string log ) {
				write_log_text( appendLogDir, filename, log, true );
			}
			
			/// <summary>
			/// path is relative to the day folder, not the session folder, so launches on the same
			/// day write into the same place.
			/// </summary>
			public static void write_log( string filename, string log, string path, bool time = true ) {
				string directoryName = string.Format("{0}/{1}", todayLogDir, path);
				write_log_text( directoryName, filename, log, time );
			}
			
			public static void write_log( string filename, byte[] log, string path, bool allowOverwrite = false ) {
				string directoryName = string.Format("{0}/{1}", todayLogDir, path);
				write_log_binary( directoryName, filename, log, allowOverwrite );
			}
			
			/// <summary>
			/// Creates the folder if needed, then appends one line, prefixed with HH:mm:ss.fff and
			/// a space when needWriteTime is set. Any exception drops the line, and that is what
			/// happens to session-folder writes before SetAwakeTime, while the folder name is still
			/// null.
			/// </summary>
			private static void write_log_text( string logDirName, string logFileName, string log, bool needWriteTime ) {
	    		try {
					if ( !Directory.Exists(logDirName) ) {
						Directory.CreateDirectory(logDirName);
					}
					string fileName = string.Format("{0}/{1}", logDirName, logFileName );
					lock(lockObj) {
						bool exist = File.Exists(fileName);
	    				using (StreamWriter sw = new StreamWriter( fileName, exist ) ) {
	    					if (needWriteTime)
	    						sw.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + log);
	    					else
	    						sw.WriteLine(log);
	    				}
					}
				}
				catch( Exception ) {
					return;
				}
			}
			
			private static void write_log_binary( string logDirName, string logFileName, byte[] log, bool allowOverwrite ) {
	    		try {
					if ( !Directory.Exists(logDirName) ) {
						Directory.CreateDirectory(logDirName);
					}
					string fileName = string.Format("{0}/{1}", logDirName, logFileName );
					
					lock(lockObj) {
						// Create truncates an existing file, while CreateNew throws IOException if
						// the file exists, and the catch turns that into a skipped write.
						FileMode fileMode = allowOverwrite ? FileMode.Create : FileMode.CreateNew;
	    				using (FileStream fs = new FileStream( fileName, fileMode, FileAccess.Write ) ) {
							using (BinaryWriter bw = new BinaryWriter(fs)) {
								bw.Write(log);
							}
	    				}
					}
				}
				catch( Exception ) {
					return;
				}
			}
			
		}
				
		/// <summary>
		/// Saves and loads UTF-8 text files in folders relative to persistentDataPath, which is
		/// read once when the class is first used.
		/// </summary>
		public static class DebugSaveLoad {
			
			static readonly string baseDir = Application.persistentDataPath;
			
			public static void SaveFile( string path, string filename, string text ) {
				try {
					string itemPath = baseDir + "/" + path;
					DirectoryInfo itemDir = new DirectoryInfo( itemPath );
					if ( !itemDir.Exists ) {
						itemDir.Create();
					}
					FileInfo fileInfo = new FileInfo( itemPath + "/" + filename );
					StreamWriter sw;
					// CreateText replaces any existing file, and WriteLine adds a line terminator
					// that LoadFile later returns as part of the text.
					sw = fileInfo.CreateText();
					sw.WriteLine( text );
					sw.Close();
					sw.Dispose();
				}
				catch( Exception ) {
				}
			}
			
			public static string LoadFile( string path, string filename ) {
				string retString = string.Empty;
				
				try {
					string readPath = baseDir + "/" + path + "/" + filename;				
					using (FileStream filestream = new FileStream(readPath, FileMode.Open, FileAccess.Read)) {
					    // The buffer holds the whole file; Read may return fewer bytes than asked
					    // for, so the loop advances index until Read returns 0.
					    byte[] retBytes = new byte[filestream.Length];
					    int index = 0, result;
						
					    while ((result = filestream.Read(retBytes, index, retBytes.Length - index)) > 0) {
					        index += result;
						}
					    retString = System.Text.Encoding.UTF8.GetString(retBytes);
					}
				}
				catch( Exception ) {
					// A missing file or any read error yields an empty string, so callers cannot
					// tell it apart from an empty file.
					return retString;
				}
				return retString;
			}
			
			public static bool IsExist( string path, string filename ) {
				string readPath = baseDir + "/" + path + "/" + filename;
				
				var fileInfo = new System.IO.FileInfo(readPath);
			    // FileInfo.Exists is false for a directory, so only a file with that name returns
			    // true.
			    if (fileInfo.Exists)
			    {
			        return true;
			    }
				return false;
			}
			
			public static string[] GetFileNames( string path ) {
				// Returns bare file names without the folder part; a missing folder or a listing
				// error gives an empty array.
				string dirPath = baseDir + "/" + path + "/";
				if (!Directory.Exists(dirPath)) {
					return new string[0];
				}
				
				string[] filePaths = new string[0];
				try {
					filePaths = Directory.GetFiles(dirPath);
				}
				catch( Exception ) {
					return new string[0];
				}
				
				List<string> retStringList = new List<string>();
				foreach( string filePath in filePaths ) {
					string fileName = string.Empty;
					try {
						fileName = Path.GetFileName(filePath);
					}
					catch( Exception ) {
						continue;
					}
					
					retStringList.Add( fileName );
				}
				
				return retStringList.ToArray();
			}
		}
		
		/// <summary>
		/// Converts values of the type parameter, named Type here so that it hides System.Type
		/// inside the class, to and from XML text. It records in real seconds how long the last
		/// call in each direction took; both timings stay -1 until then and are left out of the
		/// XML.
		/// </summary>
		public class XmlsSerializeString<Type> {
			public string date = string.Empty;
			
			[XmlIgnoreAttribute]
			public float SerializeTime = -1f;
			[XmlIgnoreAttribute]
			public float DeSerializeTime = -1f;
			
			public XmlsSerializeString() {}
			
			public string GetSerializeString( Type param ) {
				float startTime = Time.realtimeSinceStartup;
				XmlSerializer ser = new XmlSerializer(typeof(Type));
				
				if ( null == ser ) {
					return string.Empty;
				}
				
				string retString = string.Empty;
				using (MemoryStream ms = new MemoryStream()) {
					ser.Serialize(ms, param);
					// The serializer writes UTF-8 with a byte-order mark, which is dropped so
					// DeserializeString gets the text as given.
					retString = System.Text.Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length).TrimStart('\uFEFF');
				}
				
				float endTime = Time.realtimeSinceStartup;
				SerializeTime = endTime - startTime;
				
				return retString;
			}
			
			public Type DeserializeString( string xmlString ) {
				float startTime = Time.realtimeSinceStartup;
				
				XmlSerializer ser = new XmlSerializer(typeof(Type));
				
				XmlReaderSettings settings = new XmlReaderSettings();
				// With no resolver, the reader does not fetch external resources that the document
				// refers to.
				settings.XmlResolver = null;
				
				Type param;
				using (StringReader sr = new StringReader(xmlString))
				using (XmlReader reader = XmlReader.Create(sr, settings)) {
					// Malformed XML throws out of this method, and DeSerializeTime keeps its
					// previous value.
					param = (Type)ser.Deserialize(reader);
				}
				
				float endTime = Time.realtimeSinceStartup;
				DeSerializeTime = endTime - startTime;
				
				return param;
			}
			
			protected void recordDate() {
				date = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ");
			}
		}
		

		/// <summary>
		/// Enumerates any object through its non-generic IEnumerable interface, found by
		/// reflection, and casts each item to T; a wrong T throws InvalidCastException. A null or
		/// non-enumerable object returns without calling action.
		/// </summary>
		public class AOTSafe {
			public AOTSafe() {
			}
			
			/// <summary>
			/// foreach safe for AOT
			/// </summary>
			public static void ForEach<T>(object enumerable, Action<T> action) 
			{
			    if (enumerable == null) return;
				
			    // Only System.Collections.IEnumerable itself is matched; invoking the interface's
			    // GetEnumerator on the object reaches the object's own implementation.
			    Type enumerableType = enumerable.GetType().GetInterfaces().FirstOrDefault(x => 
				{
			        return (!x.IsGenericType) && (x == typeof(System.Collections.IEnumerable));
			    });
				
			    if (enumerableType == null) return;
				
			    var getEnumeratorMethodInfo = enumerableType.GetMethod("GetEnumerator");   // IEnumerator
				
			    if (getEnumeratorMethodInfo == null) return;
				
			    System.Collections.IEnumerator enumerator = null;
				
			    try
			    {
			        enumerator = (System.Collections.IEnumerator)getEnumeratorMethodInfo.Invoke(enumerable, null);            
			        if (enumerator != null)
			        {
			            while (enumerator.MoveNext())
			            {
			                action((T)enumerator.Current);
			            }
			        }
			    }
			    finally
			    {
			        // The enumerator is disposed whenever it implements IDisposable, even if
			        // action throws.
			        var disposable = enumerator as System.IDisposable;
			        if (disposable != null)
			        {
			            disposable.Dispose();
			        }
			    }
	    	}
		}


		
		/// <summary>
		/// Builds one line per stack frame: method signature, reflected type, source file and line
		/// number. Frame 0 is History itself, and without debug symbols the file part is empty and
		/// the line number is 0.
		/// </summary>
		public static class GetCallStack {
			public static string History () {
				StringBuilder str = new StringBuilder();
		        str.AppendLine( "Call stack :" );
				
				StackFrame stackFrame;
				StackTrace stackTrace = new StackTrace( true );
		        for (int i = 0; i < stackTrace.FrameCount; i++) {
					stackFrame = stackTrace.GetFrame (i);
					
		            string buf = stackFrame.GetMethod ().ToString ();
		            buf = buf + " " + stackFrame.GetMethod ().ReflectedType.ToString ();
		            buf = buf + " " + stackFrame.GetFileName ();
					buf = buf + " " + stackFrame.GetFileLineNumber ();
		            str.AppendLine ( buf );
		        }
				return str.ToString();
			}
		}
	}
}
