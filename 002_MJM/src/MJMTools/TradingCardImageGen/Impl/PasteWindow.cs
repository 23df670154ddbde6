/*
 * Shows a draggable, scrollable IMGUI window holding an editable text area and exposes its current
 * text through GetText.
 */
using UnityEngine;

namespace MJMTools.TradingCardImageGen.Impl
{
	public class PasteWindow : MonoBehaviour
	{
		private int id = -1001;
		private string text = string.Empty;

		[SerializeField]
		private Rect rect = new Rect(260, 50, 150, 500);

		[SerializeField]
		private string windowName = string.Empty;

		private Vector2 windowPos = Vector2.zero;

		private void OnGUI()
		{
			GUILayout.Window(this.id, rect, this.window, windowName);
		}
		
		private void window(int id)
		{
			this.windowPos = GUILayout.BeginScrollView (this.windowPos);

			// The text is reassigned every frame so typed edits persist between OnGUI calls.
			this.text = GUILayout.TextArea (this.text, GUILayout.ExpandHeight(true));

			GUILayout.EndScrollView ();

			GUI.DragWindow();
		}

		public string GetText()
		{
			return this.text;
		}
	}
}
