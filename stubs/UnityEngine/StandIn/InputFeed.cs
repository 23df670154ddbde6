// Stand-in for the Unity engine: the start's way to feed Input (touches, keys, the on-screen keyboard) frame by frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Feeds Input. What is queued here plays out one step per frame, in the order queued, starting with the next frame
    /// that EngineLoop runs (each frame takes one step before the behaviours' Update). Positions are screen pixels,
    /// origin bottom-left, as Input.touches and Input.mousePosition report them. Finger 0 also drives mouse button 0
    /// and Input.mousePosition, as the engine does on a touch device.
    /// </summary>
    public static class InputFeed
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static Vector3 mousePosition;
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static float compassHeading;
        static readonly Queue<Action> steps = new Queue<Action>();

        /// <summary>Frames of queued steps still to play.</summary>
        public static int Pending { get { return steps.Count; } }
        /// <summary>True when nothing is queued and no finger or key is down.</summary>
        public static bool Idle { get { return steps.Count == 0 && touches.Count == 0 && keysHeld.Count == 0; } }

        /// <summary>A tap: finger 0 Began at the position on one frame, Ended there on the next.</summary>
        public static void Tap(float x, float y) { Tap(new Vector2(x, y), 0); }
        public static void Tap(Vector2 position) { Tap(position, 0); }
        /// <summary>A press held for holdFrames frames (Stationary) between Began and Ended.</summary>
        public static void Tap(Vector2 position, int holdFrames)
        {
            TouchDown(0, position);
            Wait(holdFrames);
            TouchUp(0);
        }
        /// <summary>A drag: Began at from, Moved over moveFrames frames in even steps to to, then Ended at to.</summary>
        public static void Drag(Vector2 from, Vector2 to, int moveFrames)
        {
            TouchDown(0, from);
            for (int i = 1; i <= moveFrames; i++) TouchMove(0, Vector2.Lerp(from, to, (float)i / moveFrames));
            TouchUp(0);
        }
        /// <summary>One step: the finger goes down (Began) at the position; it stays down (Stationary) until moved or lifted.</summary>
        public static void TouchDown(int fingerId, Vector2 position) { steps.Enqueue(() => Begin(fingerId, position)); }
        /// <summary>One step: the finger that is down moves to the position (Moved).</summary>
        public static void TouchMove(int fingerId, Vector2 position) { steps.Enqueue(() => Move(fingerId, position)); }
        /// <summary>One step: the finger is lifted where it is (Ended).</summary>
        public static void TouchUp(int fingerId) { steps.Enqueue(() => End(fingerId)); }
        /// <summary>Frames in which nothing new happens (a finger that is down stays Stationary).</summary>
        public static void Wait(int frames) { for (int i = 0; i < frames; i++) steps.Enqueue(null); }

        /// <summary>A key press: GetKeyDown and GetKey on one frame, GetKeyUp the next.</summary>
        public static void PressKey(KeyCode key) { HoldKey(key, 0); }
        /// <summary>A key held down for holdFrames frames more after the frame it went down.</summary>
        public static void HoldKey(KeyCode key, int holdFrames)
        {
            steps.Enqueue(() => { keysHeld.Add(key); keysDown.Add(key); });
            Wait(holdFrames);
            steps.Enqueue(() => { keysHeld.Remove(key); keysUp.Add(key); });
        }

        /// <summary>One step: the on-screen keyboard opened last gets this text and, when done, is closed as by its done key.</summary>
        public static void TypeOnKeyboard(string text, bool done = true)
        {
            steps.Enqueue(() =>
            {
                var k = TouchScreenKeyboard.current;
                if (k == null || !k.active) { Debug.LogWarning("InputFeed: no on-screen keyboard is open for \"" + text + "\""); return; }
                k.text = text;
                if (done) k.Close(false);
            });
        }

        /// <summary>One step: the platform's message to a scene object (UnitySendMessage): the method of that name on the
        /// active object of that name gets the text.</summary>
        public static void SendMessage(string objectName, string methodName, string message)
        {
            steps.Enqueue(() =>
            {
                var target = GameObject.Find(objectName);
                if (target == null) { Debug.LogWarning("InputFeed: no object " + objectName + " for " + methodName); return; }
                target.SendMessage(methodName, message);
            });
        }

        /// <summary>Sets the heading that Input.compass reports, in degrees.</summary>
        public static void SetCompassHeading(float degrees) { compassHeading = degrees; }

        /// <summary>Forgets what is queued, lifts every finger and key and forgets the open on-screen keyboard.</summary>
        public static void Clear()
        {
            steps.Clear(); touches.Clear(); keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            TouchScreenKeyboard.current = null;
        }

        /// <summary>Called by EngineLoop once a frame, after Time advances: ages last frame's input, then plays one step.</summary>
        internal static void Advance()
        {
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touches.Count; i++)
            {
                var t = touches[i];
                t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; t.deltaTime = Time.deltaTime;
                touches[i] = t;
            }
            keysDown.Clear(); keysUp.Clear();
            if (steps.Count > 0) { var step = steps.Dequeue(); if (step != null) step(); }

            bool wasHeld = mouseHeld;
            int f0 = touches.FindIndex(t => t.fingerId == 0);
            mouseHeld = f0 >= 0 && touches[f0].phase != TouchPhase.Ended && touches[f0].phase != TouchPhase.Canceled;
            if (f0 >= 0) mousePosition = touches[f0].position;
            mouseDown = mouseHeld && !wasHeld;
            mouseUp = wasHeld && !mouseHeld;
        }

        static void Begin(int fingerId, Vector2 position)
        {
            touches.RemoveAll(t => t.fingerId == fingerId);
            touches.Add(new Touch { fingerId = fingerId, position = position, deltaTime = Time.deltaTime, tapCount = 1, phase = TouchPhase.Began });
            touches.Sort((a, b) => a.fingerId.CompareTo(b.fingerId));
        }

        static void Move(int fingerId, Vector2 position)
        {
            int i = touches.FindIndex(t => t.fingerId == fingerId);
            if (i < 0) { Begin(fingerId, position); return; }
            var touch = touches[i];
            touch.deltaPosition = position - touch.position; touch.position = position; touch.phase = TouchPhase.Moved;
            touches[i] = touch;
        }

        static void End(int fingerId)
        {
            int i = touches.FindIndex(t => t.fingerId == fingerId);
            if (i < 0) return;
            var touch = touches[i];
            touch.phase = TouchPhase.Ended;
            touches[i] = touch;
        }
    }
}
