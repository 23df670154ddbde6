// Stand-in for the Unity engine: the Android Java bridge; Android is not the platform here, so every call does nothing and answers the default value, or an object where a Java object is asked (the device's objects exist).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }
        public void CallStatic(string methodName, params object[] args) { }
        // A device plugin the game calls (see AndroidPlugins) answers; every other call answers the default value.
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            object answer;
            return AndroidPlugins.TryCallStatic(className, methodName, args, out answer) && answer is ReturnType ? (ReturnType)answer : Answer<ReturnType>(methodName);
        }
        public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName); }
        static T Answer<T>(string name) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T); }
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;
        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }
    }
}
