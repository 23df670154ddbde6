// Stand-in for the Unity engine: UnityEngine.Assertions.Assert, logging a failed assertion as the engine does.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed. Value was False\nExpected: True"); }
        public static void IsTrue(bool condition, string message) { if (!condition) Debug.LogError("Assertion failed. Value was False\nExpected: True\n" + message); }
    }
}
