using UnityEngine;
using DraveBex;

namespace MJM.SystemUI
{
	/// <summary>
	/// The common push button of the dialogs and windows: a text button whose skin is chosen by
	/// colour. A colour without its own skin shows the stock button skin.
	/// </summary>
	public class CommonButton : AEWidget.TexturedRectButton
	{
		public enum Color
		{
			Green,
			Red,
			Blue,
			Gray,
		}

		public CommonButton(Color color, string text, int fontSize, int priority, AEScreens screen = AEScreens.User)
			: base(text, fontSize, loadSkin(color, false), loadSkin(color, true), priority, screen)
		{
			this.ButtonColor = color;
		}

		public Color ButtonColor { get; private set; }

		public float Width
		{
			get { return body.Width; }
		}

		public float Height
		{
			get { return body.Height; }
		}

		/// <summary>
		/// Skins are "ChipTexture/BUTTON_GREEN" and "ChipTexture/BUTTON_GREEN_PUSH" and so on.
		/// </summary>
		private static Texture loadSkin(Color color, bool push)
		{
			string path = "ChipTexture/BUTTON_" + color.ToString().ToUpperInvariant() + (push ? "_PUSH" : string.Empty);
			return Resources.Load<Texture>(path);
		}
	}
}
