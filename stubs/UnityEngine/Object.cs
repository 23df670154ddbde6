// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed, destroying;

        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public static bool operator ==(Object x, Object y) { bool xn = IsNull(x), yn = IsNull(y); return xn || yn ? xn && yn : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void Destroy(Object obj) { if (!IsNull(obj) && !obj.destroying) obj.DestroyNow(); }
        public static void Destroy(Object obj, float t) { Destroy(obj); }
        public static void DestroyImmediate(Object obj) { Destroy(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Destroy(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        protected virtual Object CloneObject() { return (Object)MemberwiseClone(); }
        internal Object CloneFresh() { var c = CloneObject(); c.destroyed = false; return c; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { var o = Instantiate(original, parent); var t = (o as GameObject)?.transform ?? (o as Component)?.transform; if (t != null) { t.position = position; t.rotation = rotation; } return o; }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
        public static Object Instantiate(Object original, Transform parent)
        {
            var o = Instantiate(original);
            var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (t != null && parent != null) t.SetParent(parent, false);
            return o;
        }
        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            if (go != null) return go.Clone();
            var comp = original as Component;
            if (comp != null) { var g = comp.gameObject.Clone(); return g.GetComponent(comp.GetType()); }
            var copy = original.CloneFresh();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in GameObject.All.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.components) if (c && type.IsInstanceOfType(c)) list.Add(c);
            }
            // As in the engine, the array's element type is the type asked for, so "FindObjectsOfType(typeof(X)) as X[]" works.
            if (!typeof(Object).IsAssignableFrom(type) || type == typeof(Object)) return list.ToArray();
            var typed = (Object[])Array.CreateInstance(type, list.Count);
            list.CopyTo(typed);
            return typed;
        }
    }
}
