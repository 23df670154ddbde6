/*
 * Replay file detection helpers for Windows: one scans command-line arguments for an existing
 * ".mjrep" file, one picks the first non-comment line that ReplayUtil accepts as a replay URL, and
 * two test whether text decodes to a JSON object or whether a file converts through the binary
 * replay encoder. The public members return fixed values (no file, null path, Unknown type, null
 * URL), and the lifecycle hooks have empty bodies.
 */
namespace MJM.Replay.Windows {
	using System.IO;

	internal static class ReplayFilePathManager {
		/// <summary>
		/// Path.GetExtension keeps the leading dot and the comparison uses !=, so the match is
		/// exact and case-sensitive: "x.MJREP" is skipped.
		/// </summary>
		private static readonly string ReplayFileExtension = ".mjrep";
		
		public enum ReplayFileType {
			Unknown,
			Raw,
			URL,
			Binary,
		}

		//======================================================================
		public static void ApplicationAwake() {
		}

		//======================================================================
		public static void ApplicationQuit() {
		}

		//======================================================================
		public static bool IsExistReplayFile {
			get { return false; }
		}

		//======================================================================
		public static string ReplayFilePath {
			get { return null; }
		}
		
		//======================================================================
		public static void RemoveFilePath() {
		}

		//======================================================================
		private static string findReplayFilePathFromAppArgs() {
			var commandLine = System.Environment.GetCommandLineArgs();
			for(int i=0; i<commandLine.Length; i++) {
				string extension = null;

				try {
					extension = Path.GetExtension( commandLine[i] );
				} catch {
					continue;
				}

				if( extension == null ) continue;
				if( extension != ReplayFileExtension ) continue;

				// 本当に存在するかチェックする.
				if(!File.Exists( commandLine[i] )) continue;

				// The first existing match wins. With arguments game.exe, a.txt and b.mjrep, only
				// b.mjrep is returned, and only if that file exists.
				return commandLine[i];
			}

			return null;
		}

		//======================================================================
		public static ReplayFileType CheckFileType(string filePath) {
			var result = ReplayFileType.Unknown;

			return result;
		}

		//======================================================================
		private static string getURL(string lines) {
			// '#','//'が先頭にあったらコメント扱いにして見ないようにする.
			string[] commentPrefix = { "#", "//" };
			System.Func<string, bool> isComment = (line) => {
				for(int i=0; i<commentPrefix.Length; i++) {
					if(line.Length >= commentPrefix[i].Length &&
						line.Substring(0,commentPrefix[i].Length) == commentPrefix[i]) {
							return true;
					}
				}
				return false;
			};

			// Splitting on '\n' alone leaves '\r' at the end of CRLF lines. Trim removes it, along
			// with spaces, before the empty and comment checks.
			var srcLines = lines.Split('\n');
			for(int i=0; i<srcLines.Length; i++) {
				var line = srcLines[i].Trim();

				if( string.IsNullOrEmpty( line ) ) continue;
				if(isComment(line)) continue;

				try {
					// The first accepted line is returned. If IsReplayURL throws, the whole search
					// ends with null and later lines are not tried.
					if( ReplayUtil.IsReplayURL( line ) ) return line;
				}
				catch {
					// URIとして正しくないようであったら
					return null;
				}
			}

			return null;
		}

		//======================================================================
		private static bool isRaw(string lines) {
			if( string.IsNullOrEmpty( lines ) ) return false;

			// Only a decoded Hashtable, which is a JSON object, counts as raw. Any other decoded
			// type gives false.
			var hash = NewJSON.JsonDecode( lines ) as System.Collections.Hashtable;

			if( hash == null ) return false;

			return true;
		}

		//======================================================================
		private static bool isBinary(string filePath) {
			var bin = BribeVex.GSEmu.Rp_EncodeReplayBinaryData( filePath , false ); //変換
			if( bin == null ) return false;
			return true;
		}

		//======================================================================
		public static string GetURL(string filePath) {
			return null;
		}
	}
}
