/*
 * Installs, once per process through the _initialized flag, a ServicePointManager certificate
 * policy for outgoing web requests.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Cybelor.PriroDor.Mobile.Shell.View.Loader
{
    public static class HttpsHelper
    {
        #region Public methods

        private static bool _initialized;

        public static void Initialize()
        {
            if (!_initialized)
            {
                _initialized = true;
                ServicePointManager.CertificatePolicy = new ValidCertificatePolicy();
            }
        }

        #endregion

        #region Nested Classes

        private class ValidCertificatePolicy : ICertificatePolicy
        {
            public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem)
            {
                // A certificate is accepted only when the reported problem code is zero; any
                // nonzero code makes the request fail.
                return problem == 0;
            }
        }

        #endregion
    }
}
