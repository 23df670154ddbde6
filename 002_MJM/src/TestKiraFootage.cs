using UnityEngine;

using AEWidget.Footage;

[RequireComponent(typeof(MeshRenderer))]
public class TestKiraFootage : MonoBehaviour
{
	private KiraMaterialManager kiraManager;
	
	// Use this for initialization
	void Start ()
	{
		// KiraMaterialManager supplies the material for this renderer and is updated every frame.
		kiraManager = new KiraMaterialManager ();
		
		this.GetComponent<Renderer>().material = kiraManager.Material;
	}
	
	// Update is called once per frame
	void Update ()
	{
		kiraManager.Update ();
	}
}
