/*
 * Wraps the inventory proxy service's HTTP endpoints for the mobile client. Each public method
 * lazily builds one ZestClient bound to a single endpoint path, sends its arguments, and the read
 * methods deserialize the reply into inventory value objects. Reads send small anonymous objects,
 * mostly with dates and sequence numbers pre-formatted as invariant-culture strings. The Save and
 * Put methods send XML bodies with compression turned on, while SyncInventory posts a multipart
 * form with gzipped JSON parts. Clients are kept in fields and reused, so endpoint setup runs once
 * per method per instance.
 */
using System;
using System.Globalization;
using System.IO.Compression;
using System.Net;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy.Delegates
{
    internal class InventoryFileServicesDelegate
    {
        /// <summary>
        /// Each field stays null until its method's first call, then holds the configured client
        /// for that one endpoint. GetNewPayments uses the GetExternalPaymentUpdates path, and
        /// GetValidInventoryItemsForLocation uses _zest_DownloadInventory.
        /// </summary>
        private ZestClient _zest_GetInventory;
        private ZestClient _zest_SyncInventory;
        private ZestClient _zest_saveDetails;
        private ZestClient _zest_SaveAsOf;
        private ZestClient _zest_PutInvSummary;
        private ZestClient _zest_GetNewPayments;
        private ZestClient _zest_GetLeftPayments;
        private ZestClient _zest_DownloadInventory;
        private ZestClient _zest_CheckInventory;

        public InventorySyncPackage GetInventory(Guid locationID, DateTime lastLocalCommitD)
        {
            // Invariant formatting keeps the text independent of the device's locale, so the same
            // commit time is always sent in the same form.
            string lastCommit = lastLocalCommitD.ToString(CultureInfo.InvariantCulture);

            if (_zest_GetInventory == null)
            {
                _zest_GetInventory = new ZestClient();
                ProxyServiceHelper.SetupZestClient(_zest_GetInventory, "Services/InventoryProxyService.ashx/GetInventory");
            }
            _zest_GetInventory.Send(new { locationID, lastCommit });
            return _zest_GetInventory.GetResponseObject<InventorySyncPackage>();
        }

        public InventoryVO[] SyncInventory(Guid locationId, bool sync, InventoryVO[] inventory, InventoryDetailVO[] details)
        {
            if (_zest_SyncInventory == null)
            {
                // The multipart content type is set before SetupZestClient runs, and the form
                // built below depends on it.
                _zest_SyncInventory = new ZestClient
                {
                    ContentType = "multipart/form-data",
                };
                ProxyServiceHelper.SetupZestClient(_zest_SyncInventory, "Services/InventoryProxyService.ashx/SyncInventory");
            }

            // Send as a multipart form upload, using GZip to contain the actual inventory list
            var body = new MultipartBody();
            // Guid.ToString gives the hyphenated 32-hex-digit form, and bool.ToString gives "True"
            // or "False".
            body.FormItems["locationId"] = locationId.ToString();
            body.FormItems["sync"] = sync.ToString();

            // A null array leaves out the "inventory" part entirely rather than sending an empty
            // list. Details work the same way below, so a call with both arrays null posts only
            // the two form fields.
            if (inventory != null)
            {
                var arrayOfInv = new ArrayOfInventoryVO {Items = inventory};
                body.Files.Add(new GZipUploadFile(arrayOfInv, "inventory", "text/json"));
            }

            if (details != null)
            {
                var arrayOfDet = new ArrayOfInventoryDetailVO { Items = details };
                body.Files.Add(new GZipUploadFile(arrayOfDet, "details", "text/json"));
            }

            _zest_SyncInventory.Send(body);
            // The reply uses the same ArrayOfInventoryVO wrapper as the upload, and its Items are
            // returned.
            return _zest_SyncInventory.GetResponseObject<ArrayOfInventoryVO>().Items;
        }

        public void SaveDetails(InventoryDetailVO[] details)
        {
            if (_zest_saveDetails == null)
            {
                // The XML content type and compression are fixed when the client is created and
                // reused on later calls. SaveDetails does not read any reply.
                _zest_saveDetails = new ZestClient
                {
                    ContentType = "text/xml",
                    CompressPostedData = true,
                };
                ProxyServiceHelper.SetupZestClient(_zest_saveDetails, "Services/InventoryProxyService.ashx/SaveDetails");
            }
            // A null details array is not checked here; it is simply wrapped as null Items.
            var arrayOfDet = new ArrayOfInventoryDetailVO { Items = details };
            _zest_saveDetails.Send(arrayOfDet);
        }

        public void SaveAsOf(InventoryAsOfVO[] asofList)
        {
            if (_zest_SaveAsOf == null)
            {
                _zest_SaveAsOf = new ZestClient
                {
                    ContentType = "text/xml",
                    CompressPostedData = true,
                };
                ProxyServiceHelper.SetupZestClient(_zest_SaveAsOf, "Services/InventoryProxyService.ashx/SaveAsOf");
            }
            var arrayOfAsOf = new ArrayOfInventoryAsOfVO { Items = asofList };
            _zest_SaveAsOf.Send(arrayOfAsOf);
        }

        public void PutInvSummary(InvSummaryVO invSummary)
        {
            if (_zest_PutInvSummary == null)
            {
                _zest_PutInvSummary = new ZestClient
                {
                    ContentType = "text/xml",
                    CompressPostedData = true,
                };
                ProxyServiceHelper.SetupZestClient(_zest_PutInvSummary, "Services/InventoryProxyService.ashx/PutInvSummary");
            }
            // The summary object is sent as-is, with no wrapper array, unlike SaveDetails and
            // SaveAsOf.
            _zest_PutInvSummary.Send(invSummary);
        }

        public InventoryVO[] GetNewPayments(Guid locationID, long lastReceivedSequence)
        {
            // The sequence is sent as plain invariant digits, so 1234567 becomes "1234567" with no
            // group separators.
            string lastRecSeq = lastReceivedSequence.ToString(CultureInfo.InvariantCulture);

            if (_zest_GetNewPayments == null)
            {
                _zest_GetNewPayments = new ZestClient();
                ProxyServiceHelper.SetupZestClient(_zest_GetNewPayments, "Services/InventoryProxyService.ashx/GetExternalPaymentUpdates");
            }
            // The string is sent under the name lastReceivedSequence, so the endpoint sees the
            // parameter's own name.
            _zest_GetNewPayments.Send(new { locationID, lastReceivedSequence = lastRecSeq });
            return _zest_GetNewPayments.GetResponseObject<ArrayOfInventoryVO>().Items;
        }

        public InventoryVO[] GetLeftPayments(Guid locationID, DateTime lastCheckedD)
        {
            if (_zest_GetLeftPayments == null)
            {
                _zest_GetLeftPayments = new ZestClient();
                ProxyServiceHelper.SetupZestClient(_zest_GetLeftPayments, "Services/InventoryProxyService.ashx/GetLeftPayments");
            }
            // The date is formatted the same invariant way as GetInventory's lastCommit.
            string strLastCheckedD = lastCheckedD.ToString(CultureInfo.InvariantCulture);

            _zest_GetLeftPayments.Send(new { locationID, lastCheckedD = strLastCheckedD });
            return _zest_GetLeftPayments.GetResponseObject<ArrayOfInventoryVO>().Items;
        }  

        public InventoryVO[] GetValidInventoryItemsForLocation(Guid locationID)
        {
            // Create new _zest only if it hasn't been created before
            if (_zest_DownloadInventory == null)
            {
                _zest_DownloadInventory = new ZestClient();
                ProxyServiceHelper.SetupZestClient(_zest_DownloadInventory, "Services/InventoryProxyService.ashx/GetValidInventoryItemsForLocation");
            }

            // Send returns the HTTP status code, and the response object is read whatever that
            // status is.
            HttpStatusCode httpStCode = _zest_DownloadInventory.Send(new { locationID });
            InventoryVO[] invValidLocation = _zest_DownloadInventory.GetResponseObject<ArrayOfInventoryVO>().Items;

            // Any status other than 200 OK, including other 2xx codes, marks the network as down
            // through NetworkProxy. The items read above are still returned to the caller.
            if (httpStCode != HttpStatusCode.OK)
                NetworkProxy.SetNetworkStatus(false);

            return invValidLocation;
        }

        public InventoryVO[] GetChangedInventoryItemsSince(DateTime lastCheckDateTime, Guid locationID)
        {
            // Create new _zest only if it hasn't been created before
            if (_zest_CheckInventory == null)
            {
                _zest_CheckInventory = new ZestClient();
                ProxyServiceHelper.SetupZestClient(_zest_CheckInventory, "Services/InventoryProxyService.ashx/GetChangedInventoryItemsSince");
            }

            // Unlike the other methods that take a date, this one passes the DateTime unformatted,
            // so its wire form is whatever the client's serializer produces.
            HttpStatusCode httpStCode = _zest_CheckInventory.Send(new { lastCheckDateTime, locationID });
            InventoryVO[] invChanged = _zest_CheckInventory.GetResponseObject<ArrayOfInventoryVO>().Items;

            // This uses the same status handling as GetValidInventoryItemsForLocation: a non-OK
            // reply flags the network as down, but the parsed items are still returned.
            if (httpStCode != HttpStatusCode.OK)
                NetworkProxy.SetNetworkStatus(false);

            return invChanged;
        }
    }
}
