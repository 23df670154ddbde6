/*
 * Plays a looping composition and redraws its graph layer every frame. Each frame picks three
 * random values, shows each in its own text label and draws them as a red line at x = 0, 0.5 and
 * 1.
 */
using UnityEngine;

using AEWidget.Footage;
using AEU = DraveBex;

public class TestGraphFootage : MonoBehaviour
{
	public AEAuthFileSet aeFileSet;
	
	private AEWidget.AEWidgetPlayer player;
	
	private GraphFootage graphFootage;
	
	private FontFootage label0;
	private FontFootage label1;
	private FontFootage label2;
	
	private Vector2[] points = new Vector2[3];

	// Use this for initialization
	void Start ()
	{
		player = DraveBex.AEItemCreator.CreateAEPlayar ("TEST", aeFileSet, DraveBex.AEScreens.User);
		player.wrapMode = AEU.WrapMode.Loop;
		player.Play ();
		
		AE.ILayer layer = player.composition.FindLayerByName ("TEST__GRAPH");
		graphFootage = AEWidget.Footage.GraphFootage.Override (layer);
		
		label0 = player.FindTextLayer ("LABEL0__TEXT");
		label1 = player.FindTextLayer ("LABEL1__TEXT");
		label2 = player.FindTextLayer ("LABEL2__TEXT");
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Random.Range with int arguments excludes the upper bound, so each value runs from 0.00
		// to 0.99 in steps of 0.01.
		var value0 = Random.Range(0,100) * 0.01f;
		var value1 = Random.Range(0,100) * 0.01f;
		var value2 = Random.Range(0,100) * 0.01f;
		
		label0.Text = "value:" + value0; 
		label1.Text = "value:" + value1;
		label2.Text = "value:" + value2;
		
		points[0] = new Vector2 (0, value0);
		points[1] = new Vector2 (0.5f, value1);
		points[2] = new Vector2 (1, value2);
		
		// Cleared each frame so only the newest three points are drawn.
		graphFootage.Clear ();
		graphFootage.AddLine (2, Color.red, 0, points);
	}
}
