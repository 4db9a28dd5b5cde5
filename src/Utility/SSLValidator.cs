/*
 * Installs a process-wide certificate check on ServicePointManager that accepts a server
 * certificate only when no SSL policy error was reported, and turns on Expect100Continue there as
 * well.
 */
using System.Net;
using System.Net.Security;

namespace Cyribex.Utility
{
    public static class SSLValidator
    {
        private static bool OnValidateCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Sender, certificate and chain are not inspected; any reported policy error, alone or
            // combined, rejects the connection.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /**
         * Calling this overrides the certificate validation routine causing the
         * WebRequest function to use OnValidateCertificate 
         */
        public static void OverrideValidation()
        {
            // Assignment replaces any callback set before, and it applies to every later request
            // that goes through ServicePointManager.
            ServicePointManager.ServerCertificateValidationCallback =
                new RemoteCertificateValidationCallback(OnValidateCertificate);
            ServicePointManager.Expect100Continue = true;
        }
    }
}
