// Stand-in for the Unity engine: SceneManager and Scene, loading scenes from the start's scene table.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        internal int Handle { get { return handle; } }
        public string name { get { return SceneManager.NameOf(handle); } }
        public int buildIndex { get { return SceneManager.IndexOf(handle); } }
        public bool isLoaded { get { var h = handle; return SceneManager.loaded.Any(s => s.handle == h); } }
        public bool IsValid() { return handle > 0; }
        /// <summary>
        /// The path is always built from the name under Assets/Scenes, whereas Unity gives the path
        /// of the scene's actual asset.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects() { var h = handle; return GameObject.All.ToArray().Where(g => g && g.sceneHandle == h && g.transform.parent == null).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal struct Loaded { public int handle; public int index; }
        internal static readonly List<Loaded> loaded = new List<Loaded>();
        internal static int loadingSceneHandle;
        static int nextHandle, activeHandle;
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pending = new List<(int, LoadSceneMode, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return SceneTable.Count; } }

        internal static string NameOf(int handle) { var l = loaded.FirstOrDefault(s => s.handle == handle); return l.handle == 0 ? "" : SceneTable.NameOf(l.index); }
        internal static int IndexOf(int handle) { var l = loaded.FirstOrDefault(s => s.handle == handle); return l.handle == 0 ? -1 : l.index; }

        public static Scene GetActiveScene() { return new Scene(activeHandle); }
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; var old = GetActiveScene(); activeHandle = scene.Handle; activeSceneChanged?.Invoke(old, scene); return true; }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index].handle); }
        /// <summary>
        /// Only an exact scene name matches here, whereas Unity's GetSceneByName also accepts the
        /// scene's path.
        /// </summary>
        public static Scene GetSceneByName(string name) { var l = loaded.FirstOrDefault(s => SceneTable.NameOf(s.index) == name); return new Scene(l.handle); }
        public static Scene GetSceneByBuildIndex(int index) { var l = loaded.FirstOrDefault(s => s.index == index); return new Scene(l.handle); }

        public static void LoadScene(string sceneName) { LoadScene(SceneTable.IndexOf(sceneName), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(SceneTable.IndexOf(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(sceneBuildIndex, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(SceneTable.IndexOf(sceneName), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(SceneTable.IndexOf(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(sceneBuildIndex, mode); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { Unload(GetSceneByName(sceneName)); return AsyncOperation.Done(); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { Unload(GetSceneByBuildIndex(sceneBuildIndex)); return AsyncOperation.Done(); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { Unload(scene); return AsyncOperation.Done(); }
        public static bool UnloadScene(string sceneName) { Unload(GetSceneByName(sceneName)); return true; }
        public static bool UnloadScene(int sceneBuildIndex) { Unload(GetSceneByBuildIndex(sceneBuildIndex)); return true; }

        static AsyncOperation Queue(int index, LoadSceneMode mode)
        {
            if (index < 0 || index >= SceneTable.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it is not in the scene table"); return AsyncOperation.Done(); }
            var op = new AsyncOperation();
            pending.Add((index, mode, op));
            return op;
        }

        static void Unload(Scene scene)
        {
            if (!scene.isLoaded) return;
            foreach (var g in scene.GetRootGameObjects()) if (!g.dontDestroy) Object.Destroy(g);
            loaded.RemoveAll(s => s.handle == scene.Handle);
            sceneUnloaded?.Invoke(scene);
            if (activeHandle == scene.Handle) activeHandle = loaded.Count > 0 ? loaded[0].handle : 0;
        }

        /// <summary>Loads the scenes asked for during the frame, at its end, as the engine does.</summary>
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var (index, mode, op) = pending[0];
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var g in GameObject.All.ToArray()) if (g && g.transform.parent == null && !g.dontDestroy) Object.Destroy(g);
                    foreach (var s in loaded.ToArray()) sceneUnloaded?.Invoke(new Scene(s.handle));
                    loaded.Clear();
                }
                int handle = ++nextHandle;
                loaded.Add(new Loaded { handle = handle, index = index });
                var old = GetActiveScene();
                if (mode == LoadSceneMode.Single || activeHandle == 0) { activeHandle = handle; Time.levelLoadTime = Time.time; }
                Debug.Log("Loading scene " + SceneTable.NameOf(index));
                int before = loadingSceneHandle;
                loadingSceneHandle = handle;
                try { SceneTable.Build(index); }
                finally { loadingSceneHandle = before == 0 ? activeHandle : before; }
                op.Complete();
                if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, GetActiveScene());
                sceneLoaded?.Invoke(new Scene(handle), mode);
            }
            loadingSceneHandle = activeHandle;
        }

        internal static void ResetAll() { pending.Clear(); loaded.Clear(); activeHandle = 0; loadingSceneHandle = 0; }
    }
}
