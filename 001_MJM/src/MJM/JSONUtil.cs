/*
 * Helpers for JSON data held as nested Hashtables (objects) and ArrayLists (arrays) with leaf
 * values. CompareJSONObject and the two DeepClone overloads recurse through that tree. The indent
 * formatter reflows a JSON string character by character, and the Hashtable overload first encodes
 * the table with NewJSON. ToJSONObject decodes text to a table, and the Get*FromJSON readers pull
 * typed values out of one through two private generic helpers. The outer readers throw on null
 * arguments, missing keys or wrong types. The NoExeption readers run the same lookups inside
 * catch-all blocks and return null or a default instead.
 */
using System.Collections.Generic;
using System.Collections;
namespace MJM
{
    /// <summary>
    /// JSONObject配列、Array、Tableに対して変位操作しやすくするための処理
    /// </summary>
    public static class JSONUtil
    {
        /// <summary>
        ///	オブジェクト比較
        /// </summary>
        /// <param name="lhs">比較元</param>
        /// <param name="rhs">比較先</param>
        /// <returns>判定</returns>
        public static bool CompareJSONObject(object lhs, object rhs)
        {
            // Two nulls count as equal, so null leaves in the same position of two trees match.
            if (lhs == null && rhs == null)
            {
                return true;
            }
            // Exactly one null side is always unequal.
            if (lhs == null || rhs == null)
            {
                return false;
            }
            // Runtime types must match exactly, so a boxed double 1.0 and a boxed int 1 compare
            // unequal even though they hold the same number; it also guarantees both sides are the
            // same collection type in the branches below.
            if (lhs.GetType() != rhs.GetType())
            {
                return false;
            }

            if (lhs is Hashtable)
            {
                Hashtable table1 = (lhs as Hashtable) ?? new Hashtable();
                Hashtable table2 = (rhs as Hashtable) ?? new Hashtable();
                // Equal counts, plus every key of table1 found in table2 with an equal value, mean
                // the two key sets are identical, so no reverse pass over table2 is needed.
                if (table1.Count != table2.Count)
                {
                    return false;
                }
                foreach (object key in table1.Keys)
                {
                    if (!table2.ContainsKey(key))
                    {
                        return false;
                    }
                    // Values are compared recursively, so nested objects and arrays are checked to
                    // full depth; the order of keys plays no part.
                    if (!CompareJSONObject(table1[key], table2[key]))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (lhs is ArrayList)
            {
                ArrayList list1 = (lhs as ArrayList) ?? new ArrayList();
                ArrayList list2 = (rhs as ArrayList) ?? new ArrayList();
                if (list1.Count != list2.Count)
                {
                    return false;
                }

                // Arrays are order-sensitive: [1,2] and [2,1] have the same count but differ at
                // index 0 and compare unequal.
                for (int i = 0; i < list1.Count; ++i)
                {
                    if (!CompareJSONObject(list1[i], list2[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                // Leaves use the type's own Equals, e.g. string contents or double values.
                return lhs.Equals(rhs);
            }
        }

        /// <summary>
        ///	object型のディープコピーを行う
        /// </summary>
        /// <param name="src">コピー元object</param>
        /// <returns>コピーされたobject</returns>
        public static Hashtable DeepClone(Hashtable src)
        {
            // Null in gives null out rather than an empty table.
            if (src == null)
            {
                return null;
            }
            // Each entry is rebuilt under the same key. Nested tables and arrays are cloned
            // recursively; null, bool, double and string values are re-added. An entry whose value
            // has any other type is not added, so the clone lacks that key.
            Hashtable result = new Hashtable();
            foreach (object key in src.Keys)
            {
                var val = src[key];
                if (val == null)
                {
                    // A null value keeps its key, so ContainsKey on the clone matches the source
                    // for it.
                    result.Add(key, null);
                }
                else if (val is Hashtable)
                {
                    Hashtable table = (val as Hashtable) ?? new Hashtable();
                    result.Add(key, DeepClone(table));
                }
                else if (val is ArrayList)
                {
                    ArrayList list = (val as ArrayList) ?? new ArrayList();
                    result.Add(key, DeepClone(list));
                }
                else if (val is bool)
                {
                    // Unboxing and adding again stores a new boxed copy of the value rather than
                    // the source's box.
                    result.Add(key, (bool)val);
                }
                else if (val is double)
                {
                    result.Add(key, (double)val);
                }
                else if (val is string)
                {
                    result.Add(key, (string)val);
                }
            }
            return result;
        }

        /// <summary>
        /// object型のArrayのディープコピーを行う
        /// </summary>
        /// <param name="src">コピー元Array</param>
        /// <returns>コピーされたArray</returns>
        private static ArrayList DeepClone(ArrayList src)
        {
            if (src == null)
            {
                return null;
            }
            // Capacity is preset to the source count, and elements keep their index positions.
            ArrayList result = new ArrayList(src.Count);
            for (int i = 0; i < src.Count; ++i)
            {
                object obj = src[i];
                if (obj is Hashtable)
                {
                    Hashtable table = (obj as Hashtable) ?? new Hashtable();
                    result.Add(DeepClone(table));
                }
                else if (obj is ArrayList)
                {
                    ArrayList list = (obj as ArrayList) ?? new ArrayList();
                    result.Add(DeepClone(list));
                }
                else
                {
                    // Any non-container element, including null, is added as the same reference;
                    // unlike the table clone there is no type filter, so every element survives.
                    result.Add(obj);
                }
            }
            return result;
        }

        /// <summary>
        ///	文字列を整形してJSONっぽい文字列に整形した文字列として返却する
        /// </summary>
        /// <param name="json">整形する文字列</param>
        /// <returns>整形された文字列</returns>
        public static string MakeIndentFormattedJSONString(string json)
        {
            // Null or empty input gives an empty string instead of throwing.
            if (string.IsNullOrEmpty(json)) { return string.Empty; }

            var josnCharacters = json.ToCharArray();
            var resultJSON = new System.Text.StringBuilder();
            // count is the current indent in spaces. It grows by 4 after each opening brace or
            // bracket and shrinks by 4, never below zero, before each closing one.
            var count = 0;

            // Every character is copied through; only the four bracket characters and the comma
            // add line breaks and indentation. For example, {"a":[1,2]} comes out as six lines: {,
            // then    "a":[ indented 4, then 1, and 2 indented 8, then ] indented 4, then }.
            foreach (var josnCharacter in josnCharacters)
            {
                // A comma ends the current line, and the next element starts at the current
                // indent.
                if (josnCharacter == ',')
                {
                    resultJSON.Append(josnCharacter);
                    resultJSON.Append('\n');

                    resultJSON.Append(' ', count);
                }
                else if (josnCharacter == '{')
                {
                    // The opening brace stays at the end of its line, and the indent grows before
                    // the break, so the first member sits one level deeper.
                    resultJSON.Append(josnCharacter);
                    count += 4;

                    resultJSON.Append('\n');
                    resultJSON.Append(' ', count);
                }
                else if (josnCharacter == '}')
                {
                    // For a closer the indent shrinks first, then the brace goes on its own line
                    // at the outer level; the Max clamp keeps surplus closers at column 0, because
                    // StringBuilder.Append with a negative repeat count throws.
                    count = System.Math.Max(count - 4, 0);

                    resultJSON.Append('\n');
                    resultJSON.Append(' ', count);
                    resultJSON.Append(josnCharacter);
                }
                else if (josnCharacter == '[')
                {
                    resultJSON.Append(josnCharacter);

                    // Arrays are indented exactly like objects.
                    count += 4;
                    resultJSON.Append('\n');

                    resultJSON.Append(' ', count);
                }
                else if (josnCharacter == ']')
                {
                    count = System.Math.Max(count - 4, 0);
                    resultJSON.Append('\n');

                    resultJSON.Append(' ', count);
                    resultJSON.Append(josnCharacter);
                }
                else
                {
                    // All other characters are kept as they are, including spaces already in the
                    // input, so a pre-spaced string keeps those spaces after the new indent.
                    resultJSON.Append(josnCharacter);
                    continue;
                }
            }
            return resultJSON.ToString();
        }

        /// <summary>
        ///	Hashtable型からJSONっぽいStringを作成する。
        /// </summary>
        /// <param name="table">整形する文字列</param>
        /// <returns>JSONの文字列</returns>
        public static string MakeIndentFormattedJSONString(Hashtable json)
        {
            if (json == null) { return string.Empty; }

            // The table is encoded to one JSON string and passed through the string formatter, so
            // both overloads give the same layout.
            return JSONUtil.MakeIndentFormattedJSONString(NewJSON.JsonEncode(json));
        }

        /// <summary>
        ///	整形されたJSONっぽいStringからJSONObjectに変換する
        /// </summary>
        /// <param name="json">整形された文字列</param>
        /// <returns>JSONObject</returns>
        public static Hashtable ToJSONObject(string jsonText)
        {
            // Null text returns null without calling the decoder.
            if (jsonText == null) { return null; }
            var obj = NewJSON.JsonDecode(jsonText);
            // Only an object root is returned; a root that decodes to an array, a primitive or
            // null gives null.
            if (obj != null)
            {
                var table = obj as Hashtable;
                if (table != null)
                {
                    return table;
                }
            }
            return null;
        }

        /// <summary>
        ///	指定したキーに対応する値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <returns>取得したオブジェクト</returns>
        public static double GetNumberFromJSON(Hashtable json, string key)
        {
            // Both arguments are checked here, because the generic helpers below assume neither is
            // null.
            if (json == null) { throw new System.ArgumentNullException("json is null"); }
            if (key == null) { throw new System.ArgumentNullException("key is null"); }
            // A missing key throws KeyNotFoundException, a key holding null returns 0, and any
            // stored value that is not a boxed double throws InvalidCastException.
            return JSONUtil.GetPrimitiveTypeValueFromJSON<double>(json, key);
        }

        /// <summary>
        ///	指定したキーに対応する値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <returns>取得したオブジェクト</returns>
        public static bool GetBooleanFromJSON(Hashtable json, string key)
        {
            if (json == null) { throw new System.ArgumentNullException("json is null"); }
            if (key == null) { throw new System.ArgumentNullException("key is null"); }
            // A stored null reads as false; a non-bool value throws InvalidCastException.
            return JSONUtil.GetPrimitiveTypeValueFromJSON<bool>(json, key);
        }

        /// <summary>
        ///	指定したキーに対応する値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <returns>取得したオブジェクト</returns>
        public static string GetStringFromJSON(Hashtable json, string key)
        {
            if (json == null) { throw new System.ArgumentNullException("json is null"); }
            if (key == null) { throw new System.ArgumentNullException("key is null"); }
            // A stored null returns null, a non-string value throws InvalidCastException, and a
            // missing key throws KeyNotFoundException.
            return JSONUtil.GetReferenceTypeValueFromJSON<string>(json, key);
        }

        /// <summary>
        ///	指定したキーに対応する値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <returns>取得したオブジェクト</returns>
        public static ArrayList GetArrayFromJSON(Hashtable json, string key)
        {
            if (json == null) { throw new System.ArgumentNullException("json is null"); }
            if (key == null) { throw new System.ArgumentNullException("key is null"); }
            return JSONUtil.GetReferenceTypeValueFromJSON<ArrayList>(json, key);
        }

        /// <summary>
        ///	指定したキーに対応する値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <returns>取得したオブジェクト</returns>
        public static double[] GetNumberArrayFromJSON(Hashtable json, string key)
        {
            if (json == null) { throw new System.ArgumentNullException("json is null"); }
            if (key == null) { throw new System.ArgumentNullException("key is null"); }
            // The ArrayList is copied into a typed array with ToArray(Type); an element that
            // cannot be stored in a double[], such as a string, makes ToArray throw.
            return JSONUtil.GetArrayFromJSON(json, key).ToArray(typeof(double)) as double[];
        }

        /// <summary>
        ///	指定したキーに対応する値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <returns>取得したオブジェクト</returns>
        public static bool[] GetBooleanArrayFromJSON(Hashtable json, string key)
        {
            if (json == null) { throw new System.ArgumentNullException("json is null"); }
            if (key == null) { throw new System.ArgumentNullException("key is null"); }
            // Same pattern for bool elements; a double element in the list makes the copy throw.
            return JSONUtil.GetArrayFromJSON(json, key).ToArray(typeof(bool)) as bool[];
        }

        /// <summary>
        ///	指定したキーに対応する値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <returns>取得したオブジェクト</returns>
        public static string[] GetStringArrayFromJSON(Hashtable json, string key)
        {
            if (json == null) { throw new System.ArgumentNullException("json is null"); }
            if (key == null) { throw new System.ArgumentNullException("key is null"); }
            // Same pattern for string elements.
            return JSONUtil.GetArrayFromJSON(json, key).ToArray(typeof(string)) as string[];
        }

        /// <summary>
        ///	指定したキーに対応する値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <returns>取得したオブジェクト</returns>
        public static Hashtable GetTableFromJSON(Hashtable json, string key)
        {
            if (json == null) { throw new System.ArgumentNullException("json is null"); }
            if (key == null) { throw new System.ArgumentNullException("key is null"); }
            // A nested object comes back as the same Hashtable instance stored in json, not a
            // copy.
            return JSONUtil.GetReferenceTypeValueFromJSON<Hashtable>(json, key);
        }

        /// <summary>
        ///	指定したキーに対応するプリミティブ型値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <typeparam name="T">取得する値の型</typeparam>
        /// <returns>取得した値</returns>
        private static T GetPrimitiveTypeValueFromJSON<T>(Hashtable json, string key) where T : struct
        {
            // The key must be present even when its value is null; a missing key and a stored null
            // take different paths.
            if (json.ContainsKey(key))
            {
                try
                {
                    if (json[key] != null)
                    {
                        // Unboxing needs the exact boxed type: for T double, a boxed double works,
                        // but a boxed int or a string under the key throws InvalidCastException.
                        return (T)json[key];
                    }
                    // A stored null becomes default(T), i.e. 0 for double and false for bool.
                    return default(T);
                }
                catch (System.InvalidCastException e)
                {
                    throw e;
                }
            }
            // Reached only when the key is absent.
            throw new System.Collections.Generic.KeyNotFoundException(
                string.Format("GetPrimitiveTypeValueFromJSON : {0} not found in table.", key)
            );
        }

        /// <summary>
        ///	指定したキーに対応する参照型値をHashtableから取り出す
        /// </summary>
        /// <param name="table">取得元Hashtable</param>
        /// <param name="key">取得するtableのキー</param>
        /// <typeparam name="T">取得する値の型</typeparam>
        /// <returns>取得した値</returns>
        private static T GetReferenceTypeValueFromJSON<T>(Hashtable json, string key) where T : class
        {
            if (json.ContainsKey(key))
            {
                if (json[key] != null)
                {
                    // The as-cast gives null for a wrong type; because null values were handled
                    // just above, a null here can only mean the type did not match.
                    T result = json[key] as T;
                    if (result != null)
                    {
                        return result;
                    }
                    else
                    {
                        throw new System.InvalidCastException(
                            string.Format("GetReferenceTypeValueFromJSON : failed to cast json[{0}] to {1}", key, typeof(T))
                        );
                    }
                }
                else
                {
                    // An explicit null value returns null, unlike a missing key, which throws.
                    return null;
                }
            }
            throw new System.Collections.Generic.KeyNotFoundException(
                string.Format("GetPrimitiveTypeValueFromJSON : {0} not found in table.", key)
            );
        }

        /// <summary>
        ///	例外を投げないファンクション集
        /// </summary>
        public static class NoExeption
        {
            /// <summary>
            ///	指定したキーに対応する値をHashtableから取り出す
            /// </summary>
            /// <param name="table">取得元Hashtable</param>
            /// <param name="key">取得するtableのキー</param>
            /// <returns>取得したオブジェクト</returns>
            public static double? GetNumberFromJSON(Hashtable json, string key)
            {
                // Each reader in this class wraps its lookup in a catch-all, so null arguments,
                // missing keys and wrong types all give the same null (or default), and the caller
                // cannot tell these cases apart.
                try
                {
                    if (json == null || key == null)
                    {
                        return null;
                    }

                    // The ContainsKey test returns null for a missing key without taking the
                    // throwing path; a key holding null still reads as 0 through the helper, not
                    // as null.
                    return (json.ContainsKey(key)) ? JSONUtil.GetPrimitiveTypeValueFromJSON<double>(json, key) : (double?)null;
                }
                catch
                {
                    return null;
                }
            }
            /// <summary>
            ///	指定したキーに対応する値をHashtableから取り出し, 指定したEnumに変換して取得
            /// </summary>
            /// <param name="table">取得元Hashtable</param>
            /// <param name="key">取得するtableのキー</param>
            /// <returns>取得したオブジェクト</returns>
            public static T GetEnumValueOrDefaultFromJSON<T>(Hashtable json, string key, T defaultValue = default(T)) where T : struct, System.IConvertible
            {
                try
                {
                    if (json == null || key == null)
                    {
                        return defaultValue;
                    }
                    // A non-enum T, a missing key or a null argument returns defaultValue.
                    if (typeof(T).IsEnum == true && json.ContainsKey(key))
                    {
                        // The int cast truncates toward zero, so 2.9 becomes 2; a stored null
                        // reads as 0.
                        int typeAsInt = (int)JSONUtil.GetPrimitiveTypeValueFromJSON<double>(json, key);
                        T typeAsEvent = (T)System.Enum.ToObject(typeof(T), typeAsInt);
                        // Only defined members are returned: with an enum defining 0 to 3, a
                        // stored 7.0 becomes 7, fails IsDefined, and defaultValue is returned.
                        if (System.Enum.IsDefined(typeof(T), typeAsEvent))
                        {
                            return typeAsEvent;
                        }
                    }
                    return defaultValue;
                }
                catch
                {
                    return defaultValue;
                }
            }
            /// <summary>
            ///	指定したキーに対応する値をHashtableから取り出す
            /// </summary>
            /// <param name="table">取得元Hashtable</param>
            /// <param name="key">取得するtableのキー</param>
            /// <returns>取得したオブジェクト</returns>
            public static bool? GetBooleanFromJSON(Hashtable json, string key)
            {
                try
                {
                    if (json == null || key == null)
                    {
                        return null;
                    }

                    // A stored null reads as false rather than null.
                    return (json.ContainsKey(key)) ? JSONUtil.GetPrimitiveTypeValueFromJSON<bool>(json, key) : (bool?)null;
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            ///	指定したキーに対応する値をHashtableから取り出す
            /// </summary>
            /// <param name="table">取得元Hashtable</param>
            /// <param name="key">取得するtableのキー</param>
            /// <returns>取得したオブジェクト</returns>
            public static string GetStringFromJSON(Hashtable json, string key)
            {
                try
                {
                    if (json == null || key == null)
                    {
                        return null;
                    }

                    // A stored null and a non-string value both give null here.
                    return (json.ContainsKey(key)) ? JSONUtil.GetReferenceTypeValueFromJSON<string>(json, key) : null;
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            ///	指定したキーに対応する値をHashtableから取り出す
            /// </summary>
            /// <param name="table">取得元Hashtable</param>
            /// <param name="key">取得するtableのキー</param>
            /// <returns>取得したオブジェクト</returns>
            public static ArrayList GetArrayFromJSON(Hashtable json, string key)
            {
                try
                {
                    if (json == null || key == null)
                    {
                        return null;
                    }

                    // The returned list is the stored ArrayList itself, not a copy.
                    return (json.ContainsKey(key)) ? JSONUtil.GetReferenceTypeValueFromJSON<ArrayList>(json, key) : null;
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            ///	指定したキーに対応する値をHashtableから取り出す
            /// </summary>
            /// <param name="table">取得元Hashtable</param>
            /// <param name="key">取得するtableのキー</param>
            /// <returns>取得したオブジェクト</returns>
            public static double[] GetNumberArrayFromJSON(Hashtable json, string key)
            {
                try
                {
                    if (json == null || key == null)
                    {
                        return null;
                    }
                    // The no-throw array reader is used, so a missing key, a null value or a
                    // non-array value gives null before any conversion.
                    ArrayList arr = JSONUtil.NoExeption.GetArrayFromJSON(json, key);

                    // An element that cannot be copied into the double[] makes ToArray throw; the
                    // catch below turns that into null too.
                    return (arr == null) ? null : arr.ToArray(typeof(double)) as double[];
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            ///	指定したキーに対応する値をHashtableから取り出す
            /// </summary>
            /// <param name="table">取得元Hashtable</param>
            /// <param name="key">取得するtableのキー</param>
            /// <returns>取得したオブジェクト</returns>
            public static bool[] GetBooleanArrayFromJSON(Hashtable json, string key)
            {
                try
                {
                    if (json == null || key == null)
                    {
                        return null;
                    }
                    ArrayList arr = JSONUtil.NoExeption.GetArrayFromJSON(json, key);

                    // Same as the number version, with bool elements.
                    return (arr == null) ? null : arr.ToArray(typeof(bool)) as bool[];
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            ///	指定したキーに対応する値をHashtableから取り出す
            /// </summary>
            /// <param name="table">取得元Hashtable</param>
            /// <param name="key">取得するtableのキー</param>
            /// <returns>取得したオブジェクト</returns>
            public static string[] GetStringArrayFromJSON(Hashtable json, string key)
            {
                try
                {
                    if (json == null || key == null)
                    {
                        return null;
                    }
                    ArrayList arr = JSONUtil.NoExeption.GetArrayFromJSON(json, key);

                    // Same as the number version, with string elements.
                    return (arr == null) ? null : arr.ToArray(typeof(string)) as string[];
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            ///	指定したキーに対応する値をHashtableから取り出す
            /// </summary>
            /// <param name="table">取得元Hashtable</param>
            /// <param name="key">取得するtableのキー</param>
            /// <returns>取得したオブジェクト</returns>
            public static Hashtable GetTableFromJSON(Hashtable json, string key)
            {
                try
                {
                    if (json == null || key == null)
                    {
                        return null;
                    }

                    // A stored null, a missing key and a non-table value all give null.
                    return (json.ContainsKey(key)) ? JSONUtil.GetReferenceTypeValueFromJSON<Hashtable>(json, key) : null;
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
