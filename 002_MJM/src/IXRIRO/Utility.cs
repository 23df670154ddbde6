/*
 * Static helpers for a Unity project covering whole-file binary and text I/O, a small CSV round
 * trip and XML serialization to files or strings. The CSV code maps header names to public
 * properties by reflection. The file read and write helpers catch every exception, log it and
 * report failure through a null or false result, while the XML methods let exceptions pass.
 * CSVWriter and XMLSerialize save into TemporaryPath by default, under the type's short name with
 * a .bin extension, and CSVReader and XMLDeserialize read such files back. LoadFromString parses a
 * two-column list of names and numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Linq;

namespace IXRIRO{
	/// <summary>
	/// ユーティリティクラス
	/// </summary>
	public static class Utility{
        #region CSV >-------------------------------------------------------------------

        /// <summary>
        /// Scratch map from header name to property, cleared and refilled by ParseLine for every
        /// line; it is static, so all calls share it.
        /// </summary>
        static Dictionary<string, PropertyInfo> propertyInfos = new Dictionary<string, PropertyInfo>();

		#endregion


		#region File system >-------------------------------------------------------------------

		/// <summary>
		/// テンポラリ・パスを取得
		/// </summary>
		/// <value>一時保存パス</value>
		public static string TemporaryPath {
			// Unity's writable cache directory plus a trailing slash, so callers can append a file
			// name directly.
			get{ return Application.temporaryCachePath + "/";}
		}
		
		/// <summary>
		/// バイナリ形式でファイルを読み込む
		/// </summary>
		/// <param name="_path">パス＋ファイル名</param>
		/// <returns>読み込んだバイナリ</returns>
		public static byte[] ReadFile(string _path)
		{
			// Any failure, such as a missing file, is logged and turned into a null return, which
			// CSVReader checks for.
			try
			{
				byte[] bin = null;
				using (FileStream fs = new FileStream(_path, FileMode.Open, FileAccess.Read))
				{
					bin = new byte[fs.Length];
					fs.Read(bin, 0, bin.Length);
					return bin;
				}
			}
			catch (System.Exception)
			{
				Debug.LogError("[IXRIRO Utility:ReadFile] could not read file -> "+ _path);
			}
			return null;
		}

		/// <summary>
		/// バイナリ形式でファイルを書き込む
		/// </summary>
		/// <param name="_path">パス＋ファイル名</param>
		/// <param name="_data">書き込むバイナリデータ</param>
		public static bool WriteFile(string _path, byte[] _data)
		{
			try
			{
				// FileMode.Create replaces an existing file, so the result holds only _data.
				using (FileStream fs = new FileStream(_path, FileMode.Create, FileAccess.Write))
				{
					using (BinaryWriter writer = new BinaryWriter(fs))
					{
						writer.Write(_data, 0, _data.Length);
					}
				}
			}	
			catch (System.Exception)
			{
				// Failure returns false instead of throwing; CSVWriter passes this result on to
				// its caller.
				Debug.LogError("[IXRIRO Utility:WriteFile] could not write file -> "+ _path);
				return false;
			}

			return true;
		}

		/// <summary>
		/// テキストファイルを書き込み
		/// </summary>
		/// <param name="_path">パス＋ファイル名</param>
		/// <param name="_data">文字列</param>
		/// <param name="_add">追加の場合はtrue｜省略か置換の場合はfalse</param>
		public static bool WriteFileForText(string _path, string _data, bool _add = false)
		{
			// Encoding.UTF8 carries a byte order mark, which StreamWriter writes at the start of a
			// new file.
			return WriteFileForText(_path, _data, Encoding.UTF8, _add);
		}

		/// <summary>
		/// テキストファイルを書き込み
		/// </summary>
		/// <param name="_path">パス＋ファイル名</param>
		/// <param name="_data">文字列</param>
		/// <param name="_encoding">エンコード</param>
		/// <param name="_add">追加の場合はtrue｜省略か置換の場合はfalse</param>
		public static bool WriteFileForText(string _path, string _data, Encoding _encoding, bool _add = false)
		{
			try
			{
				// When _add is true the text is appended, creating the file if it is missing; when
				// false the file is overwritten.
				using (StreamWriter writer = new StreamWriter(_path, _add, _encoding))
				{
					writer.Write(_data);
				}
			}	
			catch (System.Exception)
			{
				Debug.LogError("[IXRIRO Utility:WriteFileForText] could not write file -> "+ _path);
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// ファイルを削除
		/// </summary>
		/// <param name="_path">パス＋ファイル名</param>
		public static void DeleteFile(string _path)
		{
			try{
				// File.Delete does not throw for a missing file, so the log only reports other
				// errors such as a missing directory or a file in use.
				File.Delete(_path);
			}
			catch (System.Exception)
			{
				Debug.LogError("[IXRIRO Utility:DeleteFile] could not delete file -> "+ _path);
			}
		}

        #endregion

        // Body -------------------------------------------------------------------

        #region CSV >-------------------------------------------------------------------

        /// <summary>
        /// _typeのpublicプロパティを列としてCSVを書き出す
        /// </summary>
        /// <param name="_target">書き出す行データ</param>
        /// <param name="_type">行データの型</param>
        /// <returns>書き込みに成功したらtrue</returns>
        public static bool CSVWriter(System.Array _target, System.Type _type)
        {
            // nullチェック
            if (_target == null || _target.Length <= 0)
            {
                // Nothing is written for a null or empty array, and the method returns false.
                return false;
            }

            // Tのプロパティ取得
            var properties = _type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

            // プロパティ名
            var propertyNames = properties.Select(p => p.Name);


            // ヘッドに書き込まれる文
            string header_line = string.Join(",", propertyNames.ToArray());

            // 文字列操作の便利クラス
            StringBuilder sb = new StringBuilder(2560);
            // Header columns follow the order GetProperties returns, and each row uses the same
            // property list, so headers and values line up.
            sb.AppendLine(header_line);

            // 先ほど取得した情報から列の情報
            foreach (var row in _target)
            {
                // Null values become empty fields, CR is dropped and LF is written as the two
                // characters backslash-n, which SetProperty turns back into a newline for string
                // properties; colours are written as hex, as SetProperty reads them; commas inside
                // values are not escaped and will shift columns on reading.
                var csvColomns = properties.Select(p => CSVField(p.GetValue(row, null)));
                string line = string.Join(",", csvColomns.ToArray());
                sb.AppendLine(line);
            }

            // パスの作成
            string[] nameSplit = _type.ToString().Split('.');
            // The file name is the last dotted segment of the type's full name: a type
            // Game.Data.Item is written to TemporaryPath + "Item.bin".
            string nameStr = nameSplit[nameSplit.Length - 1];

            string writePath = TemporaryPath + nameStr + ".bin";

            // バイト換算
            byte[] writeData = Encoding.UTF8.GetBytes(sb.ToString());

            // Returns WriteFile's result, which is false when the file could not be written.
            return WriteFile(writePath, writeData);

        }
        public static bool CSVWriter<T>(T[] _target) where T : class
		{
            // Generic form for a typed array; the columns come from T's public instance
            // properties.
            return CSVWriter(_target, typeof(T));
        }

        private static string CSVField(object _value)
        {
            if (_value == null) return string.Empty;
            // Colours are written as eight hex digits without '#'; SetProperty adds the '#' back
            // before parsing.
            if (_value is Color) return ColorUtility.ToHtmlStringRGBA((Color)_value);
            return _value.ToString().Replace("\r", string.Empty).Replace("\n", "\\n");
        }

		/// <summary>
		/// バイナリ形式で保存されたCSVファイルの読み込みを行う
		/// </summary>
		/// <param name="_path">ファイル名を含んだパス</param>
		/// <typeparam name="T">Classで記述されているもの</typeparam>
		public static List<T> CSVReader<T>(string _path) where T : class, new()
		{
			// バイナリ読み込み
			byte[] bin = ReadFile (_path);

			// null catch
			if(bin == null){
				// ReadFile has already logged the failure; this adds the CSV context and returns
				// null rather than an empty list, so callers can tell a missing file from a file
				// with no rows.
				Debug.LogError("[IXRIRO Utility:CSVReader] could not read file -> "+ _path);
				return null;
			}

			//バイナリから文字列へ
			string csv = Encoding.UTF8.GetString(bin);

			// 解析して梱包
			return CSVParse<T>(csv);
		}

		/// <summary>
		/// バイナリ形式で保存されたCSVファイルの読み込みを行う
		/// 説明はこちら
		/// 
		/// \r => replace(null)
		/// 最終桁の数値ずれ => trim()
		/// </summary>
		/// <typeparam name="T">Classで記述されているもの</typeparam>
		/// <param name="_csv">読み込んだCSVを文字列で入力する</param>
		public static List<T> CSVParse<T>(string _csv) where T : class, new()
		{
			List<T> dataList = new List<T> ();

			// 必要のないもの
			string str = _csv.Trim ().Replace("\r", string.Empty);

			// 改行コードで分割しリストに変換する
			List<string> csvLines = str.Split ('\n').ToList (); 
			
			// 最低でも2行以上でないと動作しない
			if (csvLines.Count < 2) {
				// A header alone, or text with no lines, gives an empty list.
				return dataList;
			}

			// メタデータヘッダーの決定
			var csvHeader = csvLines [0].Split (',');
			csvLines.RemoveAt (0);

			// メタデータをリストに格納する
			foreach (var line in csvLines) {
				var csvLine = ParseLine<T>(line, csvHeader);
				if(csvLine != null){
					dataList.Add(csvLine);
				}
				else{
					// One rejected line discards every row and returns null. This includes a blank
					// line in the middle of the text, since ParseLine returns null for it.
					return null;
				}
			}

			return dataList;
		}
		
		/// <summary>
		/// 文字列になったCSVを
		/// ヘッダー列で紐づけてClass情報にして返す
		/// </summary>
		/// <param name="_csv_line"></param>
		/// <param name="_header"></param>
		private static T ParseLine<T>(string _csv_line, string[] _header) where T : class, new()
		{
			// 文字列の中身がない場合はないというフラグにする
			if (string.IsNullOrEmpty (_csv_line)) {
				return null;
			}
			
			// 文字列を分割
			var csvRows = _csv_line.Split (',');

			// 分割した結果文字列数と分割後文字列が1ならreturn
			if (csvRows.Length == 1) {
				// A line without any comma is rejected without a warning, so a single-column CSV
				// cannot be read.
				return null;
			}
			
			// 文字列数とヘッダー数が違う場合はreturn
			if (csvRows.Length != _header.Length) {
				Debug.LogWarning(string.Format("can't load: {0}", _csv_line));
				// The field count must equal the header count; otherwise the line is logged and
				// rejected.
				return null;
			}
			
			// 主キーが1つなら良いと思うので辞書で良いパターン
			T ret = new T ();

			var checker = new Dictionary<string, object> ();
			for (int i = 0; i < csvRows.Length; ++i) {
				// Dictionary.Add throws on a repeated key, so header names must be unique.
				checker.Add (_header [i], csvRows [i]);
			}

			propertyInfos.Clear ();

			foreach (string key in checker.Keys) {
				// Every header must name a public instance property of T; for any other name
				// GetProperty returns null and SetProperty cannot use it.
				PropertyInfo info = ret.GetType ().GetProperty (key,	System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
				propertyInfos.Add (key, info);
			}

			foreach(var kvp in propertyInfos)
			{
				SetProperty (ref ret, kvp.Value, checker [kvp.Key]);
			}

			// 取得したメタデータを返します
			return ret;
		}
		
		/// <summary>
		/// それぞれ対応する変数に値を入れる
		/// </summary>
		private static void SetProperty<T>(ref T ret, PropertyInfo _info, object _value)
		{
			// Read-only properties are skipped, so their columns are ignored.
			if (!_info.CanWrite)
			{
				return;
			}

			// Strings are stored untrimmed, and the two characters backslash-n written by CSVField
			// become Environment.NewLine; an empty field gives an empty string, not the property's
			// default.
			if (_info.PropertyType == typeof(string))
			{
				// 文字列に出てくる、'\',と'n'を
				// Environment.NewLineに置き換える
				_info.SetValue(ret, ((string)_value).Replace("\\n", System.Environment.NewLine), null);
				return;
			}
			
			var val = _value.ToString().Trim();
			
			// For every other type, a field that is empty after trimming leaves the property at
			// its default value.
			if (string.IsNullOrEmpty(val))
			{
				// 空文字はスルー
				return;
			}
			
			if (_info.PropertyType == typeof(int))
			{
				// int.Parse and float.Parse follow the current culture and throw on text they
				// cannot read, which ends the whole parse with an exception.
				_info.SetValue(ret, int.Parse(val), null);
				return;
			}
			
			if (_info.PropertyType == typeof(float))
			{
				_info.SetValue(ret, float.Parse(val), null);
				return;
			}
			
			if (_info.PropertyType == typeof(bool))
			{
				// A number maps to false for 0 and to true for anything else, so "2" gives true;
				// other text goes to bool.Parse, which accepts True or False in any case and
				// throws on anything else.
				var result = 0;
				// 数値でなければboolとして解析する
				if(!int.TryParse(val, out result)){
					bool boolRet = bool.Parse(val);
					result = boolRet ? 1 : 0;
				}
				
				_info.SetValue(ret, result == 0 ? false : true, null);
				return;
			}
			
			// A property of any type other than string, int, float, bool or Color is left unset.
			if (_info.PropertyType == typeof(Color))
			{
				var color = Color.white;
				// The '#' is restored before parsing, and the return value is ignored, so the
				// property is set even when the text is not a valid colour.
				ColorUtility.TryParseHtmlString(string.Format("#{0}", val), out color);
				_info.SetValue(ret, color, null);
				return;
			}
		}

		#endregion

        #region XML >-------------------------------------------------------------------

        #region file

        /// <summary>
        /// Xmlにしてバイナリ保存する
        /// ファイル名指定しなければクラス名で保存
        /// </summary>
        /// <typeparam name="T">入出力の対象クラス</typeparam>
        /// <param name="_target">入力対象</param>
        /// <param name="_file_name">省略したらクラス名で保存、指定した場合はそのファイル名で保存</param>
        /// <returns>XMLのpath</returns>
        public static string XMLSerialize<T>(T _target, string _file_name = null) where T : class
		{
			// xmlの作成
			return XMLSerialize(_target, TemporaryPath, _file_name);
		}
		
		/// <summary>
		/// Xmlにしてバイナリ保存する
		/// </summary>
		/// <typeparam name="T">入出力の対象クラス</typeparam>
		/// <param name="_target">入力対象</param>
		/// <param name="_path">書き出し先のパス</param>
		/// <param name="_file_name">ファイル名が入力されない場合はクラス名で保存</param>
		/// <returns>XMLのpath</returns>
		public static string XMLSerialize<T>(T _target, string _path, string _file_name) where T : class
		{
			// ファイル名の検査
			string file_name = string.Empty;
			if (_file_name == null)
			{
				var type = typeof(T);
				var name = type.ToString().Split('.');
				// Without a file name, the last dotted segment of T's full name is used, so T =
				// Game.Data.Item saves as Item.bin under _path.
				file_name = name[name.Length - 1];
			}else{
				file_name = _file_name;
			}
			
			// XMLを保存するpathを作成
			// = パス + ファイル名(または、クラス名)
			string XmlPath =  _path + file_name + ".bin";

			// XML書き込みを行う
			var serializer = new XmlSerializer(typeof(T));
			// UTF8Encoding(false) writes no byte order mark, and false as the second argument
			// overwrites an existing file; serializer errors reach the caller.
			using (var sw = new StreamWriter(XmlPath, false, new System.Text.UTF8Encoding(false))){
				serializer.Serialize(sw, _target);
			}

			// The returned path is _path + name + ".bin", so _path must already end with a
			// separator, as TemporaryPath does.
			return XmlPath;
		}
		
		/// <summary>
		/// バイナリ保存されたXmlを読み込む
		/// その時ファイル名が未入力の場合はクラス名で検索を掛け、実行する
		/// </summary>
		/// <typeparam name="T">クラス</typeparam>
		/// <param name="_file_name">省略したらクラス名</param>
		/// <returns>指定したクラスで返す</returns>
		public static T XMLDeserialize<T>(string _file_name = null) where T : class
		{
			return XMLDeserialize<T>(TemporaryPath, _file_name);
		}
		
		/// <summary>
		/// バイナリ保存されたXmlを読み込む
		/// </summary>
		/// <typeparam name="T">クラス</typeparam>
		/// <param name="_path">検索するパス</param>
		/// <param name="_file_name">ファイル名が入力されない場合はクラス名で検索を掛ける</param>
		/// <returns>指定したクラスで返す</returns>
		public static T XMLDeserialize<T>(string _path, string _file_name) where T : class
		{
			// ファイル名が未入力の場合はクラス名
			string file_name = _file_name;
			if (file_name == null)
			{
				var name = typeof(T).ToString().Split('.');
				// This uses the same naming rule as XMLSerialize, so the same arguments address
				// the same file.
				file_name = name[name.Length - 1];
			}
			string xmlpath = _path + file_name + ".bin";

			// ファイルを読み込んでXML解析をします
			var serializer = new XmlSerializer(typeof(T));
			T ret = null;
			
			using (var reader = new StreamReader(xmlpath, new System.Text.UTF8Encoding(false))){
				// XmlResolver = null stops the reader from resolving external resources such as
				// DTDs, and only significant whitespace is reported; a missing file or invalid XML
				// throws.
				using (var xmlReader = new XmlTextReader(reader) { XmlResolver = null, WhitespaceHandling = WhitespaceHandling.Significant, Normalization = true }){
					ret = (T)serializer.Deserialize(xmlReader);
				}
			}

			return ret;
		}

		#endregion
		#region string

		/// <summary>
		/// XML StringWriter に UTF-8 形式のエンコーディングを追加する
		/// </summary>
		private class StringWriterUTF8 : StringWriter
		{
			/// <summary>
			/// バイト変換設定
			/// </summary>
			/// <value>UTF8</value>
			public override Encoding Encoding{
				// XmlSerializer writes the writer's Encoding into the XML declaration. A plain
				// StringWriter reports UTF-16, while this one reports UTF-8, even though the
				// output is still a .NET string.
				get { return System.Text.Encoding.UTF8; }
			}
		}

		/// <summary>
		/// 文字列にしてXMLの変換を行う
		/// </summary>
		/// <param name="target">変換対象</param>
		/// <returns>文字列にされたXML</returns>
		public static string XMLSerializeToString<T>(T target) where T : class
		{
			string ret = string.Empty;

			var serializer = new XmlSerializer(typeof(T));
			using (var sw = new StringWriterUTF8()){
				serializer.Serialize(sw, target);
				ret = sw.ToString();
			}
			return ret;
		}

		/// <summary>
		/// フォーマット化されたXMLから変換する
		/// </summary>
		/// <param name="_xml">xmlフォーマットの文字列</param>
		/// <returns>データオブジェクト</returns>
		public static T XMLDeserializeFromString<T>(string _xml) where T : class
		{
			T ret = null;

			//XMLを解析し、オブジェクトを取得
			var serializer = new XmlSerializer(typeof(T));
			using (var stringReader = new StringReader(_xml)){
				// Uses the same reader settings as XMLDeserialize, so text from
				// XMLSerializeToString can be read back into T.
				using (var xmlReader = new XmlTextReader(stringReader) { XmlResolver = null, WhitespaceHandling = WhitespaceHandling.Significant, Normalization = true }){
					ret = (T)serializer.Deserialize(xmlReader);
				}
			}

			return ret;
		}
		
		#endregion
		#endregion
		
		/// <summary>
		/// SVNのリビジョンを取得(未実装)
		/// </summary>
		/// <returns>SVNのリビジョン</returns>
		public static string GetSVNLatestRevision()
		{
			return string.Empty;
		}

		/// <summary>
		/// GIT用ソースリビジョン取得(未実装)
		/// </summary>
		/// <returns>gitのリビジョンを取得</returns>
		public static string GetGitLatestRevision()
		{
			return string.Empty;
		}

		/// <summary>
		/// CSVマスタの読み込み
		/// </summary>
		/// <param name="text">バイナリを文字列に変換した後入力してください</param>
		/// <returns>アセット名とバージョンの辞書</returns>
		public static Dictionary<string, uint> LoadFromString(string text)
		{
			var dic = new Dictionary<string, uint>();
			// Splitting on both CR and LF with empty entries removed handles either line ending.
			// Each line holds a name and a number, and a later line with the same name replaces
			// the earlier value. Example: "a,3\r\nb,5" gives {a: 3, b: 5}.
			var lines = text.Split(new[] { '\n', '\r' } , System.StringSplitOptions.RemoveEmptyEntries);
			foreach (var line in lines)
			{
				var rows = line.Split(new[] { "," }, System.StringSplitOptions.None);
				// A line without a comma, or with a second field that is not a non-negative
				// integer, throws; any columns after the second are ignored.
				dic[rows[0]] = uint.Parse(rows[1]);
			}
			return dic;
		}

        /// <summary>
        /// 同Shaderの違うマテリアルでも共通でシェーダーが変わるように処理しなおす
        /// </summary>
        /// <param name="_src">対象オブジェクト</param>
        public static void ReferenceShader(GameObject _src)
		{
		}

	}

}
