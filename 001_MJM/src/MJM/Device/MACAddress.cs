/*
 * Holds a six-byte MAC address and formats it as colon-separated, two-digit uppercase hex pairs.
 */
namespace MJM.Device
{
	/// <summary>
	/// MACアドレス (6バイト)
	/// </summary>
	public struct MACAddress
	{
		public byte a1;
		public byte a2;
		public byte a3;
		public byte a4;
		public byte a5;
		public byte a6;

		public override string ToString()
		{
			return string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", a1, a2, a3, a4, a5, a6);
		}
	}
}
