// Stand-in for the Unity engine: Matrix4x4, computed for real (column vectors, column-major storage).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
        public Matrix4x4(Vector4 c0, Vector4 c1, Vector4 c2, Vector4 c3)
        {
            m00 = c0.x; m10 = c0.y; m20 = c0.z; m30 = c0.w; m01 = c1.x; m11 = c1.y; m21 = c1.z; m31 = c1.w;
            m02 = c2.x; m12 = c2.y; m22 = c2.z; m32 = c2.w; m03 = c3.x; m13 = c3.y; m23 = c3.z; m33 = c3.w;
        }
        public float this[int row, int column] { get { return this[row + column * 4]; } set { this[row + column * 4] = value; } }
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }
        public static Matrix4x4 zero { get { return new Matrix4x4(); } }
        public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 }; } }
        public bool isIdentity { get { return this == identity; } }

        public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }
        public Vector4 GetRow(int i) { return new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]); }
        public void SetColumn(int i, Vector4 c) { this[0, i] = c.x; this[1, i] = c.y; this[2, i] = c.z; this[3, i] = c.w; }
        public void SetRow(int i, Vector4 r) { this[i, 0] = r.x; this[i, 1] = r.y; this[i, 2] = r.z; this[i, 3] = r.w; }
        public Vector3 GetPosition() { return new Vector3(m03, m13, m23); }
        public Quaternion rotation { get { return Quaternion.FromBasis(((Vector3)GetColumn(0)).normalized, ((Vector3)GetColumn(1)).normalized, ((Vector3)GetColumn(2)).normalized); } }
        public Vector3 lossyScale { get { return new Vector3(((Vector3)GetColumn(0)).magnitude, ((Vector3)GetColumn(1)).magnitude, ((Vector3)GetColumn(2)).magnitude); } }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03, y = m10 * p.x + m11 * p.y + m12 * p.z + m13, z = m20 * p.x + m21 * p.y + m22 * p.z + m23, w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            w = 1f / w;
            return new Vector3(x * w, y * w, z * w);
        }
        public Vector3 MultiplyPoint3x4(Vector3 p) { return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23); }
        public Vector3 MultiplyVector(Vector3 v) { return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z); }

        public static Matrix4x4 Translate(Vector3 v) { var m = identity; m.m03 = v.x; m.m13 = v.y; m.m23 = v.z; return m; }
        public static Matrix4x4 Scale(Vector3 v) { return new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1 }; }
        public static Matrix4x4 Rotate(Quaternion q)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f, xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2, wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new Matrix4x4
            {
                m00 = 1f - (yy + zz), m10 = xy + wz, m20 = xz - wy,
                m01 = xy - wz, m11 = 1f - (xx + zz), m21 = yz + wx,
                m02 = xz + wy, m12 = yz - wx, m22 = 1f - (xx + yy), m33 = 1f
            };
        }
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            var m = Rotate(q);
            m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x; m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y; m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            return m;
        }
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }
        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            var m = identity;
            m.m00 = 2f / (right - left); m.m11 = 2f / (top - bottom); m.m22 = -2f / (zFar - zNear);
            m.m03 = -(right + left) / (right - left); m.m13 = -(top + bottom) / (top - bottom); m.m23 = -(zFar + zNear) / (zFar - zNear);
            return m;
        }
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            float cot = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f), d = zNear - zFar;
            return new Matrix4x4 { m00 = cot / aspect, m11 = cot, m22 = (zFar + zNear) / d, m23 = 2f * zFar * zNear / d, m32 = -1f };
        }

        public float determinant { get { return Determinant(this); } }
        public Matrix4x4 transpose { get { return Transpose(this); } }
        public Matrix4x4 inverse { get { return Inverse(this); } }
        public static Matrix4x4 Transpose(Matrix4x4 m) { return new Matrix4x4(m.GetRow(0), m.GetRow(1), m.GetRow(2), m.GetRow(3)); }
        public static float Determinant(Matrix4x4 m)
        {
            double s0 = (double)m.m00 * m.m11 - (double)m.m10 * m.m01, s1 = (double)m.m00 * m.m12 - (double)m.m10 * m.m02, s2 = (double)m.m00 * m.m13 - (double)m.m10 * m.m03;
            double s3 = (double)m.m01 * m.m12 - (double)m.m11 * m.m02, s4 = (double)m.m01 * m.m13 - (double)m.m11 * m.m03, s5 = (double)m.m02 * m.m13 - (double)m.m12 * m.m03;
            double c5 = (double)m.m22 * m.m33 - (double)m.m32 * m.m23, c4 = (double)m.m21 * m.m33 - (double)m.m31 * m.m23, c3 = (double)m.m21 * m.m32 - (double)m.m31 * m.m22;
            double c2 = (double)m.m20 * m.m33 - (double)m.m30 * m.m23, c1 = (double)m.m20 * m.m32 - (double)m.m30 * m.m22, c0 = (double)m.m20 * m.m31 - (double)m.m30 * m.m21;
            return (float)(s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0);
        }
        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            double s0 = (double)m.m00 * m.m11 - (double)m.m10 * m.m01, s1 = (double)m.m00 * m.m12 - (double)m.m10 * m.m02, s2 = (double)m.m00 * m.m13 - (double)m.m10 * m.m03;
            double s3 = (double)m.m01 * m.m12 - (double)m.m11 * m.m02, s4 = (double)m.m01 * m.m13 - (double)m.m11 * m.m03, s5 = (double)m.m02 * m.m13 - (double)m.m12 * m.m03;
            double c5 = (double)m.m22 * m.m33 - (double)m.m32 * m.m23, c4 = (double)m.m21 * m.m33 - (double)m.m31 * m.m23, c3 = (double)m.m21 * m.m32 - (double)m.m31 * m.m22;
            double c2 = (double)m.m20 * m.m33 - (double)m.m30 * m.m23, c1 = (double)m.m20 * m.m32 - (double)m.m30 * m.m22, c0 = (double)m.m20 * m.m31 - (double)m.m30 * m.m21;
            double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
            if (det == 0 || double.IsNaN(det) || double.IsInfinity(det)) return zero;
            double k = 1.0 / det;
            return new Matrix4x4
            {
                m00 = (float)((m.m11 * c5 - m.m12 * c4 + m.m13 * c3) * k), m01 = (float)((-m.m01 * c5 + m.m02 * c4 - m.m03 * c3) * k), m02 = (float)((m.m31 * s5 - m.m32 * s4 + m.m33 * s3) * k), m03 = (float)((-m.m21 * s5 + m.m22 * s4 - m.m23 * s3) * k),
                m10 = (float)((-m.m10 * c5 + m.m12 * c2 - m.m13 * c1) * k), m11 = (float)((m.m00 * c5 - m.m02 * c2 + m.m03 * c1) * k), m12 = (float)((-m.m30 * s5 + m.m32 * s2 - m.m33 * s1) * k), m13 = (float)((m.m20 * s5 - m.m22 * s2 + m.m23 * s1) * k),
                m20 = (float)((m.m10 * c4 - m.m11 * c2 + m.m13 * c0) * k), m21 = (float)((-m.m00 * c4 + m.m01 * c2 - m.m03 * c0) * k), m22 = (float)((m.m30 * s4 - m.m31 * s2 + m.m33 * s0) * k), m23 = (float)((-m.m20 * s4 + m.m21 * s2 - m.m23 * s0) * k),
                m30 = (float)((-m.m10 * c3 + m.m11 * c1 - m.m12 * c0) * k), m31 = (float)((m.m00 * c3 - m.m01 * c1 + m.m02 * c0) * k), m32 = (float)((-m.m30 * s3 + m.m31 * s1 - m.m32 * s0) * k), m33 = (float)((m.m20 * s3 - m.m21 * s1 + m.m22 * s0) * k)
            };
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }
        public static Vector4 operator *(Matrix4x4 m, Vector4 v) { return new Vector4(m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w, m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w, m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w, m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w); }
        public static bool operator ==(Matrix4x4 a, Matrix4x4 b) { return a.GetColumn(0) == b.GetColumn(0) && a.GetColumn(1) == b.GetColumn(1) && a.GetColumn(2) == b.GetColumn(2) && a.GetColumn(3) == b.GetColumn(3); }
        public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }
        public bool Equals(Matrix4x4 o) { for (int i = 0; i < 16; i++) if (this[i] != o[i]) return false; return true; }
        public override bool Equals(object o) { return o is Matrix4x4 m && Equals(m); }
        public override int GetHashCode() { return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1); }
        public override string ToString() { return ToString("F5"); }
        public string ToString(string f) { return string.Format("{0}\t{1}\t{2}\t{3}\n{4}\t{5}\t{6}\t{7}\n{8}\t{9}\t{10}\t{11}\n{12}\t{13}\t{14}\t{15}\n", m00.ToString(f), m01.ToString(f), m02.ToString(f), m03.ToString(f), m10.ToString(f), m11.ToString(f), m12.ToString(f), m13.ToString(f), m20.ToString(f), m21.ToString(f), m22.ToString(f), m23.ToString(f), m30.ToString(f), m31.ToString(f), m32.ToString(f), m33.ToString(f)); }
    }
}
