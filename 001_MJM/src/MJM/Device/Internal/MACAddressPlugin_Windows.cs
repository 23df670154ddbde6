/*
 * Collects the machine's six-byte hardware addresses from the network interfaces reported by .NET,
 * skipping loopback. It splits them into accepted addresses, which are returned, and rejected
 * ones, which are published through the static InvalidMACAddrs array. GetMACAddress takes the
 * first accepted address, so the interface ordering decides which one wins. isValidMACAddress
 * rejects an address when its leading bytes match a fixed prefix table. InvalidMACAddrs is shared
 * static state: it is cleared at the start of every GetMACAddresses call and refilled at its end,
 * so it only reflects the latest call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace MJM.Device.Internal
{
    /// <summary>
    /// Windows 環境向けのMACアドレス取得プラグイン。
    /// //
    /// Plugin to acquire MAC address for Windows environment.
    /// </summary>
    internal class MACAddressPlugin_Windows : IMACAddressPlugin
    {
        //======================================================================
        #region 静的変数
        //======================================================================

        /// <summary>
        /// 無効なMACアドレス一覧。
        /// //
        /// Invalid MAC address list.
        /// </summary>
        public static MACAddress[] InvalidMACAddrs = null;

        #endregion

        //======================================================================
        #region パブリックメソッド
        //======================================================================

        /// <summary>
        /// MACアドレスを取得する。
        /// //
        /// Get MAC Address.
        /// </summary>
        /// <returns>MACアドレス</returns>
        /// <returns>MAC Address</returns>
        public MACAddress GetMACAddress()
        {
            var addrs = GetMACAddresses();
            // When every address is rejected or none exists, the array is empty and the default
            // value of MACAddress is returned.
            return addrs.FirstOrDefault();
        }

        /// <summary>
        /// 全てのMACアドレスを取得する。
        /// 取得したMACアドレス群で明らかに有効でないものは、
        /// InvalidMACAddrs変数に格納される。
        /// //
        /// Get all MAC addresses.
        /// MAC addresses that are clearly not valid in the acquired MAC addresses,
        /// Stored in InvalidMACAddrs variable.
        /// </summary>
        /// <returns>MACアドレス</returns>
        /// <returns>MAC Address</returns>
        public MACAddress[] GetMACAddresses()
        {
            // 初期化
            // Initialize
            InvalidMACAddrs = null;
            // Rejected addresses are kept rather than dropped so callers can inspect them through
            // InvalidMACAddrs after the call.
            var invalidMacaddrs = new List<MACAddress>();

            var validMacaddrs = new List<MACAddress>();

            // 起動中、有効な NetworkInterface の一覧を取得する。
            // During startup, get a list of valid NetworkInterface.
            var ifaces = NetworkInterface.GetAllNetworkInterfaces();

            // 利用可能な NetworkInterface を走査して、同時に返却用リストに要素追加
            // Scan available NetworkInterface and add elements to return list at the same time
            ifaces = ifaces.OrderBy(key => key.OperationalStatus).ToArray();
            // OrderBy sorts ascending on the enum's underlying value, and Up has the lowest value,
            // so up interfaces come first. The sort is stable, so ties keep the order the system
            // reported.
            foreach (var iface in ifaces)
            {
                // タイプがLoopbackは除外する。
                // Type Loopback is excluded.
                if (iface.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;

                // 物理アドレスオブジェクトを取得する。
                // Get physical address object.
                var physicalAddress = iface.GetPhysicalAddress();

                // 物理アドレスオブジェクトのインスタンスが有効な場合は、ビット配列を得る。
                // ビット配列長が6でない場合はコンティニュー。返却用リストに要素追加。
                // If the instance of the physical address object is valid, get a bit array.
                // If the bit array length is not 6, the continuation. Add element to return list.
                if(physicalAddress!=null) {
                    var bits = physicalAddress.GetAddressBytes();
                    // Addresses of any other length, including empty ones, are skipped entirely
                    // and appear in neither the returned list nor InvalidMACAddrs.
                    if (bits.Length != 6) continue;
                    var addr = new MACAddress();
                    addr.a1 = bits[0];
                    addr.a2 = bits[1];
                    addr.a3 = bits[2];
                    addr.a4 = bits[3];
                    addr.a5 = bits[4];
                    addr.a6 = bits[5];
                    // Only six-byte, non-loopback addresses reach this split.
                    if (isValidMACAddress(addr))
                    {
                        validMacaddrs.Add(addr);
                    }
                    else
                    {
                        invalidMacaddrs.Add(addr);
                    }
                }
            }

            // 変数に格納する。
            // Store it in a variable.
            InvalidMACAddrs = invalidMacaddrs.ToArray();
            // The result may be empty but is never null.
            return validMacaddrs.ToArray();
        }

        #endregion

        //======================================================================
        #region プライベートメソッド
        //======================================================================

        /// <summary>
        /// 有効なMACアドレスであるかどうかを判定する。
        /// //
        /// Determines whether the valid MAC address.
        /// </summary>
        /// <param name="macaddr">MACアドレス</param>
        /// <param name="macaddr">MAC Address</param>
        /// <returns>有効可否</returns>
        /// <returns>validity / invalidity</returns>
        private bool isValidMACAddress(MACAddress macaddr)
        {
            // Each row is a pattern where null matches any byte, so only the first three bytes are
            // compared.
            var knownAddrs = new Nullable<byte>[][]
            {
                new Nullable<byte>[] { 0, 5, 105, null, null, null },
                new Nullable<byte>[] { 0, 12, 41, null, null, null },
                new Nullable<byte>[] { 0, 28, 20, null, null, null },
                new Nullable<byte>[] { 0, 80, 86, null, null, null },
            };

            foreach (var knownAddr in knownAddrs)
            {
                // The same six bytes are rebuilt for every pattern; the content does not change
                // between iterations.
                var addrbuf = new byte[] {
                    macaddr.a1,
                    macaddr.a2,
                    macaddr.a3,
                    macaddr.a4,
                    macaddr.a5,
                    macaddr.a6,
                };

                bool isthis = true;
                for (int i = 0; i < 6; i++)
                {
                    // Example: bytes 0,5,105,18,52,86 match the first row on 0, 5 and 105, and the
                    // three null slots are skipped. isthis stays true, so the address is rejected.
                    if (knownAddr[i] == null) continue;
                    // A single differing byte rules out this pattern, and the loop moves on to the
                    // next row.
                    if (knownAddr[i].Value != addrbuf[i])
                    {
                        isthis = false;
                        break;
                    }
                }
                // Any matching pattern rejects the address immediately; it is accepted only after
                // all four rows fail to match.
                if (isthis == true) return false;
            }
            return true;
        }

        #endregion
    }
}
