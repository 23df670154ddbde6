/*
 * Internal contract for the display object of a treasure item. It exposes name, visibility,
 * priority, readiness, disposal state, its GameObject and Transform, and an AEU.SpriteBase, and it
 * sets the texture.
 */
using System;
using UnityEngine;
using MJM.Item.Treasure.TreasureProperty;
using MJM.Item.Treasure.TreasureDisp;
using AEU = DraveBex;

namespace MJM.Item.Treasure.TreasureProperty
{
	internal interface ITreasureProperty : IDisposable
	{
		string name
		{
			get;
			set;
		}

		bool Visible
		{
			get;
			set;
		}

		int Priority
		{
			get;
			set;
		}

		bool IsReady
		{
			get;
		}

		/// <summary>
		/// Lets holders check whether the item has already been disposed.
		/// </summary>
		bool IsDisposed
		{
			get;
		}

		GameObject gameObject
		{
			get;
		}
		
		Transform transform
		{
			get;
		}

		AEU.SpriteBase aeItem
		{
			get;
		}

		void SetTexture ( UnityEngine.Texture texture );
	}
}
