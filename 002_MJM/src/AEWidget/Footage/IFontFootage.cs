/*
 * Declares disposable text footage with settable text, alignment, color and font size, read-only
 * integer width and height, and write-only bounds.
 */
using System;
using AE;
using UnityEngine;
namespace AEWidget.Footage
{
	public interface IFontFootage : IFootage, IDisposable, IItem, IHierarchyObj
	{
		string Text
		{
			get;
			set;
		}

		TextAlignment Alignment
		{
			get;
			set;
		}

		Color FontColor
		{
			get;
			set;
		}

		int FontSize
		{
			get;
			set;
		}

		int Width
		{
			get;
		}

		int Height
		{
			get;
		}

		Vector2 Bounds
		{
			set;
		}
	}
}
