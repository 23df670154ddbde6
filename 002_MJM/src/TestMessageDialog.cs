/*
 * Edits a MessageDialog live. A nested builder holds the message text and an on/off flag per
 * ButtonType. Start builds a first dialog with only OK checked. OnGUI then shows a text area and
 * one toggle per button type. When the text or any toggle changes in a GUI pass, the current
 * dialog is disposed and a new one is built from the builder. A hide button collapses the editor
 * to that single button.
 */
using UnityEngine;
using MJM.SystemUI;
using System.Linq;

public class TestMessageDialog : MonoBehaviour
{
	MessageDialog dialog;
	bool hide = false;
	GUIStyle buttonStyle;
	GUIStyle textAreaStyle;
	GUIStyle toggleStyle;
	GUIStyle labelStyle;

	/// <summary>
	/// The indexer and Create use each ButtonType cast to int as an array index into a flag array
	/// sized by the value count, so this holds only while the enum's values run from zero without
	/// gaps.
	/// </summary>
	class DialogBuilder
	{
		readonly int buttonCount;
		bool[] isUse;

		public string Message;

		public DialogBuilder()
		{
			Message = string.Empty;
			buttonCount = MessageDialog.ButtonType.GetValues(typeof(MessageDialog.ButtonType)).Length;
			isUse = new bool[buttonCount];
		}

		public bool this[MessageDialog.ButtonType button]
		{
			get
			{ 
				return isUse[(int)button];
			}

			set
			{
				isUse[(int)button] = value;
			}
		}

		public MessageDialog Create()
		{
			// Buttons keep the enum's value order regardless of the order they were checked; with
			// nothing checked, the dialog gets an empty array.
			return new MessageDialog(Message, ((MessageDialog.ButtonType[])MessageDialog.ButtonType.GetValues(typeof(MessageDialog.ButtonType))).
										Where(b => isUse[(int)b]).ToArray());
		}
	}

	DialogBuilder builder = new DialogBuilder();

	// Use this for initialization
	void Start () 
	{
		builder.Message = "ダイアログテスト";
		builder[MessageDialog.ButtonType.OK] = true;
		dialog = builder.Create();	
	}
	
	void OnGUI () 
	{
		// Styles are copied from GUI.skin here because GUI.skin is only usable inside OnGUI, and
		// working on copies keeps the font size changes out of the shared skin.
		if (buttonStyle == null) buttonStyle = new GUIStyle(GUI.skin.button);
		if (textAreaStyle == null) textAreaStyle = new GUIStyle(GUI.skin.textArea);
		if (toggleStyle == null) toggleStyle = new GUIStyle(GUI.skin.toggle);
		if (labelStyle == null) labelStyle = new GUIStyle(GUI.skin.label);

		int textSize = Mathf.CeilToInt(20.0f * MJM.ScreenUtil.getResolutionScale());
		labelStyle.fontSize = textSize;
		toggleStyle.fontSize = textSize;
		textAreaStyle.fontSize = textSize;
		buttonStyle.fontSize = textSize;
	
		GUILayout.Space(Global.StatusBar.BarHeight);

		GUILayout.Label(string.Format("画面サイズ {0} x {1}", Screen.width, Screen.height), labelStyle);
		GUILayout.Space(10.0f * MJM.ScreenUtil.getResolutionScale());

		if (hide)
		{
			if (GUILayout.Button("コンソール表示", buttonStyle))
			{
				hide = false;
			}
		}
		else
		{
			if (GUILayout.Button("コンソール非表示", buttonStyle))
			{
				hide = true;
			}

			GUILayout.Space(10.0f * MJM.ScreenUtil.getResolutionScale());

			bool changed = false;
			// TextArea returns the edited string, so the previous value is kept to detect an edit.
			string cachedText = builder.Message;

			builder.Message = GUILayout.TextArea(builder.Message, textAreaStyle, GUILayout.Width(250 * MJM.ScreenUtil.getResolutionScale()), GUILayout.Height(130 * MJM.ScreenUtil.getResolutionScale()));

			if (cachedText != builder.Message)
			{
				changed = true;
			}

			GUILayout.Space(10.0f * MJM.ScreenUtil.getResolutionScale());

			MessageDialog.ButtonType[] allTypes = (MessageDialog.ButtonType[])MessageDialog.ButtonType.GetValues(typeof(MessageDialog.ButtonType));
			
			foreach (MessageDialog.ButtonType type in allTypes)
			{
				bool cache = builder[type];
				builder[type] = GUILayout.Toggle(builder[type], type.ToString(), toggleStyle);

				if (cache != builder[type])
				{
					changed = true;
				}
			}

			// Any number of changes in one pass leads to a single dispose and rebuild.
			if (changed)
			{
				dialog.Dispose();
				dialog = builder.Create();
			}
		}
	}
}
