/*
 * Checks a validation number against the server for a location and parking fee, and returns a
 * TransactionResponse or null. One ZestClient is bound to the VerifyValidation endpoint in the
 * constructor and reused by every call. Each call sends its values, reads the reply and marks the
 * network as up. A web error is logged only when SetNetworkStatus(false) returns true, and an
 * unauthorized reply also raises the invalid-license notification. Any other exception is logged,
 * and every failure yields null.
 */
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;
using System;
using System.Net;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
    public class ValidationProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        private readonly ZestClient _zest_VerifyValidation;

        public ValidationProxy()
        {
            _zest_VerifyValidation = new ZestClient { Accept = new[] { "text/json" } };
            ProxyServiceHelper.SetupZestClient(_zest_VerifyValidation, @"Services/ValidationProxyService.ashx/VerifyValidation");
        }

        public TransactionResponse VerifyValidation(string validationNumber, Guid locationid, decimal parkingFee, DateTime? dCheckDate)
        {
            try
            {
                // The date is formatted with the invariant culture, so the text doesn't depend on
                // the device locale; a missing date sends null.
                var checkDate = dCheckDate.HasValue ? dCheckDate.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : null;
                _zest_VerifyValidation.Send(new { validationNumber, locationid, parkingFee, checkDate });
                var response = _zest_VerifyValidation.GetResponseObject<TransactionResponse>();
                NetworkProxy.SetNetworkStatus(true);
                return response;
            }
            catch (WebException e)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                {
                    DebugLog.WriteException(e);
                }

                if (ProxyServiceHelper.Unauthorized(e))
                {
                    SendNotification(new ShellInvalidLicenseNotification());
                }
                return null;
            }
            catch (Exception e)
            {
                DebugLog.WriteException(e);
                return null;
            }
        }
    }
}
