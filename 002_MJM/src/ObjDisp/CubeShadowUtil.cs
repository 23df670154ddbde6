/*
 * Builds a projected shadow mesh for a box lit by a point light. calcShadowMesh creates the box's
 * eight corners around the origin and moves them into the world with the given matrix. It then
 * projects them from the light onto the plane y = 0. Working in the box's own space, it finds
 * which corners face away from the light and keeps as triangles only the box faces touching those
 * corners. The results are written into the caller's Mesh as eight vertices, per-vertex shadow
 * colours and a triangle index list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObjDisp
{
    public class CubeShadowUtil
    {
        /// <summary>
        /// 指定サイズの箱状ポリゴンの頂点配列を作成して返す。
        /// </summary>
        public static Vector3[] createCubeVertices(Vector3 in_size)
        {
            // Half extents keep the box centred on the origin. Indices 0–3 are the bottom corners
            // (y = -h) and 4–7 the top ones, with corner i+4 directly above corner i. The face
            // table in createShadowTriangle relies on this numbering.
            float w = in_size.x * 0.5f;
            float h = in_size.y * 0.5f;
            float d = in_size.z * 0.5f;
            
            Vector3[] vtx = new Vector3[8];
            vtx[0]=new Vector3(-w, -h, -d);
            vtx[1] = new Vector3(-w, -h, d);
            vtx[2] = new Vector3(w, -h, d);
            vtx[3] = new Vector3(w, -h, -d);
            vtx[4] =new Vector3(-w, h, -d);
            vtx[5] = new Vector3(-w, h, d);
            vtx[6] = new Vector3(w, h, d);
            vtx[7] = new Vector3(w, h, -d);
            return vtx;
        }
        /// <summary>
        /// 頂点座標を変形して返す
        /// </summary>
        /// <param name="in_mat"></param>
        /// <param name="in_vtx"></param>
        public static Vector3[] getTransformedVertices(Matrix4x4 in_mat, Vector3[] in_vtx)
        {
            Vector3[] out_vtx = new Vector3[in_vtx.Length];
            for (int i = 0; i < in_vtx.Length; i++)
                out_vtx[i] = in_mat.MultiplyPoint( in_vtx[i]);

            return out_vtx;
        }
        /// <summary>
        /// size で指定したキューブを in_eye_pos から見た時に視認可能な
        /// 頂点ID(0-7)のリスト
        /// </summary>
        public static bool[] getCubeVertexVisibilityList(Vector3 in_size, Vector3 in_eye_pos)
        {
            float w = in_size.x * 0.5f;
            float h = in_size.y * 0.5f;
            float d = in_size.z * 0.5f;

            int[] vis_count = new int[8];
            // A corner counts as visible when the eye lies beyond any face plane that corner sits
            // on, and each test marks the four corners of one face. For a 2×2×2 box and an eye at
            // (5, 0, 0), only the x > 1 test passes, so corners 2, 3, 6 and 7 are visible. An eye
            // inside the box passes no test and leaves every corner invisible.
            if (in_eye_pos.x > w)
            {
                vis_count[2]++; vis_count[3]++; vis_count[6]++; vis_count[7]++;
            }
            if (in_eye_pos.x < -w)
            {
                vis_count[0]++; vis_count[1]++; vis_count[4]++; vis_count[5]++;
            }
            if (in_eye_pos.y > h)
            {
                vis_count[4]++; vis_count[5]++; vis_count[6]++; vis_count[7]++;
            }
            if (in_eye_pos.y < -h)
            {
                vis_count[0]++; vis_count[1]++; vis_count[2]++; vis_count[3]++;
            }
            if (in_eye_pos.z > d)
            {
                vis_count[1]++; vis_count[2]++; vis_count[5]++; vis_count[6]++;
            }
            if (in_eye_pos.z < -d)
            {
                vis_count[0]++; vis_count[3]++; vis_count[4]++; vis_count[7]++;
            }

            bool[] rval = new bool[8];
            for (int i = 0; i < 8; i++)
                rval[i] = vis_count[i] > 0;

            return rval;
        }
        /// <summary>
        /// Holds the four corner indices of one box face in order around its edge, so entries 0 and
        /// 2, and 1 and 3, are its diagonals.
        /// </summary>
        private struct FaceVertices
        {
            public int[] vtx_id;
            public FaceVertices(int vtx0,int vtx1,int vtx2,int vtx3)
            {
                vtx_id = new int[4];
                vtx_id[0] = vtx0;
                vtx_id[1] = vtx1;
                vtx_id[2] = vtx2;
                vtx_id[3] = vtx3;
            }
            public bool isContains(int in_id)
            {
                foreach (int v in vtx_id)
                {
                    if (v == in_id)
                        return true;
                }
                return false;
            }
            public List<int> getTriangleList()
            {
                List<int> rval = new List<int>();
                rval.Add(vtx_id[0]);
                rval.Add(vtx_id[1]);
                rval.Add(vtx_id[2]);
                rval.Add(vtx_id[0]);
                rval.Add(vtx_id[2]);
                rval.Add(vtx_id[3]);
                return rval;
            }
            /// <summary>
            /// 対角線が短くなるように4角形を2分割する
            /// </summary>
            public List<int> getTriangleList(int center_id)
            {
                List<int> rval;
                // Splits the quad along the diagonal that passes through center_id. That is 0–2
                // when center_id is the first or third entry; any other id, including one not in
                // the face, gives 1–3.
                if (vtx_id[0] == center_id || vtx_id[2] == center_id)
                {
                    rval = new List<int>();
                    rval.Add(vtx_id[0]);
                    rval.Add(vtx_id[1]);
                    rval.Add(vtx_id[2]);
                    rval.Add(vtx_id[0]);
                    rval.Add(vtx_id[2]);
                    rval.Add(vtx_id[3]);
                    return rval;
                }
                else
                {// vtx_id[1] == center_id || vtx_id[3] == center_id
                    rval = new List<int>();
                    rval.Add(vtx_id[0]);
                    rval.Add(vtx_id[1]);
                    rval.Add(vtx_id[3]);
                    rval.Add(vtx_id[1]);
                    rval.Add(vtx_id[2]);
                    rval.Add(vtx_id[3]);
                    return rval;
                }
            }
        }
        /// <summary>
        /// invisible_vtx_list で指定した頂点が含まれる面のインデックスリストを返す
        /// </summary>
        public static List<int> createShadowTriangle(List<int> invisible_vtx_list)
        {
            // The six faces use the corner numbering of createCubeVertices, in this order: bottom,
            // -x, -z, +z, +x and top.
            FaceVertices[] face_list = new FaceVertices[]{
                new FaceVertices(0,1,2,3),
                new FaceVertices(0,4,5,1),
                new FaceVertices(0,3,7,4),
                new FaceVertices(6,2,1,5),
                new FaceVertices(6,7,3,2),
                new FaceVertices(6,7,4,5),
            };
            List<int> rval = new List<int>();

            foreach (FaceVertices face in face_list)
            {
                // A face is added once if it holds any listed corner, and the break stops a face
                // with several listed corners from adding duplicate triangles. With one listed
                // corner, each face is split through it; with more, along its fixed 0–2 diagonal.
                // An empty list gives no triangles.
                foreach (int vid in invisible_vtx_list)
                {
                    if (face.isContains(vid))
                    {
                        if (invisible_vtx_list.Count == 1)
                            rval.AddRange(face.getTriangleList(invisible_vtx_list[0]));
                        else
                            rval.AddRange(face.getTriangleList());
                        break;
                    }
                }
            }
            return rval;
        }
        /// <summary>
        /// in_listの頂点を in_eye から水平面(y=in_height)に投影して返す
        /// </summary>
        public static Vector3[] projectToHorizontalPlane(Vector3[] in_list, Vector3 in_eye, float in_height)
        {
            Vector3[] out_list = new Vector3[in_list.Length];
            int dst_index = 0;
            foreach (Vector3 v in in_list)
            {
                // Despite its name this points from the eye to the vertex, so scaling it further
                // continues the light ray past the vertex.
                Vector3 v_to_eye = v - in_eye;
                // A vertex level with the eye gives a ray parallel to the plane, so the whole
                // projection fails with null.
                if (v_to_eye.y == 0)
                {
                    return null;
                }
                // t makes the y of v + v_to_eye*t equal in_height. For example, with eye (0,10,0),
                // v (1,2,0) and height 0, v_to_eye is (1,-8,0), t is 0.25 and the result is
                // (1.25,0,0).
                float t = (v.y - in_height) / -v_to_eye.y;
                out_list[dst_index] = v + v_to_eye * t;
                dst_index++;
            }
            return out_list;
        }
        /// <summary>
        /// in_size を3次元空間で変形して in_mat を作用して in_light_pos に光源をおいた時の
        /// 影のメッシュを作成して out_dst にセットする
        /// </summary>
        public static bool calcShadowMesh(Matrix4x4 in_mat,Vector3 in_size, Vector3 in_light_pos, ref Mesh out_dst,DispConfig.ShadowShaderType in_shader_type )
        {
            // The mesh passed in is filled in place; a false result leaves it untouched.
            if (out_dst == null)
                return false;
            bool goFlag = true;
            Vector3[] src_vtx = createCubeVertices(in_size);
            Vector3[] dst_vtx = getTransformedVertices(in_mat, src_vtx);
            for (int i = 0; i < 8; i++)
            {// 他の牌とか卓面に深入りしてる場合は影つけない（目視で不格好なのを避けるため）
                // A corner at or above the light's height would project away from the floor or not
                // at all, so that case is rejected along with the depth check.
                if (dst_vtx[i].y >= in_light_pos.y || dst_vtx[i].y < -0.1f)
                {
                    goFlag = false;
                    break;
                }
            }
            if (!goFlag)
                return false;

            // Shadow positions are the world corners projected from the light onto y = 0. Null
            // would mean a corner level with the light, which the check above already excludes.
            Vector3[] light_vtx = projectToHorizontalPlane(dst_vtx, in_light_pos, 0);
            if (light_vtx == null)
                return false;

            Vector3[] eye_vtx = new Vector3[8];
            Color[] eye_color = new Color[8];
            for (int i = 0; i < 8; i++)
            {
                light_vtx[i].y += 0.05f;        // 床面にいく変を傾けておくと影が出やすいくらいの補正
                eye_vtx[i] = light_vtx[i];

                // Alpha falls as the corner rises. A corner at y 0.3 with a zero offset gives 0.7,
                // which LAYERED raises to 1.33 and the clamp cuts to 1. FLAT replaces the value
                // with a fixed one, and any other type keeps the offset result.
                float flat_clamped_alpha = (1.0f - dst_vtx[i].y)/1.0f;
                float alpha_offset = DispConfig.getShadowAlphaOffset();
                flat_clamped_alpha += alpha_offset;
                
                switch (in_shader_type)
                {
                    case DispConfig.ShadowShaderType.LAYERED:
                        flat_clamped_alpha *= 1.9f;
                        break;
                    case DispConfig.ShadowShaderType.FLAT:
                        flat_clamped_alpha = 0.19f;    // なぜか 0.2 だと明るすぎる
                        break;
                }
                flat_clamped_alpha = Mathf.Clamp01( flat_clamped_alpha );
                Color baseShadowColor = DispConfig.getShadowColor();
                eye_color[i] = new Color( baseShadowColor.r, baseShadowColor.g, baseShadowColor.b , flat_clamped_alpha );
            }

            // どの方向に光が降り注いでいるか。
            List<int> invisible_vtx_id_list = new List<int>();
            // Moving the light into the box's own space lets the axis-aligned tests of
            // getCubeVertexVisibilityList apply whatever rotation or scale in_mat has.
            Matrix4x4 iMat = in_mat.inverse;
            Vector3 light_pos_in_local = iMat.MultiplyPoint(in_light_pos);

            bool[] vis_list = getCubeVertexVisibilityList(in_size, light_pos_in_local);
            // Corners not facing the light choose the shadow faces. A light straight above the box
            // lists corners 0–3, so every face but the top is used, each split along 0–2, giving
            // 30 indices.
            for (int i = 0; i < vis_list.Length; i++)
            {
                if (vis_list[i] == false)
                    invisible_vtx_id_list.Add(i);
            }
            List<int> face_indices = createShadowTriangle(invisible_vtx_id_list);
            Mesh mesh = out_dst;

            // Vertices are assigned before triangles, so Unity already has eight vertices when it
            // checks the indices, all of which are 0–7.
            mesh.vertices = eye_vtx;
            mesh.colors = eye_color;
            mesh.triangles = face_indices.ToArray();
            return true;
        }
    }
}
