// Stand-in for the Unity engine: the part of the engine that a start drives — the scene table and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    /// <summary>The scenes of the build, in build order: a name and what the scene holds, made when it loads.</summary>
    public static class SceneTable
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        public static int Count { get { return scenes.Count; } }
        public static void Add(string name, Action build) { scenes.Add((name, build)); }
        public static void Clear() { scenes.Clear(); }
        public static string NameOf(int index) { return index >= 0 && index < scenes.Count ? scenes[index].name : ""; }
        public static int IndexOf(string name) { return scenes.FindIndex(s => s.name == name); }
        internal static void Build(int index) { scenes[index].build?.Invoke(); }
    }

    /// <summary>Runs frames: Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, then the scene loads asked for.</summary>
    public static class EngineLoop
    {
        public static event Action BeforeFrame;

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (var go in GameObject.All.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b != null && !b.destroyed && b.awoken && b.enabled) yield return b;
                }
            }
        }

        public static void Frame()
        {
            Time.Advance();
            InputFeed.Advance();
            BeforeFrame?.Invoke();
            foreach (var b in Live()) if (!b.started && !b.destroyed) { b.started = true; b.CallMessage("Start"); }
            foreach (var b in Live()) if (b.started) b.CallMessage("Update");
            foreach (var b in AllBehaviours()) foreach (var c in b.coroutines.ToArray()) if (b.gameObject && b.gameObject.activeInHierarchy) c.Step();
            foreach (var b in Live()) if (b.started) b.CallMessage("LateUpdate");
            foreach (var b in Live()) if (b.started && b.HasMessage("OnGUI")) { GUIPass.Begin(b); b.CallMessage("OnGUI"); GUIPass.End(); }
            foreach (var b in AllBehaviours()) foreach (var c in b.coroutines.ToArray()) if (b.gameObject && b.gameObject.activeInHierarchy) c.Step(true);
            SceneManager.ProcessPending();
        }

        static IEnumerable<MonoBehaviour> AllBehaviours()
        {
            foreach (var go in GameObject.All.ToArray())
                foreach (var c in go.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b != null && !b.destroyed && b.coroutines.Count > 0) yield return b;
                }
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !Application.quitRequested; i++) Frame(); }

        /// <summary>Runs frames until the condition holds or the frame count runs out; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Frame(); }
            return condition();
        }

        /// <summary>Loads the scene of build index 0 (or the one given, as the editor's play button does) as the player does at launch.</summary>
        public static void Boot(int sceneIndex = 0)
        {
            SceneManager.LoadScene(sceneIndex);
            SceneManager.ProcessPending();
        }

        /// <summary>Destroys every object and forgets the loaded scenes, so that a test can start again.</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.All.ToArray()) if (g.transform.parent == null) Object.Destroy(g);
            GameObject.All.Clear();
            BeforeFrame = null;
            SceneManager.ResetAll();
            PlayerPrefs.Reload();
            InputFeed.Clear();
        }
    }
}
