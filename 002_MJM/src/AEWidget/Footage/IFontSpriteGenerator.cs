/*
 * An internal text-rendering contract with settable text and font bounds, read-only float width,
 * height and anchor, a render style, and disposed and UseInAE flags.
 */
using FontRender;
using UnityEngine;
namespace AEWidget.Footage
{
	internal interface IFontSpriteGenerator
	{
		string Text
		{
			get;
			set;
		}

		Vector2 FontBounds
		{
			get;
			set;
		}

		float Width
		{
			get;
		}

		float Height
		{
			get;
		}

		Vector2 Anchor
		{
			get;
		}

		FontRenderStyle FontRenderStyle
		{
			get;
		}

		bool IsDisposed
		{
			get;
		}

		bool UseInAE
		{
			get;
		}
	}
}
