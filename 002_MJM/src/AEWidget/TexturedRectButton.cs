/*
 * Makes a button whose size follows its text: a textured touchable rect is the body, and a
 * shadowed bold label is parented to it. Every margin or anchor change reruns pack, which resizes
 * the body from the label size plus margins and recomputes the anchor shared by body and label.
 * Two sprite states on the same renderer swap the body skin to the push texture on press and back
 * on exit or release.
 */
using UnityEngine;
using System;
using AEWidget.State;
using AEU = DraveBex;

#pragma warning disable 0219

namespace AEWidget
{
	public class TexturedRectButton : IDisposable
	{
		protected TexturedTouchableRect body;

		private int _priority;

		private AEU.LayoutPivot anchorPoint = AEU.LayoutPivot.MiddleCenter;

		private RectOffset margin = new RectOffset () { left = 30, right = 30, top = 10, bottom = 10 };

		protected Texture defaultTex;
		protected Texture pushTex;
		protected TextLabel textLabel;

		public TexturedRectButton (string text, int fontSize, Texture defaultTex, Texture pushTex, int priority, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User)
		{
			// A null texture argument falls back to the chip textures loaded from Resources.
			if (defaultTex == null) {
				this.defaultTex = Resources.Load<Texture> ("ChipTexture/BUTTON_DEFAULT");
			} else {
				this.defaultTex = defaultTex;
			}

			if (pushTex == null) {
				this.pushTex = Resources.Load<Texture> ("ChipTexture/BUTTON_PUSH");
			} else {
				this.pushTex = pushTex;
			}

			body = new TexturedTouchableRect (text, 0, 0, priority, aeScreen, this.defaultTex);

			textLabel = new TextLabel (text, fontSize, aeScreen);
			FontRender.FontRenderStyle fontStyle = new FontRender.FontRenderStyle (textLabel.Style);
			fontStyle.ShadowEnable = true;
			fontStyle.ShadowColor = Color.black;
			fontStyle.ShadowOffset = Vector2.one * 2;
			fontStyle.ShadowBlur = 2.0f;
			fontStyle.FontStyle = FontStyle.Bold;
			fontStyle.Alignment = TextAlignment.Center;
			textLabel.Style = fontStyle;

			textLabel.Alignment = TextAlignment.Center;
			textLabel.transform.Translate (0f, -(textLabel.FontSize + Margin), 0f);
			textLabel.transform.parent = body.transform;
			pack ();

			Priority = priority;
			// Both states wrap the same sprite renderer, so the look changes only through the
			// transition actions that assign body.Skin.
			var defaultState = new VisibleSpriteState (body.spriteRenderer);
			var pushState = new VisibleSpriteState (body.spriteRenderer);
			body.AddTransition (defaultState, Command.MouseOnDown, pushState, obj => body.Skin = this.pushTex);
			body.AddTransition (pushState, Command.MouseExited, defaultState, obj => body.Skin = this.defaultTex);
			// Leaving the button while pressed and releasing on it both return to the default
			// state, so either way a press ends with the default skin.
			body.AddTransition (pushState, Command.MouseUp, defaultState, obj => body.Skin = this.defaultTex);
			body.SetState (defaultState);
		}

		public GameObject gameObject {
			get { return body.gameObject; }
		}

		public Transform transform {
			get { return body.transform; }
		}

		public int Margin {
			get { return margin.left; }
			set {
				// One value is copied to all four sides, but the getter reports only the left
				// side, so after MarginTop is set alone, Margin no longer reflects it.
				margin.top = margin.bottom = margin.right = margin.left = value;
				pack ();
			}
		}

		public int MarginLeft {
			get { return margin.left; }
			set { margin.left = value; pack (); }
		}

		public int MarginRight {
			get { return margin.right; }
			set { margin.right = value; pack (); }
		}

		public int MarginTop {
			get { return margin.top; }
			set { margin.top = value; pack (); }
		}

		public int MarginBottom {
			get { return margin.bottom; }
			set { margin.bottom = value; pack (); }
		}

		public int Priority {
			set {
				this._priority = value;
				body.aeItem.priority = this._priority;
				// The label always sits one priority step above the body; for example, 10 gives
				// the label 11.
				textLabel.aeItem.priority = this._priority + 1;
			}
			get {
				return this._priority;
			}
		}

		public EventHandlerObject OnDown {
			get { return body.OnDown; }
			set { body.OnDown = value; }
		}

		public void SetAnchorPoint (AEU.LayoutPivot anchorPoint)
		{
			this.anchorPoint = anchorPoint;
			pack (anchorPoint);
		}

		public void Dispose ()
		{
			body.Dispose ();
			defaultTex = null;
			pushTex = null;
			textLabel.Dispose ();
		}

		protected virtual void pack ()
		{
			pack (anchorPoint);
		}

		protected void pack (AEU.LayoutPivot anchorPoint)
		{
			// Sizes are truncated to int before the margins are added. A label 100.6 by 20 with
			// the default margins (30 on each side, 10 top and bottom) gives a body 160 by 40.
			body.Width = (int)textLabel.Width + margin.left + margin.right;
			body.Height = (int)textLabel.Height + margin.top + margin.bottom;

			// Left and top pivots match no case and keep 0. Centre pivots take half the size
			// rounded up, and right or bottom pivots take the full size, so a 161 by 40 body with
			// MiddleCenter gets an anchor of (81, 20).
			Vector3 anchor = Vector3.zero;
			switch (anchorPoint) {
				case AEU.LayoutPivot.TopCenter:
				case AEU.LayoutPivot.MiddleCenter:
				case AEU.LayoutPivot.BottomCenter:
					anchor.x = Mathf.Ceil (body.Width * 0.5f);
					break;
				case AEU.LayoutPivot.TopRight:
				case AEU.LayoutPivot.MiddleRight:
				case AEU.LayoutPivot.BottomRight:
					anchor.x = body.Width;
					break;
			}
			switch (anchorPoint) {
				case AEU.LayoutPivot.MiddleLeft:
				case AEU.LayoutPivot.MiddleCenter:
				case AEU.LayoutPivot.MiddleRight:
					anchor.y = Mathf.Ceil (body.Height * 0.5f);
					break;
				case AEU.LayoutPivot.BottomLeft:
				case AEU.LayoutPivot.BottomCenter:
				case AEU.LayoutPivot.BottomRight:
					anchor.y = body.Height;
					break;
			}

			body.aeItem.anchorPoint = anchor;
			textLabel.aeItem.anchorPoint = anchor;
			textLabel.transform.localPosition = new Vector3 (MarginLeft, -MarginTop);
		}
	}
}
