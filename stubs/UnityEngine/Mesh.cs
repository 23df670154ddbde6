// Stand-in for the Unity engine: Mesh, MeshFilter and CombineInstance; a mesh holds its vertex data and computes its bounds and normals.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
        Color[] cols = new Color[0];
                List<int[]> subIndices = new List<int[]> { new int[0] };
        List<MeshTopology> subTopology = new List<MeshTopology> { MeshTopology.Triangles };

        public Mesh() { name = ""; }

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uv0.Clone(); } set { uv0 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])uv1.Clone(); } set { uv1 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])(value ?? new Color[0]).Clone(); } }
        public Color32[] colors32 { get { return cols.Select(c => (Color32)c).ToArray(); } set { cols = (value ?? new Color32[0]).Select(c => (Color)c).ToArray(); } }
        public int[] triangles
        {
            get { return subIndices.Where((s, i) => subTopology[i] == MeshTopology.Triangles).SelectMany(s => s).ToArray(); }
            set { subIndices = new List<int[]> { (int[])(value ?? new int[0]).Clone() }; subTopology = new List<MeshTopology> { MeshTopology.Triangles }; }
        }
        public int vertexCount { get { return verts.Length; } }
        public Bounds bounds { get; set; }
        public int subMeshCount
        {
            get { return subIndices.Count; }
            set { while (subIndices.Count < value) { subIndices.Add(new int[0]); subTopology.Add(MeshTopology.Triangles); } if (value >= 0 && subIndices.Count > value) { subIndices.RemoveRange(value, subIndices.Count - value); subTopology.RemoveRange(value, subTopology.Count - value); } }
        }

        public void SetTriangles(int[] tris, int submesh) { SetIndices(tris, MeshTopology.Triangles, submesh); }
        public int[] GetTriangles(int submesh) { return subTopology[submesh] == MeshTopology.Triangles ? (int[])subIndices[submesh].Clone() : new int[0]; }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            if (submesh >= subMeshCount) subMeshCount = submesh + 1;
            subIndices[submesh] = (int[])indices.Clone(); subTopology[submesh] = topology;
        }
        internal int[] GetIndices(int submesh) { return (int[])subIndices[submesh].Clone(); }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }
        // Each vertex normal is the normalized sum of the faces that use it, weighted by face area.
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            var t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                var f = Vector3.Cross(verts[t[i + 1]] - verts[t[i]], verts[t[i + 2]] - verts[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }
        public void Clear()
        {
            verts = new Vector3[0]; norms = new Vector3[0]; uv0 = new Vector2[0]; uv1 = new Vector2[0]; cols = new Color[0];
            subIndices = new List<int[]> { new int[0] }; subTopology = new List<MeshTopology> { MeshTopology.Triangles }; bounds = new Bounds();
        }
        public void MarkDynamic() { }

        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        // Vertices of each part are taken through its transform; parts become one submesh, or one submesh each.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var v = new List<Vector3>(); var nm = new List<Vector3>(); var u = new List<Vector2>(); var u2 = new List<Vector2>(); var c = new List<Color>();
            var subs = new List<int[]>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int b = v.Count; var m = ci.mesh; var mat = useMatrices ? ci.transform : Matrix4x4.identity;
                v.AddRange(m.verts.Select(p => mat.MultiplyPoint3x4(p)));
                nm.AddRange(m.norms.Length == m.verts.Length ? m.norms.Select(p => mat.MultiplyVector(p).normalized) : new Vector3[m.verts.Length]);
                u.AddRange(m.uv0.Length == m.verts.Length ? m.uv0 : new Vector2[m.verts.Length]);
                u2.AddRange(m.uv1.Length == m.verts.Length ? m.uv1 : new Vector2[m.verts.Length]);
                c.AddRange(m.cols.Length == m.verts.Length ? m.cols : Enumerable.Repeat(Color.white, m.verts.Length));
                subs.Add(m.GetIndices(Math.Min(ci.subMeshIndex, m.subMeshCount - 1)).Select(i => i + b).ToArray());
            }
            Clear();
            verts = v.ToArray(); norms = nm.ToArray(); uv0 = u.ToArray(); uv1 = u2.ToArray(); cols = c.ToArray();
            if (mergeSubMeshes) triangles = subs.SelectMany(s => s).ToArray();
            else { subMeshCount = Math.Max(1, subs.Count); for (int i = 0; i < subs.Count; i++) SetTriangles(subs[i], i); }
            RecalculateBounds();
        }

        protected override Object CloneObject()
        {
            var m = (Mesh)base.CloneObject();
            m.subIndices = subIndices.Select(s => (int[])s.Clone()).ToList(); m.subTopology = new List<MeshTopology>(subTopology);
            return m;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh meshValue;
        public Mesh sharedMesh { get; set; }
        // As in the engine, reading mesh gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get { if (meshValue == null || meshValue != sharedMesh) { meshValue = sharedMesh == null ? new Mesh() : Instantiate(sharedMesh); sharedMesh = meshValue; } return meshValue; }
            set { meshValue = value; sharedMesh = value; }
        }
    }
}
