using System.Collections.Generic;

namespace MJM.SystemUI.Android {

	/// <summary>
	/// The receivers of the back key, as a stack: the one pushed last (the front-most window or
	/// button) gets the key. Each receiver pops itself when it goes away.
	/// </summary>
	public class BackButtonEventManager
	{
		private static BackButtonEventManager instance = null;

		private readonly List<IAndroidBackButton> buttons = new List<IAndroidBackButton>();

		public static BackButtonEventManager getInstance()
		{
			if (instance == null) {
				instance = new BackButtonEventManager();
			}
			return instance;
		}

		public void pushButton(IAndroidBackButton button)
		{
			if (button != null) {
				buttons.Add(button);
			}
		}

		/// <summary>
		/// Removes the given receiver wherever it stands in the stack.
		/// </summary>
		public void popMatchButton(IAndroidBackButton button)
		{
			int index = buttons.LastIndexOf(button);
			if (index >= 0) {
				buttons.RemoveAt(index);
			}
		}

		/// <summary>
		/// Hands the back key to the top receiver; false when there is none.
		/// </summary>
		public bool onBackButtonPush()
		{
			if (buttons.Count == 0) {
				return false;
			}
			buttons[buttons.Count - 1].onAndroidBackButtonPush();
			return true;
		}
	}
}
