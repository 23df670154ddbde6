/*
 * Shows a 150 by 150 graph texture on this object's mesh, redrawing five random points as a red
 * line every frame.
 */
using UnityEngine;

using AEWidget.Footage.Impl.GraphRender;

[RequireComponent(typeof(MeshRenderer))]
public class TestGraphTexture : MonoBehaviour
{
	private GraphTextrue graphTextrue;
	
	private MeshRenderer meshRender;
	
	// Use this for initialization
	void Start ()
	{
		this.graphTextrue = new GraphTextrue (150,150);
		
		Vector2[] points = new Vector2[5];
		for (int i = 0; i < 5; ++i) {
			// Both coordinates fall in 0.00 to 0.99, since the int Range excludes 100.
			points[i] = new Vector2(Random.Range(0,100) * 0.01f, Random.Range(0,100) * 0.01f);
		}
		
		graphTextrue.AddLine (1,Color.red,0,points);

		// The material is created once here; Update only swaps its main texture.
		Material mat = new Material (Shader.Find ("AEAuth/Default"));
		mat.mainTexture = graphTextrue.Texture;
		// RequireComponent on the class guarantees this lookup finds a renderer.
		this.meshRender = this.gameObject.GetComponent<MeshRenderer> ();
		this.meshRender.material = mat;

	}
	
	// Update is called once per frame
	void Update ()
	{
		graphTextrue.Clear ();
		
		Vector2[] points = new Vector2[5];
		for (int i = 0; i < 5; ++i) {
			points[i] = new Vector2(Random.Range(0,100) * 0.01f, Random.Range(0,100) * 0.01f);
		}
		graphTextrue.AddLine (2,Color.red,0,points);
		
		this.meshRender.material.mainTexture = graphTextrue.Texture;
	}
}
