/*
 * Adds a certificate check that accepts a server certificate only when .NET reports no SSL policy
 * errors.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class DummySslPolicy
{
	public static void Register()
	{
		ServicePointManager.ServerCertificateValidationCallback += ValidateRemoteCertificate;
	}

	public static bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		return sslPolicyErrors == SslPolicyErrors.None;
	}
}
