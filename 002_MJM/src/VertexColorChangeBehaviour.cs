/*
 * Paints every vertex color of the object's mesh with the public color each frame. Awake takes the
 * mesh from a SkinnedMeshRenderer's shared mesh, or else from a MeshFilter. If the mesh has
 * vertices but no colors, Awake creates a color array so the repaint has entries to fill.
 */
using UnityEngine;

[RequireComponent(typeof(Mesh))]
public class VertexColorChangeBehaviour : MonoBehaviour
{
	private enum MeshType
	{
		skin,
		meshfilter
	}

	private Mesh mesh;
	public Color color = Color.white;

	private void updateColors()
	{
		// Meshes that still have no colors, such as ones with zero vertices, are left alone.
		if( mesh.colors.Length <= 0 ){ return; }
		Color[] colors = new Color[mesh.colors.Length];

		for ( int loop = 0; loop < mesh.colors.Length; loop++ )
		{
			colors[loop] = color;
		}
		mesh.colors = colors;
	}

	private void Awake()
	{
		SkinnedMeshRenderer renderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		if(renderer)
		{
			// sharedMesh is the asset itself, so the color change reaches every renderer using it,
			// while MeshFilter.mesh gives this object its own copy.
			mesh = renderer.sharedMesh;
		}
		else
		{
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			if (filter)
			{
				mesh = filter.mesh;
			}
		}

		if (mesh && mesh.colors.Length == 0 && mesh.vertexCount > 0) 
		{
            mesh.colors = new Color[mesh.vertexCount];
		}
	}

	private void Update()
	{
		if(mesh)
		{
			updateColors();
		}
	}
}
