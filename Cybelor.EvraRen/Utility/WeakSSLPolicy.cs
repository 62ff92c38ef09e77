/*
 * Installs a process-wide certificate policy on ServicePointManager the first time Initialize is
 * called. Later calls do nothing because _initialized is already set.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Cybelor.EvraRen.Utility
{
  public static class WeakSSLPolicy
  {
    private class TrustAllCertificatePolicy : ICertificatePolicy
    {
      public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem)
      {
        // accept the certificate only when the platform reports no problem with it
        return problem == 0;
      }
    }

    private static bool _initialized;

    public static void Initialize()
    {
      if (!_initialized)
      {
        _initialized = true;
        ServicePointManager.CertificatePolicy = new TrustAllCertificatePolicy();
      }
    }
  }
}
