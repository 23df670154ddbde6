/*
 * Seven internal values numbered 0 to 6 in declared order.
 */
namespace Login
{
	internal enum LoginAuthPriority
	{
		Title, 
		Layout,
		Banner, 
		PannelBase, 
		PannelButton, 
		PannelText,
		DorbetorLogo,
	}
}
