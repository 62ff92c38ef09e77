/*
 * Stores activity records in a local binary file and uploads them to the server from a background
 * thread. Add appends and flushes a record. _recordsToSend is handed to the file store as
 * EventFileDirty and is also set by Sync; it wakes SendActivity. Each pass gathers the dirty
 * records inside a file transaction and posts them through ActivityServiesDelegate. It then
 * commits on success or rolls back on failure, sending sync progress and end notifications along
 * the way. StopActivitySending clears _sendActivity, wakes the worker and blocks until the loop
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy.Delegates;
using Cybelor.PriroDor.Mobile.Common.Model.VO;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class ActivityProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        /// <summary>
        /// Name sent with every sync progress and end notification, so listeners can tell this sync
        /// apart from others.
        /// </summary>
        public const string SYNC_ACTIVITY = "Activity/Sync_Data_Command";

        private readonly ActivityServiesDelegate _myService;
        private readonly ActivityFile _fileStore;
        private readonly NetworkProxy _myNetworkProxy;
        /// <summary>
        /// An AutoResetEvent, so several signals that arrive before the worker wakes lead to a
        /// single pass.
        /// </summary>
        private AutoResetEvent _recordsToSend;
        /// <summary>
        /// Cleared by StopActivitySending; the worker checks it right after each wake-up, before
        /// touching the network.
        /// </summary>
        private bool _sendActivity = true;
        /// <summary>
        /// Set by the worker once it leaves its loop; StopActivitySending blocks on it.
        /// </summary>
        private readonly AutoResetEvent _exitThreaNotifier = new AutoResetEvent(false);

        public ActivityProxy()
        {
            _myService = new ActivityServiesDelegate();
            FileSystemProxy fs = Facade.RetrieveProxy<FileSystemProxy>();
            _myNetworkProxy = Facade.RetrieveProxy<NetworkProxy>();

            _recordsToSend = new AutoResetEvent(false);

            _fileStore = new ActivityFile(fs.GetDataFilePath("activity({0}).bin"), typeof(ActivityDC));
            _fileStore.Open();
            _fileStore.EventFileDirty = _recordsToSend;
            // The worker loop runs for the life of the proxy on a thread-pool thread, so
            // construction returns at once.
            ThreadPool.QueueUserWorkItem(param => { SendActivity(); });
        }

        public void Add(ActivityDC activityRecord)
        {
            _fileStore.AppendRecord(activityRecord);
            _fileStore.Flush();
        }

        public void Sync()
        {
            if (_recordsToSend != null)
            {
                _recordsToSend.Set();
            }
        }

        /// <summary>
        /// The Set wakes the worker even when no records are dirty, so it can see the cleared flag,
        /// close the file and signal exit; the caller blocks until then.
        /// </summary>
        public void StopActivitySending()
        {
            _sendActivity = false;
            _recordsToSend.Set();
            _exitThreaNotifier.WaitOne();
        }

        public void SendActivity()
        {
            while (true)
            {
                _recordsToSend.WaitOne();
                SendNotification(new CommonNotifications.Sync.Progress(SYNC_ACTIVITY, 0.1f));

                if (!_sendActivity)
                {
                    if (_fileStore.IsOpen())
                    {
                        _fileStore.Close();
                    }

                    break;
                }


                // Without HTTP access the pass ends with a failed sync notice, and the dirty
                // records stay in the file until the next signal.
                if (!_myNetworkProxy.HasHttpAccess)
                {
                    SendNotification(new CommonNotifications.Sync.End(SYNC_ACTIVITY, false));
                    continue;
                }


                //////////////////////////////
                /// Comit to server
                //////////////////////////////
                _fileStore.TransactionBegin();

                // Get all dirty records
                List<ActivityVO> ActivityList = new List<ActivityVO>();

                // Records are marked clean and deleted inside the transaction before the upload,
                // so a rollback after a failed upload restores them for the next pass.
                foreach (ActivityDC record in _fileStore)
                {
                    if (record != null && record.RecordInfo.IsDirty())
                    {
                        ActivityList.Add(
                            new ActivityVO
                            {
                                ActivityDate = record.ActivityDate.ToDateTimeOffsetString(),
                                ActivityID = record.ActivityID,
                                ActivityTypeID = record.ActivityTypeID,
                                GPSLatitude = (double?)record.GPSLatitude,
                                GPSLongitude = (double?)record.GPSLongitude,
                                GuidData = record.GuidData,
                                Int64Data = record.Int64Data,
                                StringData = record.StringData,
                                LocationID = record.LocationID,
                                UserID = record.UserID
                            });

                        _fileStore.MarkRecordAsClean(record.RecordNumber);
                        _fileStore.DeleteRecord(record.RecordNumber);
                    }
                }

                // Upload
                try
                {
                    SendNotification(new CommonNotifications.Sync.Progress(SYNC_ACTIVITY, 0.4f));
                    // PutEvents returns without sending when the array is empty, so a pass with no
                    // dirty records still commits and reports success.
                    _myService.PutEvents(ActivityList.ToArray()); //fire and forget

                    SendNotification(new CommonNotifications.Sync.End(SYNC_ACTIVITY, true));

                    _fileStore.TransactionCommit();

                    //upload successful, then network is good
                    NetworkProxy.SetNetworkStatus(true);
                }
                catch (WebException ex)
                {
                    //if an exception occurs, rollback file transaction
                    _fileStore.TransactionRollback();

                    // at this point, we need to update gprs status
                    NetworkProxy.SetNetworkStatus(false);
                    SendNotification(new CommonNotifications.Sync.End(SYNC_ACTIVITY, false));

                    // An authorization failure leaves the loop, so no further passes run; the exit
                    // event is still set below.
                    if (ProxyServiceHelper.Unauthorized(ex))
                    {
                        SendNotification(new ShellInvalidLicenseNotification());
                        break;
                    }
                }
                catch (Exception)
                {
                    //if an exception occurs, rollback file transaction
                    _fileStore.TransactionRollback();
                    SendNotification(new CommonNotifications.Sync.End(SYNC_ACTIVITY, false));
                }
            }

            _exitThreaNotifier.Set();
        }
    }
}
