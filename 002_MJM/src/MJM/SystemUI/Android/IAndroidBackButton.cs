/*
 * Declares one method that an implementer provides to respond when the Android back button is
 * pressed.
 */
namespace MJM.SystemUI.Android {

	public interface IAndroidBackButton
	{
		void onAndroidBackButtonPush();
	}
}
