// Stand-in for the Unity engine: GameObject, holding its components and taking part in the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        internal int sceneHandle;
        // a blank placeholder of missing art (Placeholder.cs), and one that is an asset of a bundle, not in a scene
        internal bool placeholder, asset;
        bool activeSelfValue = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = SceneManagement.SceneManager.loadingSceneHandle;
            All.Add(this);
            AddComponent<Transform>();
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return activeSelfValue && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(sceneHandle); } }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) ActiveChanged(activeInHierarchy);
        }

        internal void ActiveChanged(bool nowActive)
        {
            foreach (var c in components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                if (nowActive) { b.EnsureAwake(); if (b.enabled) b.CallMessage("OnEnable"); }
                else if (b.enabled) b.CallMessage("OnDisable");
            }
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelfValue) child.gameObject.ActiveChanged(nowActive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            // The components it requires are added first, as the engine does.
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectRef = this;
            c.name = name;
            components.Add(c);
            var b = c as MonoBehaviour;
            if (b != null) SerializedDefaults.Fill(b);
            if (b != null && activeInHierarchy) { b.EnsureAwake(); if (b.enabled && !b.destroyed) b.CallMessage("OnEnable"); }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            var found = components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
            // On a placeholder, asking for a missing component of a type that Blank.Holds accepts
            // adds one on the spot, which Unity's GetComponent never does.
            return found == null && placeholder && Blank.Holds(type) ? AddComponent(type) : found;
        }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren<Component>(includeInactive).Where(type.IsInstanceOfType).ToArray(); }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        /// <summary>
        /// includeInactive is ignored, so components of inactive parents are always collected,
        /// while Unity skips them unless it is true.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in components.ToArray()) found |= c.Invoke(methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// options is ignored and a missing receiver is never reported, unlike Unity, which logs an
        /// error under RequireReceiver when no component answers.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (var child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// options is ignored here too, so no error is logged when nothing up the chain receives
        /// the message.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                var root = All.FirstOrDefault(g => g && g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
                var t = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
                return parts.Length == 1 ? root : t == null ? null : t.gameObject;
            }
            return All.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, since it keeps no tag list, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return All.FirstOrDefault(g => g && g.activeInHierarchy && g.tag == tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return All.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray(); }
        /// <summary>
        /// Gives a bare object named after the type, with none of the mesh, renderer and collider
        /// components that Unity adds.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }

        internal GameObject Clone()
        {
            var copy = new GameObject(name + "(Clone)");
            copy.activeSelfValue = activeSelfValue;
            copy.placeholder = placeholder;
            copy.layer = layer; copy.tag = tag;
            copy.transform.CopyFrom(transform);
            foreach (var c in components.Skip(1))
            {
                if (c.destroyed) continue;
                var nc = (Component)c.CloneFresh();
                nc.gameObjectRef = copy;
                var mb = nc as MonoBehaviour;
                if (mb != null) mb.ResetLifecycle();
                copy.components.Add(nc);
            }
            foreach (var child in transform.children.ToArray())
            {
                var cc = child.gameObject.Clone();
                cc.name = child.gameObject.name;
                cc.transform.SetParent(copy.transform, false);
            }
            if (copy.activeInHierarchy && transform.parent == null) copy.ActiveChanged(true);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed || destroying) return;
            destroying = true;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) c.DestroyNow();
            if (transform.parent != null) transform.parent.children.Remove(transform);
            destroyed = true;
            All.Remove(this);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
