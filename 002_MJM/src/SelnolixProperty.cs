/*
 * Exposes fixed application constants as static read-only properties: version strings, a company
 * name and two crypt keys.
 */
using UnityEngine;

public class SelnolixProperty
{
    public static string AppVersion { get { return "1.0.0"; } }
    public static string SaveVersion { get { return "1"; } }
    public static string CompanyName { get { return "IxnoRo"; } }

    public static string CryptKey1 { get { return @"CRYPT_KEY_PLACEHOLDER"; } }
    public static uint CryptKey2 { get { return 0x8B31; } }
}
