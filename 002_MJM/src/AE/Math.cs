/*
 * Numeric helpers for sampling a keyframed float curve with cubic Hermite segments, transforming a
 * vector by a matrix's 3x3 part, and building a Matrix4x4 in place. Each matrix method takes the
 * matrix by ref and post-multiplies it. Calling Translate, then RotateZ, then Scale therefore
 * gives M·T·Rz·S, and each step acts in the local space left by the earlier ones.
 */
using UnityEngine;

using System;

namespace AE {
  //===============================================================================
  //!	静的数学ユーティリティメソドグループ
  //===============================================================================
  public static class Math {
    //===============================================================================
    //!	キーの配列からアニメーション値を補間
    //===============================================================================
    public static float EvalAnimCurve( AE.AnimKey[] keys, float reqTime ) {
      // Keys must be non-empty and sorted by ascending time for the search below; a single key
      // gives a constant curve.
      int p0 = keys.Length;
      if( p0 == 1 ) return keys[0].value;

      int p1 = 0, p2 = p0 -1;

      int n;
      float ret;

      // Times outside the key range clamp to the end values. The search therefore only runs with
      // reqTime strictly inside the range, and it always finds a segment of positive length.
      if( reqTime <= keys[p1].time ) {
        ret = keys[p1].value;
      } else if( reqTime >= keys[p2].time ) {
        ret = keys[p2].value;
      } else {
        // Binary search keeping keys[p1].time < reqTime <= keys[p2].time until p2 == p1 + 1.
        // Example with times 0,1,2,3 and reqTime 1.5: n=1 sets p1=1, n=2 sets p2=2, then n equals
        // p1 and the loop stops.
        for( ;; ) {
          n = (p1 + p2) >> 1;
          if( p1 == n ) break;
          if( keys[n].time >= reqTime ) p2 = n;
          else p1 = n;
        }

        AE.AnimKey a0 = keys[p1];
        AE.AnimKey a1 = keys[p1 + 1];
        float t0 = a1.time - a0.time;

        float t = ( reqTime - a0.time ) / t0;
        float t2 = t * t;
        float t3 = t2 * t;
        // The Hermite basis is built from shared terms: h00 = _h1 + 1, h01 = -_h1, h10 = _h2 - t2
        // + t, h11 = _h2. Slopes are per unit time, so t0 scales them to the segment. At t = 0.5
        // both value weights are 0.5.
        float _h1 = 2.0f * t3 - 3.0f * t2;
        float _h2 = t3 - t2;

        ret = ( a0.value * ( _h1 + 1.0f ) + a1.value * -_h1 + t0 * ( ( a0.rslope * ( _h2 - t2 + t ) ) + ( a1.lslope * _h2 ) ) );
      }

      return ret;
    }

    //===============================================================================
    //!	memo : 3x3部分行列のみのため、各カラム1x3	区切りに注意
    //===============================================================================
    public static UnityEngine.Vector3 Transform( ref UnityEngine.Matrix4x4 m, UnityEngine.Vector3 v ) {
      // Uses only the 3x3 block, so translation is ignored; this suits directions, not positions.
      return new UnityEngine.Vector3( ( v.x * m.m00 + v.y * m.m01 + v.z * m.m02)
                                    , ( v.x * m.m10 + v.y * m.m11 + v.z * m.m12)
                                    , ( v.x * m.m20 + v.y * m.m21 + v.z * m.m22));
    }
    //===============================================================================
    //!	行列にスケーリングを掛ける
    //===============================================================================
    public static void Scale( ref UnityEngine.Matrix4x4 m, float x, float y, float z ) {
      // Scaling columns 0 to 2 equals M times a scale matrix, so the scale acts in local space and
      // the translation column is untouched.
      m.m00 *= x; m.m01 *= y; m.m02 *= z;
      m.m10 *= x; m.m11 *= y; m.m12 *= z;
      m.m20 *= x; m.m21 *= y; m.m22 *= z;
      m.m30 *= x; m.m31 *= y; m.m32 *= z;
    }
    //===============================================================================
    //!	行列に平行移動を掛ける
    //===============================================================================
    public static void Translate( ref UnityEngine.Matrix4x4 m, float x, float y, float z ) {
      // Equals M times a translation matrix, so the offset follows M's current axes: after
      // Scale(2,2,2) on identity, Translate(1,0,0) raises m03 by 2.
      m.m03 += m.m00 * x + m.m01 * y + m.m02 * z;
      m.m13 += m.m10 * x + m.m11 * y + m.m12 * z;
      m.m23 += m.m20 * x + m.m21 * y + m.m22 * z;
      m.m33 += m.m30 * x + m.m31 * y + m.m32 * z;
    }
    //===============================================================================
    //!	行列にX軸での回転を掛ける
    //===============================================================================
    public static void RotateX( ref UnityEngine.Matrix4x4 m, float rad ) {
      float sin = (float)System.Math.Sin( rad );
      float cos = (float)System.Math.Cos( rad );

      // Post-multiplies by an X rotation, mixing columns 1 and 2 of every row, row 3 included. tmp
      // and tmq keep the old pair because each new value reads both.
      float tmp = m.m01;
      float tmq = m.m02;
      m.m01 = tmq * sin + tmp * cos;
      m.m02 = tmq * cos - tmp * sin;

      tmp = m.m11;
      tmq = m.m12;
      m.m11 = tmq * sin + tmp * cos;
      m.m12 = tmq * cos - tmp * sin;

      tmp = m.m21;
      tmq = m.m22;
      m.m21 = tmq * sin + tmp * cos;
      m.m22 = tmq * cos - tmp * sin;

      tmp = m.m31;
      tmq = m.m32;
      m.m31 = tmq * sin + tmp * cos;
      m.m32 = tmq * cos - tmp * sin;
    }
    //===============================================================================
    //!	行列にY軸での回転を掛ける
    //===============================================================================
    public static void RotateY( ref UnityEngine.Matrix4x4 m, float rad ) {
      float sin = (float)System.Math.Sin( rad );
      float cos = (float)System.Math.Cos( rad );

      // Same pattern for Y on columns 0 and 2, with the sine signs of a Y rotation.
      float tmp = m.m00;
      float tmq = m.m02;
      m.m00 = tmp * cos - tmq * sin;
      m.m02 = tmp * sin + tmq * cos;

      tmp = m.m10;
      tmq = m.m12;
      m.m10 = tmp * cos - tmq * sin;
      m.m12 = tmp * sin + tmq * cos;

      tmp = m.m20;
      tmq = m.m22;
      m.m20 = tmp * cos - tmq * sin;
      m.m22 = tmp * sin + tmq * cos;

      tmp = m.m30;
      tmq = m.m32;
      m.m30 = tmp * cos - tmq * sin;
      m.m32 = tmp * sin + tmq * cos;
    }
    //===============================================================================
    //!	行列にZ軸での回転を掛ける
    //===============================================================================
    public static void RotateZ( ref UnityEngine.Matrix4x4 m, float rad ) {
      float sin = (float)System.Math.Sin( rad );
      float cos = (float)System.Math.Cos( rad );

      // Same pattern for Z on columns 0 and 1.
      float tmp = m.m00;
      float tmq = m.m01;
      m.m00 = tmq * sin + tmp * cos;
      m.m01 = tmq * cos - tmp * sin;

      tmp = m.m10;
      tmq = m.m11;
      m.m10 = tmq * sin + tmp * cos;
      m.m11 = tmq * cos - tmp * sin;

      tmp = m.m20;
      tmq = m.m21;
      m.m20 = tmq * sin + tmp * cos;
      m.m21 = tmq * cos - tmp * sin;

      tmp = m.m30;
      tmq = m.m31;
      m.m30 = tmq * sin + tmp * cos;
      m.m31 = tmq * cos - tmp * sin;
    }
  }
}
