/*
 * Declares how to read the device's MAC address, either one address or an array of them.
 */
namespace MJM.Device.Internal
{
	internal interface IMACAddressPlugin
	{
		/**
		 * MACアドレスの取得
		 */
		MACAddress GetMACAddress();

		/**
		 * MACアドレスの取得
		 */
		MACAddress[] GetMACAddresses();
	}
}
