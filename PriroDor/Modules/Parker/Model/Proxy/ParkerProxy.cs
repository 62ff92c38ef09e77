using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using static Cybelor.PriroDor.Mobile.Common.Model.Location;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy
{
    public class ParkerProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        #region Private Members

        private readonly ZestClient _zest_CheckPlate;
        private AsyncRpcContext _checkPlateContext;
        private readonly int Timeout;
        private Cybelor.PriroDor.Mobile.Common.Model.InventoryState _inventoryState;
        private int _requestSource;
        #endregion

        public ParkerProxy()
        {
            Timeout = Facade.RetrieveProxy<SystemConfigProxy>().PlateCheckTimeout;
            _zest_CheckPlate = new ZestClient
                {
                    Accept = new []{"text/json"},
                    Callback = CheckPlateComplete,
                    Timeout = Timeout
                };
            ProxyServiceHelper.SetupZestClient(_zest_CheckPlate, "Services/ParkerProxyService.ashx/CheckPlate");
        }

        public ParkerVO[] SearchParkers(string searchString)
        {

            PlateCheckData.Clear();
            if (!NetworkProxy.GetNetworkStatus())
                return new ParkerVO[0];
            var list = new List<ParkerVO>();
            try
            {
                var flags = (int)(PlateCheckFlags.Parker | PlateCheckFlags.Scofflaw);
                if (Settings.CheckOnlinePayments)
                    flags |= (int)PlateCheckFlags.OnlinePayments;
                var asyncRpcContext = CheckPlateAsync(Current.LocationID, searchString, flags, Timeout);
                
                asyncRpcContext.WaitHandle.WaitOne();

                NetworkProxy.SetNetworkStatus(true);

                return GetParkers();
            }
            catch (WebException ex)
            {
                //Mark this as a plate check failure and display the appropriate message.
                PlateCheckData.RequestFailed = true;
                if (NetworkProxy.SetNetworkStatus(false))
                {
                    DebugLog.WriteException(ex);
                }

                if (ProxyServiceHelper.Unauthorized(ex))
                {
                    SendNotification(new ShellInvalidLicenseNotification());
                }

            }
            return list.ToArray();
        }

        public static ParkerVO[] GetParkers()
        {
            if (PlateCheckData.IsEmpty)
            {
                return new ParkerVO[0];
            }

            var response = PlateCheckData.GetPlateCheckData(1);

            if (response != null)
            {
                // no matches were found
                if (response.PlateCheckStatus == PlateCheckStatuses.NotFound)
                {
                    return new ParkerVO[0];
                }
                if (response.PlateCheckStatus == PlateCheckStatuses.Found)
                {
                    var serializer = XmlHelper.GetSerializer(typeof(ParkerVO[]));

                    return (ParkerVO[])serializer.Deserialize(new StringReader(response.AdditionalData));
                }
            }
            return new ParkerVO[0];
        }

        public AsyncRpcContext SearchScofflawAndOnlinePayments(Cybelor.PriroDor.Mobile.Common.Model.InventoryState currentInventoryState)
        {
            _requestSource = 1;
            _inventoryState = currentInventoryState;
            var flags = (int)PlateCheckFlags.Scofflaw;
            if (Settings.CheckOnlinePayments)
                flags |= (int)PlateCheckFlags.OnlinePayments;
            return CheckPlateAsync(Current.LocationID, currentInventoryState.Plate, flags, Timeout);
        }

        public AsyncRpcContext CheckPlateAsync(Guid locationID, string plate, int flags, int timeout)
        {
            if (_checkPlateContext != null && !_checkPlateContext.IsComplete)
            {
                return _checkPlateContext;
            }

            PlateCheckData.Clear();

            return _checkPlateContext = _zest_CheckPlate.SendAsync(new
                {
                    locationID = locationID,
                    plate = plate,
                    flags = flags,
                    timeout = timeout
                });
        }
        #region Async Callbacks
        private void CheckPlateComplete(ZestClient obj)
        {
            try
            {
                var statusCode = obj.CompleteAsync();
                if (statusCode == HttpStatusCode.OK)
                {
                    //read our response
                    var response = obj.GetResponseObject<PlateCheckResponse[]>();

                    // write compact debug log for "response" object
                    WriteDebugLogForResponse(response);

                    //Set our response
                    PlateCheckData.SetPlateCheckData(response);
                }
            }
            catch (WebException ex)
            {
                //Mark this as a plate check failure and display the appropriate message.
                PlateCheckData.RequestFailed = true;
                if (NetworkProxy.SetNetworkStatus(false))
                {
                    DebugLog.WriteException(ex);
                }

                if (ProxyServiceHelper.Unauthorized(ex))
                {
                    SendNotification(new ShellInvalidLicenseNotification());
                }
                PlateCheckData.RequestFailed = true;
            }
            catch (Exception ex)
            {
                //Mark this as a plate check failure and display the appropriate message.
                PlateCheckData.RequestFailed = true;
                DebugLog.WriteException(ex);
            }
            if (_requestSource == 1)
            {
                SendNotification(new Controller.ScofflawSearchNotification(_inventoryState));

            }

            //Clear our task
            _checkPlateContext = null;
            _requestSource = 0;
            _inventoryState = null;
        }

        private void WriteDebugLogForResponse(PlateCheckResponse[] response)
        {
            try
            {
                //Log this in the debug log
                //Incrementally build a debug log string from the response objects all together
                var debugLog = new StringBuilder();
                if (response == null)
                {
                    return;
                }
                foreach (var plateCheckResponse in response)
                {
                    if (plateCheckResponse != null)
                    {
                        debugLog.AppendFormat("V:{0}|P:{1}|S:{2}",
                                               plateCheckResponse.Plate, plateCheckResponse.PlateCheckProvider,
                                               plateCheckResponse.PlateCheckStatus);
                    }
                }
                DebugLog.WriteLine(DebugLevel.DebugInfo, "PCR:{0} ", debugLog.ToString());
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
            }
        }
        #endregion
    }
}
