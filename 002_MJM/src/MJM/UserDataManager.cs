/*
 * Keeps a process-wide static map from UserDataType keys to boxed values, each tagged with the
 * exact type it was first stored as. Reads, typed checks, replacement and removal succeed only
 * when the requested type equals that stored type exactly, so base classes and interfaces never
 * match. Value types are read through the out overload or GetNullableData, and reference types
 * through the class-constrained GetData, which returns null on a miss.
 */
using System.Collections.Generic;
using System;

namespace MJM
{
    // Keyとデータの型が一意になるように完全予約制
    // Nullableな値型を取得するには、GetNullableData<T>を使用する
    public static class UserDataManager
    {
        public static bool GetData<T>(UserDataType dataType, out T dataValue)
        {
            bool result = false;
            dataValue = default(T);

            UserData data;
            // Type equality is exact, so asking for object or a base class of the stored type
            // fails; on failure dataValue stays default(T).
            if (dataBank.TryGetValue(dataType, out data) && typeof(T) == data.DataType)
            {
                dataValue = (T)data.DataValue;
                result = true;
            }

            return result;
        }

        public static T? GetNullableData<T>(UserDataType dataType) where T : struct 
        {
            UserData data;
            if (dataBank.TryGetValue(dataType, out data) && typeof(T) == data.DataType)
            {
                return (T)data.DataValue;
            }

            return null; 
        }

        public static T GetData<T>(UserDataType dataType) where T : class
        {
            UserData data;
            if (dataBank.TryGetValue(dataType, out data) && typeof(T) == data.DataType)
            {
                return (T)data.DataValue;
            }

            return null; 
        }

        public static bool HasData<T>(UserDataType dataType)
        {
            bool result = false;

            UserData data;
            if (dataBank.TryGetValue(dataType, out data) && typeof(T) == data.DataType)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Ignores the stored type, unlike the generic overload.
        /// </summary>
        public static bool HasData(UserDataType dataType)
        {
            return dataBank.ContainsKey(dataType);
        }

        public static bool SetData<T>(UserDataType dataType, T dataValue)
        {
            bool result = false;

            // The first SetData fixes the key's type: SetData<int>(k, 1) then SetData<long>(k, 2L)
            // returns false and keeps 1.
            if (dataBank.ContainsKey(dataType))
            {
                if (typeof(T) == dataBank[dataType].DataType)
                {
                    dataBank[dataType] = new UserData() { DataType = typeof(T), DataValue = dataValue };
                    result = true;   
                }
            }
            else
            {
                // Null is stored as a value too, so HasData reports it as present.
                dataBank[dataType] = new UserData() { DataType = typeof(T), DataValue = dataValue };
                result = true;
            }

            return result;
        }

        public static bool RemoveData<T>(UserDataType dataType)
        {
            if (HasData<T>(dataType))
            {
                // Removal needs the matching type; a wrong T leaves the entry and returns false.
                dataBank.Remove(dataType);
                return true;
            }
            return false;
        }

        static Dictionary<UserDataType, UserData> dataBank = new Dictionary<UserDataType, UserData>();

        struct UserData
        {
            public Type DataType;
            public object DataValue;
        }
    }
}
