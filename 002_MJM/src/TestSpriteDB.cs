/*
 * Builds a sprite database from the SPRITES composition of the assigned file set and places
 * sprites A, B and C on the user screen in a row, 50 units apart.
 */
using UnityEngine;

using DraveBex;
using DraveBex.SpriteDB;
using DraveBex.FileManage;

public class TestSpriteDB : MonoBehaviour
{
	/// <summary>
	/// Must be assigned in the Inspector; Start uses it with no check.
	/// </summary>
	public AEAuthFileSet aeFileSet;

	// Use this for initialization
	void Start () {
		AEAuthScreenManager screen = AEFunctions.GetAEManager (AEScreens.User);
		AE.IComposition comp =  aeFileSet.NewComposition ("SPRITES");
		SpriteDB db = new SpriteDB (comp);
		AESprite sprite = db.CreateSprite ("A", screen);
		sprite.transform.Translate (50, -50, 0);

		AESprite sprite2 = db.CreateSprite ("B", screen);
		sprite2.transform.Translate (100, -50, 0);

		AESprite sprite3 = db.CreateSprite ("C", screen);
		sprite3.transform.Translate (150, -50, 0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
