// Stand-in for the Unity engine: the Android Java bridge; Android is not the platform here, so every call does nothing and answers the default value.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void CallStatic(string methodName, params object[] args) { }
        // A device plugin the game calls (see AndroidPlugins) answers; every other call answers the default value.
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            object answer;
            return AndroidPlugins.TryCallStatic(className, methodName, args, out answer) && answer is ReturnType ? (ReturnType)answer : default(ReturnType);
        }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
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
