// Stand-in for the Unity engine: Input and its touches, keys and sensors, holding what the start feeds in through StandIn.InputFeed.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>
        /// gravity is fixed at straight down here, whatever the feed holds, where Unity reports the
        /// gravity the device measures.
        /// </summary>
        public Vector3 gravity { get { return new Vector3(0f, -1f, 0f); } }
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float magneticHeading { get { return InputFeed.compassHeading; } }
    }

    public static class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();
        static readonly Compass compassValue = new Compass();

        public static int touchCount { get { return InputFeed.touches.Count; } }
        public static Touch[] touches { get { return InputFeed.touches.ToArray(); } }
        public static Touch GetTouch(int index) { return InputFeed.touches[index]; }

        public static Vector3 mousePosition { get { return InputFeed.mousePosition; } }
        /// <summary>
        /// Only button 0 ever reads as pressed in this stub; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && InputFeed.mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && InputFeed.mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && InputFeed.mouseUp; }

        public static bool GetKey(KeyCode key) { return InputFeed.keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return InputFeed.keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return InputFeed.keysUp.Contains(key); }

        public static Gyroscope gyro { get { return gyroscope; } }
        public static Compass compass { get { return compassValue; } }
    }
}
