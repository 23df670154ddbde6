/*
 * Adds a constructor that looks up the screen manager from an AEScreens value and otherwise passes
 * its arguments unchanged to TreasureDispAvatarItem.
 */
using AE;
using DraveBex;
using UnityEngine;


namespace MJM.Item.Treasure.TreasureDisp
{
	internal class	TreasureDispLegacy : TreasureDispAvatarItem
	{
		/// <summary>
		/// Both constructors end in the same base call.
		/// </summary>
		public TreasureDispLegacy( global::MJM.Item.ItemHeader header , bool isDefault , int priority , DraveBex.AEScreens screen ) : this( header , isDefault , priority , DraveBex.AEFunctions.GetAEManager( screen ) ){}
		public TreasureDispLegacy( global::MJM.Item.ItemHeader header , bool isDefault , int priority , AEAuthScreenManager      aeManger ) : base( header , isDefault , priority , aeManger ){}
	}




}
