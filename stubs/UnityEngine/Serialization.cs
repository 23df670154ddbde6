// Stand-in for the Unity engine: the serializer's defaults for a new component — serialized strings, arrays, lists and
// [Serializable] objects are never null, as the engine leaves them after AddComponent or in a scene; and the serialized
// fields of an asset read from a JSON file (a ScriptableObject), by the fields' names.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedDefaults
    {
        /// <summary>Sets the serialized fields that the JSON object names (numbers, strings, booleans, arrays, [Serializable] objects).</summary>
        internal static void Read(object target, System.Text.Json.JsonElement json)
        {
            foreach (var p in json.EnumerateObject())
            {
                var f = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) f.SetValue(target, Value(f.FieldType, p.Value));
            }
        }

        static object Value(Type type, System.Text.Json.JsonElement json)
        {
            if (type == typeof(string)) return json.GetString();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, json.GetInt32());
            if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                var items = json.EnumerateArray().ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Value(type.GetElementType(), items[i]), i);
                return array;
            }
            var value = Activator.CreateInstance(type);
            Fill(value);
            Read(value, json);
            return value;
        }

        internal static void Fill(object target, int depth = 0)
        {
            if (target == null || depth > 7) return;
            for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetValue(target) != null) continue;
                    var ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) value = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !ft.IsAbstract && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                             && ft.GetCustomAttribute<SerializableAttribute>() != null && ft.GetConstructor(Type.EmptyTypes) != null && depth < 7)
                    {
                        value = Activator.CreateInstance(ft);
                        Fill(value, depth + 1);
                    }
                    if (value != null) f.SetValue(target, value);
                }
            }
        }
    }
}
