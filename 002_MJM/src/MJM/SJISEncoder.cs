/*
 * Converts strings to and from Shift JIS bytes using a code table loaded from the Unity resource
 * "code_map". SJISEncoder.Start must run first because it builds the CodeMap; until then Encode
 * and Decode return null. Encode turns the string into UTF-16 little-endian bytes and maps each
 * 16-bit unit to a Shift JIS code. Decode splits Shift JIS bytes into single- and double-byte
 * codes, maps each back to a UTF-16 unit and rebuilds the string.
 */
namespace MJM {
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>日本語TAG名対応</summary>
    public static class SJISEncoder {
        private static CodeMap codeMap = null;

        public static void Start() {
            codeMap = new CodeMap();
        }

        public static byte[] Encode(string UnicodeStr) {
            if ( codeMap != null ) {
                byte[] UnicodeBytes = System.Text.Encoding.Unicode.GetBytes(UnicodeStr);
                return codeMap.UnicodeToSjis(UnicodeBytes);
            }
            return null;
        }
        public static string Decode(byte[] sjisBytes) {
            if ( codeMap != null ) {
                byte[] unicodeBytes = codeMap.SjisToUnicode(sjisBytes);
                return System.Text.Encoding.Unicode.GetString(unicodeBytes);
            }
            return null;
        }
    }

    /// <summary>シフトJISとUNICODEの対応基</summary>
    internal class CodeMap {
        /// <summary>
        /// Both single-code lookups substitute this value for any code missing from the maps. It is
        /// a one-byte code, so Encode emits a single 0x20 for an unknown character.
        /// </summary>
        public static readonly ushort ErrorCode = 0x0020; // 何が入らないか不明なのでスペースで

        // 変換するとなぜかバグる記号とその変換結果.
        private static readonly Dictionary<ushort, ushort> specialCode = new Dictionary<ushort,ushort>()
        { 
            { 0x005c, 0x005c }, // Unicodeだとバグる「￥」をシフトJISと同じコードに変更
            { 0x007e, 0x007e }, // Unicodeだとバグる「～」をシフトJISと同じコードに変更

            { 0x815f, 0xff3c }, // Unicodeだとバグる「＼」をシフトJISと同じコードに変更
            { 0x8160, 0xff5e }, // Unicodeだとバグる「～」をシフトJISと同じコードに変更
            { 0x8161, 0x2225 }, // Unicodeだとバグる「∥」をシフトJISと同じコードに変更
            { 0x817c, 0xff0d }, // Unicodeだとバグる「－」をシフトJISと同じコードに変更
            { 0x8191, 0xffe0 }, // Unicodeだとバグる「￠」をシフトJISと同じコードに変更
            { 0x8192, 0xffe1 }, // Unicodeだとバグる「￡」をシフトJISと同じコードに変更
            { 0x81ca, 0xffe2 }, // Unicodeだとバグる「￢」をシフトJISと同じコードに変更
        };

        // コード対応表のリソースファイル.
        private static readonly string CodeMapFilePath = "code_map";

        // uint16の対応表
        private Dictionary<ushort, ushort> unicodeToSjisMap = new Dictionary<ushort, ushort>();
        private Dictionary<ushort, ushort> sjisToUnicodeMap = new Dictionary<ushort, ushort>();
        
        public CodeMap() {
            // If the resource does not load, file is null and file.bytes throws a
            // NullReferenceException out of Start.
            var file = ( Resources.Load(CodeMapFilePath,typeof(TextAsset)) ) as TextAsset;

            var reader = new BinaryReader(file.bytes);
            using ( var log = new Logger() ) {
                // The table is a flat run of 16-bit pairs, Shift JIS code first and then Unicode,
                // each read with BitConverter in the machine's byte order. A lone final 16-bit
                // value or an odd trailing byte is ignored.
                while(reader.HasNext16()) {
                    var sjis = reader.Get16();
                    log.WriteLine( string.Format("sjis : 0x{0,4:X4}",sjis) );

                    if(reader.HasNext16()) {
                        var uni = reader.Get16();
                        log.WriteLine( string.Format("uni  : 0x{0,4:X4}",uni) );

                        // For duplicate keys, the first pair read wins in each map; later pairs
                        // are only logged.
                        if(!unicodeToSjisMap.ContainsKey( uni )) {
                            unicodeToSjisMap.Add( uni, sjis );
                        }
                        else {
                            log.WriteLine( string.Format("uni -> sjis map contains key 0x{0,4:X4}",uni) );
                        }

                        if(!sjisToUnicodeMap.ContainsKey( sjis )) {
                            sjisToUnicodeMap.Add( sjis, uni );
                        }
                        else {
                            log.WriteLine( string.Format("sjis -> uni map contains key 0x{0,4:X4}",sjis) );
                        }

                        log.WriteLine(string.Empty );
                    }
                    else {
                        break;
                    }
                }
            }

            //特殊文字の追加
            foreach( var key in specialCode.Keys ) {
                // These entries are applied after the file, by indexer assignment, so they replace
                // whatever the table held for the same codes. For example, Shift JIS 0x815F and
                // Unicode 0xFF3C now map to each other.
                var s = key;
                var u = specialCode[key];
                unicodeToSjisMap[u] = s;
                sjisToUnicodeMap[s] = u;
            }
        }

        //変換.
        private ushort UnicodeToSjis(ushort uni) {
            ushort retVal;
            if(!unicodeToSjisMap.TryGetValue( uni, out retVal)) retVal = CodeMap.ErrorCode;
            return retVal;
        }

        //変換.
        private ushort SjisToUnicode(ushort sjis) {
            ushort retVal;
            if(!sjisToUnicodeMap.TryGetValue( sjis, out retVal)) retVal = CodeMap.ErrorCode;
            return retVal;
        }
        
        ///byte列(上位バイト、下位バイト、上位バイト、下位バイト、...)がunicodeとみなして
        /// シフトJISのbyte列(上位バイト、下位バイト, 1バイト, 上位バイト、下位バイト，...)を返す.
        public byte[] UnicodeToSjis(byte[] unicodeBytes) {
            var reader = new BinaryReader(unicodeBytes);
            // Codes up to 0xFF are emitted as one byte, and larger codes as the high byte followed
            // by the low byte. For example, U+FF3C becomes 0x815F and is written as 0x81, 0x5F,
            // while 0x005C stays the single byte 0x5C.
            var sjisBytes = new List<byte>();
             
            while(reader.HasNext16()) {
                //変換.
                var sjisCode = UnicodeToSjis(reader.Get16());
                //変換されたbyte列.
                var tmpBytes = BitConverter.GetBytes(sjisCode);
                //格納.
                if(sjisCode <= 255)sjisBytes.Add(tmpBytes[0]);
                else { sjisBytes.Add((byte)(sjisCode >> 8)); sjisBytes.Add((byte)(sjisCode & 0xff)); }
            }
            
            return sjisBytes.ToArray();
            
        }

        ///byte列(1バイト、上位バイト、下位バイト、1バイト、...)がシフトJISとみなして
        /// unicodeのbyte列(上位バイト、下位バイト、上位バイト、下位バイト,...)を返す.
        public byte[] SjisToUnicode(byte[] sjisBytes) {
            var reader = new BinaryReader(sjisBytes);
            var unicodeBytes = new List<byte>();

            // Each step consumes one byte for a single-byte code, or two bytes for a valid
            // lead/trail pair. Each code is then written as two bytes from BitConverter.GetBytes,
            // which matches the order Encoding.Unicode reads on little-endian machines.
            while(reader.HasNext8()) {
                if(reader.HasNext16()) {
                    // 文字コードが存在する確認
                    var first = reader.Get8();
                    var tmpCode = new byte[2] { reader.Get8(), first };
                    // The first byte read is the lead byte and is stored in bytes[1]. For the bytes
                    // 81 5F written above, bytes[1]=0x81 is in the lead range and bytes[0]=0x5F is
                    // in the trail range, so it decodes as 0x815F.
                    if(!isZenkakuSJIS(tmpCode)) {
                        // The pair is not a valid double-byte code, so the second byte is pushed
                        // back for the next step and the lookup uses the first byte alone (for
                        // example, 0x41 becomes code 0x0041).
                        reader.Back8();
                        tmpCode[0] = first;
                        tmpCode[1] = 0;
                    }

                    // 変換する.
                    var unicode = SjisToUnicode( BitConverter.ToUInt16(tmpCode, 0) );
                    //格納.
                    unicodeBytes.AddRange(BitConverter.GetBytes( unicode ));
                }
                else{
                    // Only one byte is left, so it is looked up as a single-byte code even if it
                    // falls in the lead range.
                    var tmpCode = new byte[2] { reader.Get8(), 0 }; 
                    // 変換する.
                    var unicode = SjisToUnicode( BitConverter.ToUInt16(tmpCode, 0) );
                    //格納.
                    unicodeBytes.AddRange(BitConverter.GetBytes( unicode ));
                }
            }

            return unicodeBytes.ToArray();
        }

        /// <summary>
        /// bytes[1] is the lead byte and bytes[0] is the trail byte. For example, lead 0x82 with
        /// trail 0x7F fails, because 0x7F lies between the two trail ranges.
        /// </summary>
        private bool isZenkakuSJIS(byte[] bytes) {
            // 上位バイトが0x81-0x9fか0xe0-0xfc、かつ下位バイトが0x40-0x7eか0x80-0xfcのとき2バイト文字とみなす。
            if(( 0x81 <= bytes[1] && bytes[1] <= 0x9f ) || ( 0xe0 <= bytes[1] && bytes[1] <= 0xfc )) {
                if( ( 0x40 <= bytes[0] && bytes[0] <= 0x7e ) || (0x80 <= bytes[0] && bytes[0] <= 0xfc) ) {
                    return true;
                }
                // 存在し得ない文字列
                return false;
            }

            // 存在し得ない文字列
            return false;
        }

        // byte列アクセス用ラッパークラス
        private class BinaryReader {
            private byte[] data;
            private int index = 0;

            public BinaryReader(byte[] src) {
                data = src;
            }
            /// <summary>
            /// Reading past the end throws, so callers test HasNext16 or HasNext8 before calling
            /// Get16 or Get8.
            /// </summary>
            public bool HasNext16() { return (index + 2 <= this.data.Length); }
            public bool HasNext8() { return (index + 1 <= this.data.Length); }
            //1つだけ取る.
            public byte Get8() { return data[index++]; }
            //次の2つをUint16と見做して返す.
            public ushort Get16() {
                // BitConverter uses the machine's byte order, so on little-endian platforms the
                // first byte is the low half of the value.
                var tmp = BitConverter.ToUInt16(data, index);
                index += 2;

                return tmp;
            }
            //1バイト分戻る.
            public void Back8() {
                if(index > 0) index--;
            }
        }


        // ログ吐き用クラス(本来なくてもいいのだが、実機用にのみここだけ切り出したら長くなったので一旦作った。)
        private class Logger : IDisposable {
            /// <summary>
            /// Both members are empty, so the constructor's log calls only format strings and write
            /// nothing.
            /// </summary>
            public void Dispose() { }
            public void WriteLine(string str) { }
        }
    }
}
