/*
 * Small helpers that mirror chosen vector components, flip a screen point vertically or complement
 * color channels.
 */
using UnityEngine;

namespace DraveBex.Math
{
    public static class Invert
    {
        public static class Vec3
        {
            public static Vector3 X(Vector3 v) { return new Vector3( -v.x, v.y, v.z); }
            public static Vector3 Y(Vector3 v) { return new Vector3( v.x, -v.y, v.z); }
            public static Vector3 Z(Vector3 v) { return new Vector3( v.x, v.y, -v.z); }

            public static Vector3 XY(Vector3 v) { return new Vector3(-v.x, -v.y, v.z); }
            public static Vector3 YZ(Vector3 v) { return new Vector3(v.x, -v.y, -v.z); }
            public static Vector3 XZ(Vector3 v) { return new Vector3(-v.x, v.y, -v.z); }
        }

        public static class ScreenSpace
        {
            /// <summary>
            /// Works in viewport space. A viewport y of 0.25 becomes 0.75, which is then converted
            /// back to screen coordinates.
            /// </summary>
            public static Vector3 Y(Camera cam, Vector3 v)
            {
                Vector2 screenPos = cam.ScreenToViewportPoint(v);
                screenPos.y = 1.0f - screenPos.y;

                return cam.ViewportToScreenPoint(screenPos);
            }
        }

        public static class Col
        {
            /// <summary>
            /// Each channel c becomes 1 − c, so r 0.2 becomes 0.8. Alpha is left unchanged.
            /// </summary>
            public static Color RGB(Color color) { return new Color(1.0f - color.r, 1.0f - color.g, 1.0f - color.b, color.a); }
            public static Color R(Color color) { return new Color(1.0f - color.r, color.g, color.b, color.a); }
            public static Color G(Color color) { return new Color(color.r, 1.0f - color.g, color.b, color.a); }
            public static Color B(Color color) { return new Color(color.r, color.g, 1.0f - color.b, color.a); }
        }
    }
}
