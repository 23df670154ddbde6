/*
 * Declares the result code of the login/licenseAgreement request and the callback that returns it
 * with the transport success flag and the HTTP status.
 */
using System.Net;
using MJM;
  using System.Security.Cryptography;

namespace MJM.Network.Login
{
    //=========================================================
    /// <summary>
    /// 利用規約同意API login/licenseAgreement レスポンスコード
    /// </summary>
    public enum LicenseAgreementStatusCode {
        /// <summary>
        /// Unknown is 0, the default, so a status that was never set reads as Unknown; OK is 1 and
        /// NG is 2.
        /// </summary>
        Unknown,
        OK,
        NG,
    }

    //=========================================================
    /// <summary>
    /// 利用規約同意レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveLicenseAgreementCallback (
        bool success,
        HttpStatusCode statusCode,
        LicenseAgreementStatusCode licenseAgreementStatus);
}
