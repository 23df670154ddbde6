// Stand-in for the Unity engine: ScriptableObject, made by CreateInstance, which calls its Awake and OnEnable as the engine does.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Instances are built by reflection and then sent Awake and OnEnable; a class name that no
    /// loaded assembly resolves gives null without the warning that Unity logs.
    /// </summary>
    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) { var t = asm.GetType(className); if (t != null) return CreateInstance(t); }
            return null;
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            so.Message("Awake"); so.Message("OnEnable");
            return so;
        }
        internal void Message(string name) { var m = MonoBehaviour.FindMessage(GetType(), name); if (m == null) return; try { m.Invoke(this, null); } catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); } }
        internal override void DestroyNow() { if (destroyed) return; Message("OnDisable"); Message("OnDestroy"); base.DestroyNow(); }
    }
}
