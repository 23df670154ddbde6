/*
 * Builds an axis-aligned box around cubes placed by transform matrices, then reports the box's
 * midpoint as a translation-only matrix and its extents as a size vector. clear resets the box,
 * and addObject passes a GameObject's local-to-world matrix to addCube.
 */
using System.Linq;

using UnityEngine;

namespace ObjDisp {
public class MyBounds {

public Vector3 aabb_min;
public Vector3 aabb_max;

public MyBounds() {
	this.clear();
}

public void clear() {
	// Min starts above max. A locked axis keeps these values, which gives a center of 0 and a size
	// of 2000 on that axis.
	aabb_min = new Vector3(1000f, 1000f, 1000f);
	aabb_max = new Vector3(-1000f, -1000f, -1000f);
}

public void addCube(Matrix4x4 in_mat, Vector3 in_size, bool in_lock_x, bool in_lock_y, bool in_lock_z) {
	var tmp_vertices = CubeShadowUtil.getTransformedVertices(in_mat, CubeShadowUtil.createCubeVertices(in_size));
	foreach(var v in tmp_vertices) {
		if (!in_lock_x) {
			aabb_min.x = Mathf.Min(this.aabb_min.x, v.x);
			aabb_max.x = Mathf.Max(this.aabb_max.x, v.x);
		}
		if (!in_lock_y) {
			aabb_max.y = Mathf.Max(this.aabb_max.y, v.y);
			aabb_min.y = Mathf.Min(this.aabb_min.y, v.y);
		}
		if (!in_lock_z) {
			aabb_max.z = Mathf.Max(this.aabb_max.z, v.z);
			aabb_min.z = Mathf.Min(this.aabb_min.z, v.z);
		}
	}
}

public void addObject(GameObject in_obj, Vector3 in_size, bool in_lock_x=false, bool in_lock_y=false, bool in_lock_z=false) {
	this.addCube(in_obj.transform.localToWorldMatrix, in_size, in_lock_x, in_lock_y, in_lock_z);
}

public Matrix4x4 getCenterMatrix() {
	var tmp_mat = Matrix4x4.identity;
	var tmp_center = new Vector3();
	// Example: min (0,0,0) and max (2,4,6) give translation (1,2,3) and size (2,4,6).
	tmp_center = (this.aabb_min + this.aabb_max) * 0.5f;
	tmp_mat.m03 = tmp_center.x;
	tmp_mat.m13 = tmp_center.y;
	tmp_mat.m23 = tmp_center.z;
	return tmp_mat;
}

public Vector3 getSizeVector() {
	var ret = new Vector3();
	ret = this.aabb_max - this.aabb_min;
	ret.x = Mathf.Abs(ret.x);
	ret.y = Mathf.Abs(ret.y);
	ret.z = Mathf.Abs(ret.z);
	return ret;
}

} // --- end of class MyBounds ---

} // --- end of namespace ObjDisp ---
