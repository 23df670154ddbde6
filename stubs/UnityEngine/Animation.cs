// Stand-in for the Unity engine: Animator (parameters stored, states by hash; a blank placeholder's controller moves through the states that BlankLayout.txt gives it), the legacy Animation with its states, and AnimationClip; states advance by the game clock and move nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class RuntimeAnimatorController : Object
    {
    }

    public sealed class AnimationClip : Object
    {
        public AnimationClip() { name = ""; }
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int fullHash, shortHash; internal float normalized, len;
        public int fullPathHash { get { return fullHash; } }
        public int shortNameHash { get { return shortHash; } }
        public int nameHash { get { return fullHash; } }
        public float normalizedTime { get { return normalized; } }
        public float length { get { return len; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullHash || h == shortHash; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, AnimatorControllerParameter> parameterList = new Dictionary<int, AnimatorControllerParameter>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, (int hash, float start, float clock)> current = new Dictionary<int, (int, float, float)>();
        // a blank controller's state to come on a layer, and when
        readonly Dictionary<int, (int hash, float at)> next = new Dictionary<int, (int, float)>();
        bool entered;

        // The engine's hash of a name: the CRC-32 of its UTF-8 bytes.
        public static int StringToHash(string name) { var b = Encoding.UTF8.GetBytes(name ?? ""); return (int)(ImageCodec.Crc(b, 0, b.Length) ^ 0xFFFFFFFFu); }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return gameObject != null && gameObject.activeInHierarchy && enabled; } }
        /// <summary>
        /// For an object that is not a blank placeholder this is always 1 here, while Unity counts
        /// the layers of the assigned controller.
        /// </summary>
        public int layerCount { get { return gameObject != null && gameObject.placeholder ? Blank.Layers(gameObject) : 1; } }
        public AnimatorControllerParameter[] parameters { get { return parameterList.Values.ToArray(); } }

        /// <summary>
        /// Any parameter set or reset here is added to the list under the name it was given, or its
        /// hash when only a hash was used; in Unity the list comes from the controller, and setting
        /// a name it lacks only logs a warning.
        /// </summary>
        void Note(int id, AnimatorControllerParameterType type) { if (!parameterList.ContainsKey(id)) parameterList[id] = new AnimatorControllerParameter { name = names.TryGetValue(id, out var n) ? n : id.ToString(), type = type }; }
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static int Id(string name) { int h = StringToHash(name); names[h] = name; return h; }

        public void SetTrigger(string name) { SetTrigger(Id(name)); }
        public void SetTrigger(int id)
        {
            Note(id, AnimatorControllerParameterType.Trigger); bools[id] = true;
            int state, layer; float after;
            if (gameObject != null && gameObject.placeholder && Blank.Transition(gameObject, id, false, out state, out layer, out after))
            {
                // the trigger's own state plays first, then the one it leads to
                Play(id, layer, 0f); next[layer] = (state, Time.time + after); bools[id] = false;
            }
        }
        public void ResetTrigger(string name) { ResetTrigger(Id(name)); }
        public void ResetTrigger(int id) { Note(id, AnimatorControllerParameterType.Trigger); bools[id] = false; }
        public void SetBool(string name, bool value) { SetBool(Id(name), value); }
        public void SetBool(int id, bool value) { Note(id, AnimatorControllerParameterType.Bool); bools[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(Id(name), value); }
        public void SetInteger(int id, int value) { Note(id, AnimatorControllerParameterType.Int); ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(Id(name)); }
        public int GetInteger(int id) { int v; return ints.TryGetValue(id, out v) ? v : 0; }
        public void SetFloat(string name, float value) { SetFloat(Id(name), value); }
        public void SetFloat(int id, float value) { Note(id, AnimatorControllerParameterType.Float); floats[id] = value; }

        public void Play(string stateName) { Play(Id(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(Id(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(Id(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        /// <summary>
        /// This takes effect at once here, so the next state query already sees the new state,
        /// while Unity applies Play at its next animator update; a layer of -1 also becomes layer 0
        /// here, where Unity plays the first state of that name on any layer.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { entered = true; next.Remove(Math.Max(layer, 0)); current[Math.Max(layer, 0)] = (stateNameHash, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, Time.time); }

        // A state played here runs one second per cycle at speed 1; one never played reads as hash 0 at time 0.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            (int hash, float start, float clock) s;
            (int hash, float at) n;
            int first, firstLayer; float after;
            if (!entered && gameObject != null && gameObject.placeholder && Blank.Transition(gameObject, 0, true, out first, out firstLayer, out after)) { Play(0, firstLayer, 0f); next[firstLayer] = (first, Time.time + after); }
            if (next.TryGetValue(layerIndex, out n) && Time.time >= n.at) { next.Remove(layerIndex); current[layerIndex] = (n.hash, 0f, n.at); }
            if (!current.TryGetValue(layerIndex, out s)) return new AnimatorStateInfo { len = 1f };
            return new AnimatorStateInfo { fullHash = s.hash, shortHash = s.hash, len = 1f, normalized = s.start + (Time.time - s.clock) * speed };
        }
    }

    public sealed class AnimationState
    {
        float timeBase, clockBase;
        internal bool playing;
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }
        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public bool enabled { get { return playing; } set { if (value != playing) { timeBase = time; clockBase = Time.time; playing = value; } } }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }
        public float speed { get { return speedValue; } set { timeBase = time; clockBase = Time.time; speedValue = value; } }
        float speedValue = 1f;
        public float time { get { return playing ? timeBase + (Time.time - clockBase) * speedValue : timeBase; } set { timeBase = value; clockBase = Time.time; } }
        internal bool Running { get { return playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || (speedValue >= 0f ? time < length : time > 0f)); } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public bool isPlaying { get { return states.Any(s => s.Running); } }
        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName) { RemoveClip(newName); states.Add(new AnimationState(clip, newName)); }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }
        public AnimationClip GetClip(string name) { var s = this[name]; return s == null ? null : s.clip; }

        public bool Play() { return clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name); }
        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null && clip != null && clip.name == animation) { s = new AnimationState(clip, animation); states.Add(s); }
            if (s == null) return false;
            foreach (var o in states) if (o != s) { o.enabled = false; o.time = 0f; }
            if (!s.playing) s.time = 0f;
            s.enabled = true;
            return true;
        }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.Running; }
        public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
    }
}
