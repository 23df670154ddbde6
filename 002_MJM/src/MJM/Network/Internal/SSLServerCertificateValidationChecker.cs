/*
 * Server certificate callback. It rejects any certificate when there are policy errors or the
 * certificate is null. Otherwise it accepts only certificates whose Subject contains one of two
 * fixed domain substrings.
 */
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace MJM.Network.Internal
{
	internal static class SSLServerCertificateValidationChecker
	{
		public static bool Check(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			if ( sslPolicyErrors != SslPolicyErrors.None || certificate == null )
			{
				return false;
			}

			if ( certificate.Subject.Contains(".dorbetor-net.example") )
			{
				return true;
			}
			if ( certificate.Subject.Contains("*.dorbetor-mj.example") )
			{
				return true;
			}
			return false;
		}
	}
}
