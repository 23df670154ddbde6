/*
 * Builds a SpriteFontCounter from the SPRITES composition and an AE player whose LABEL__TEXT layer
 * is given a sprite font from that same composition. After that, every Update rewrites the
 * counter's text with the frame count.
 */
using UnityEngine;
using System.Collections;
using AE;
using AEWidget;
using AEU = DraveBex;

public class TestSpriteFont : MonoBehaviour {
	public AEAuthFileSet aeFileSet;
	SpriteFontCounter counter;

	/// <summary>
	/// The CBA text set after three seconds is replaced by the frame count at the next Update.
	/// </summary>
	IEnumerator refresh()
	{
		yield return new WaitForSeconds(3.0f);

		counter.Clear();
		counter.SetText("CBA");
	}

	void CreateCounter()
	{
		IComposition comp = aeFileSet.NewComposition("SPRITES");
		counter = SpriteFontCounter.Create(comp, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User));

		counter.SetText("ABC");
		counter.Alignment = TextAlignment.Center;

		counter.transform.Translate(100, -100, 0);
	}

	void CreateSpriteFontOverride()
	{
		DraveBex.AEPlayer test = DraveBex.AEItemCreator.CreateAEPlayar("TEST", aeFileSet, DraveBex.AEScreens.User);
		test.transform.Translate(200, -100, 0);
		test.wrapMode = AEU.WrapMode.Loop;

		AEWidget.Footage.FontFootage text = test.FindTextLayer("LABEL__TEXT");
		// The layer's font is replaced before its text is set, so the text is drawn with the
		// sprite font.
		text.SpriteFont = new SpriteFont(aeFileSet.NewComposition("SPRITES"));
		text.Text = "123ABC";
	}

	// Use this for initialization
	void Start () 
	{
		CreateCounter();
		CreateSpriteFontOverride();
		StartCoroutine(refresh());
	}
	
	// Update is called once per frame
	void Update () 
	{
		counter.Clear();
		counter.SetText(Time.frameCount.ToString());
	}
}
