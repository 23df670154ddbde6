// Stand-in for the Unity engine: GL, immediate-mode drawing that keeps nothing but its matrix stack.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1, TRIANGLES = 4, QUADS = 7;
        static readonly Stack<(Matrix4x4, Matrix4x4)> stack = new Stack<(Matrix4x4, Matrix4x4)>();
        static int begun = -1;

        static Matrix4x4 modelview = Matrix4x4.identity, projection = Matrix4x4.identity;

        public static void Begin(int mode) { if (begun >= 0) Debug.LogError("GL.Begin already called"); begun = mode; }
        public static void End() { if (begun < 0) Debug.LogError("GL.End requires material.SetPass before!"); begun = -1; }
        /// <summary>
        /// Vertex, Vertex3, Color and TexCoord keep nothing, so nothing is drawn, unlike Unity,
        /// which sends them between Begin and End.
        /// </summary>
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
        public static void TexCoord(Vector3 v) { }
        public static void PushMatrix() { stack.Push((modelview, projection)); }
        public static void PopMatrix() { if (stack.Count == 0) { Debug.LogError("Matrix stack empty"); return; } var t = stack.Pop(); modelview = t.Item1; projection = t.Item2; }
        public static void LoadOrtho() { modelview = Matrix4x4.identity; projection = Matrix4x4.Ortho(0f, 1f, 0f, 1f, -1f, 100f); }
        public static void LoadPixelMatrix() { modelview = Matrix4x4.identity; projection = Matrix4x4.Ortho(0f, Screen.width, 0f, Screen.height, -1f, 100f); }
        public static void MultMatrix(Matrix4x4 m) { modelview = m; }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
