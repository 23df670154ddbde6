/*
 * Static entry point that answers MAC address requests through one IMACAddressPlugin, a Windows
 * implementation created with the class.
 */
using MJM.Device.Internal;

namespace MJM.Device
{
	/// <summary>
	/// MACアドレス取得プラグインの窓口
	/// </summary>
	public static class MACAddressPlugin
	{
		static readonly IMACAddressPlugin plugin = new MACAddressPlugin_Windows();

		/// <summary>
		/// MACアドレスの取得
		/// </summary>
		public static MACAddress GetAddr()
		{
			return plugin.GetMACAddress();
		}
	}
}
