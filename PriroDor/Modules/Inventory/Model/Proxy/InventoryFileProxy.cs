using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications.Sync;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Controller;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy.Delegates;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;
using System.Collections;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
    //==========================================================
    //
    //  Purpose: This file is responsible for storage, retrieval and
    //           synchronizing all tracking data
    //
    //==========================================================

    /// <summary>
    /// Proxy class responsible for the core handling of the Inventory collection
    /// </summary>
    public class InventoryFileProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        #region Public Constants

        /// <summary>
        /// Notification that an inventory is loaded onto the mobile device
        /// </summary>
        public const string INVENTORY_LOADED        = "InventoryFileProxy/Inventory_Loaded";
        
        /// <summary>
        /// Notification that one or more inventories are pending
        /// </summary>
        public const string INVENTORY_REQUESTED_AVAIL = "InventoryFileProxy/Inventory_Requested_Avail";

        /// <summary>
        /// Notification that the proxy queue is empty
        /// </summary>
        public const string FILE_PROXY_QUEUE_EMPTY  = "InventoryFileProxy/Queue_Empty";

        #endregion

        #region Members

        /// <summary>
        /// Web Service Access
        /// </summary>
        internal readonly InventoryFileServicesDelegate Service = new InventoryFileServicesDelegate();

        /// <summary>
        /// File System Proxy
        /// </summary>
        private readonly FileSystemProxy _myFsProxy;

        /// <summary>
        /// Flag to validate a successful sync
        /// </summary>
        private bool _sendSuccess = false;

        /// <summary>
        /// Dictionary Collection of Inventory Files
        /// </summary>
        private readonly Dictionary<Guid, IInventoryFileItem> _inventories;

        /// <summary>
        /// List of available inventory files
        /// </summary>
        public Dictionary<Guid, IInventoryFileItem> Inventories
        {
            get
            {
                return _inventories;
            }
        }

        private readonly RouteProxy _myRouteProxy;
        private Guid _currentRoute;

        /// <summary>
        /// Possibly deprecated, allows background uploading
        /// </summary>
        private bool _allowBackgroundUploads = true;

        /// <summary>
        /// Allows configurable background uploading
        /// </summary>
        public bool AllowBackgroundUploads
        {
            get
            {
                return _allowBackgroundUploads;
            }
            set
            {
                _allowBackgroundUploads = value;
            }
        }

        //Queue for requested Inventory Files
        /// <summary>
        /// Normal inventory file action queue
        /// </summary>
        private readonly Queue<Actions> _fileActions;
        /// <summary>
        /// High priority inventory file action queue
        /// </summary>
        private readonly Queue<Actions> _filePriorityActions;

        //Thread Safety
        private readonly Object _lockObject = new Object();
        private readonly Object _lockObject4Queues;

        /// <summary>
        /// Thread synchronization member for posting new file processing events
        /// </summary>
        private readonly AutoResetEvent _fileActionsPending;

        //Queue Management
        private bool _time2Exit;
        /// <summary>
        /// Thread synchronization member for notification of end of subprocess
        /// </summary>
        private readonly AutoResetEvent _queueProcessEndNotifier = new AutoResetEvent(false);

        public readonly InvSummaryBinaryFile InvSummaryFile;

        #endregion

        /// <summary>
        /// Constructor: Creates a collection for the route inventories
        /// Starts up background threads that handles file operations
        /// </summary>
        public InventoryFileProxy()
        {
            _myFsProxy = Facade.RetrieveProxy<FileSystemProxy>();
            _myRouteProxy = Facade.RetrieveProxy<RouteProxy>();
            _fileActions = new Queue<Actions>();
            _filePriorityActions = new Queue<Actions>();
            _fileActionsPending = new AutoResetEvent(false);
            _inventories = new Dictionary<Guid, IInventoryFileItem>();

            InvSummaryFile = new InvSummaryBinaryFile(
                _myFsProxy.GetDataFilePath("InventorySummary({0}).bin"),
                typeof(InvSummaryDC));
            InvSummaryFile.Open();

            _lockObject4Queues = new object();
            ThreadPool.QueueUserWorkItem(param => ProcessQueue());
        }

        /// <summary>
        /// Exits queue processing, closes all file objects, and clears the queue
        /// If there is an error, this function will hang until completion
        /// </summary>
        public void Exit()
        {
            _time2Exit = true;
            _fileActionsPending.Set();

            //wait until thread is complete
            _queueProcessEndNotifier.WaitOne();

            foreach (KeyValuePair<Guid, IInventoryFileItem> keys in _inventories)
            {
                if (keys.Value.IsFileOpen)
                    keys.Value.CloseFiles();
            }

            if (InvSummaryFile != null && InvSummaryFile.IsOpen())
            {
                InvSummaryFile.Close();
            }
        }

        /// <summary>
        /// Find an inventory file in the locations collection
        /// </summary>
        /// <param name="locationID">ID that we are looking to match</param>
        /// <returns>The Inventory File</returns>
        public IInventoryFileItem Find(Guid locationID)
        {
            if (!_inventories.ContainsKey(locationID))
                throw (new ArgumentException(
                           "Invalid Location Requested", "locationID"));

            return _inventories[locationID];
        }

        /// <summary>
        /// Opens a collection of inventory files, given the current
        /// route setting
        /// </summary>
        /// <param name="downloadAll">If set to true, inventory count and coin
        /// data is downloaded with a convenient use the command to send a single
        /// event for all locations</param>
        public void OpenRoute(bool downloadAll)
        {
            _inventories.Clear();

            // Preload location entries
            foreach (LocationListEntry entry in _myRouteProxy.CurrentRoute.LocationList)
            {
                _inventories.Add(
                    entry.LocationID,
                    entry.EnableVehicleRegistration ?
                    (IInventoryFileItem)new ReadOnlyInventoryFileItem(this, entry.LocationID) :
                    new InventoryFileItem(this, entry.LocationID));
            }

            if (downloadAll)
                DownloadFullInventory();

            SendNotification(new InventoryRouteOpenNotification(_currentRoute));

        }//end OpenRoute

        /// <summary>
        /// Download entire inventory
        /// </summary>
        public void DownloadFullInventory()
        {
            //Triggers a download
            foreach (IInventoryFileItem item in _inventories.Values)
            {
                QueueAction(new Actions(item, InventoryFileActions.DownloadData), false);
            }
        }

        /// <summary>
        /// Close all inventory files associated with
        /// this route
        /// </summary>
        public void CloseRoute()
        {
            foreach (IInventoryFileItem file in _inventories.Values)
            {
                file.CloseFiles();
            }
        } //end CloseRoute

        /// <summary>
        /// Requests all inventory records be sent.  Shows progress
        /// bar notifications
        /// </summary>
        public void SendAllInventories()
        {
            _sendSuccess = true;

            SendNotification(new SetSteps("Inventory/Sync_Data_Command",
                _inventories.Count));

            //If we have no inventories, say that we are done!
            if (_inventories.Count == 0)
                SendNotification(new Common.CommonNotifications.Sync.End(
                    "Inventory/Sync_Data_Command", true));

            foreach (IInventoryFileItem item in _inventories.Values)
            {
                QueueAction(new Actions(item, InventoryFileActions.UploadData), false);
            }
        }//SendAllInventories

        /// <summary>
        /// Sets the current route and opens a collection of inventories
        /// corresponding to the current route ID
        /// </summary>
        /// <param name="route">The current route ID</param>
        /// <param name="downloadAll">If set to true, all inventory data inside each file
        /// will be downloaded, which is useful for big syncs</param>
        public void SetRoute(Guid route, bool downloadAll)
        {
            if (_currentRoute != route)
                CloseRoute();

            _currentRoute = route;

            OpenRoute(downloadAll);
        }//end SetRoute

        #region Transactions

        /// <summary>
        /// Load a particular inventory
        /// </summary>
        /// <param name="locationID">ID</param>
        public void LoadInventory(Guid locationID)
        {
            IInventoryFileItem file = Find(locationID);

            QueueAction(new Actions(file, InventoryFileActions.Load), true);
        }

        /// <summary>
        /// Commit an inventory, which creates the appropriate file system
        /// event and decrement files
        /// </summary>
        /// <param name="locationID">Inventory ID</param>
        public void CommitInventory(Guid locationID)
        {
            //Find the file
            IInventoryFileItem file = Find(locationID);

            QueueAction(new Actions(file, InventoryFileActions.CommitInventory), true);
            QueueAction(new Actions(file, InventoryFileActions.UploadData), true);
        }//end CommitInventory

        /// <summary>
        /// Send inventory counts for the specific location without exiting inventory
        /// </summary>
        /// <param name="locationID">Inventory Location</param>
        public void SendInventory(Guid locationID)
        {
            QueueAction(new Actions(Find(locationID), InventoryFileActions.UploadData), false);
        }
        #endregion

        /// <summary>
        /// Requests an inventory, setting it to active and obtaining most recent
        /// information from server
        /// </summary>
        /// <param name="location">Active location</param>
        /// <param name="updateFromServer">Whether to download new inventory information from
        /// the server.  Typically if this is the only inventory file opened</param>
        public void RequestInventory(Location location, bool updateFromServer)
        {
            IInventoryFileItem file = Find(location.LocationID);

            file.InventoryCarryForward = location.SettingValues.GetBool(
                Location.Settings.INVENTORY_CARRY_FORWARD, true);

            // Mark location as Active
            file.IsActive = true;

            // Update Data
            if (updateFromServer)
                QueueAction(new Actions(file, InventoryFileActions.DownloadData), true);
            QueueAction(new Actions(file, InventoryFileActions.ActivateFile), true);

        }//end RequestInventory

        /// <summary>
        /// Releases an inventory file and records the current inventory counts
        /// </summary>
        /// <param name="locationID">Location which is being released</param>
        /// <param name="commit">Whether the inventory is being committed</param>
        public void ReleaseInventory(Guid locationID, bool commit)
        {
            IInventoryFileItem file = Find(locationID);

            file.IsActive = false;

            if (commit)
                CommitInventory(locationID);

        }//end ReleaseInventory

        #region Find New Payments

        /// <summary>
        /// Instruct the file proxy to check for new payments
        /// We do this in the background becuase we need to be fast when entering inventory,
        /// Searching can be done on a background thread to allow us to continue entering data
        /// </summary>
        /// <param name="locationID">Id to be searched for new payments</param>
        public void CheckNewPayments(Guid locationID)
        {
            IInventoryFileItem file = Find(locationID);

            QueueAction(new Actions(file, InventoryFileActions.CheckNewPayments), false);
        }

        /// <summary>
        /// Halfway through an inventory, check to see if their are any new payments
        ///   -this is now server only
        /// </summary>
        /// <param name="locationID">Id to be searched for new payments</param>
        public void CheckLeftPayments(Guid locationID)
        {
            IInventoryFileItem file = Find(locationID);

            QueueAction(new Actions(file, InventoryFileActions.CheckLeftPayments), false);
        }

        #endregion

        /// <summary>
        /// Sends all InvSummaryRecords to the server
        /// </summary>
        /// <returns>True if success, else false</returns>
        public bool SendInvSummaryRecords()
        {
            bool success = true;

            lock (_lockObject)
            {
                if (InvSummaryFile.IsOpen())
                {
                    foreach (InvSummaryDC r in InvSummaryFile)
                    {
                        if (r != null)
                        {
                            InvSummaryVO vo = new InvSummaryVO
                            {
                                InvSummaryID = r.InvSummaryID,
                                RowCreated = r.RowCreated,
                                LocationID = r.LocationID,
                                StartedOn = DateHelper.ToDateTimeOffsetString(r.StartedOn),
                                CommittedOn = DateHelper.ToZeroDateTimeOffsetString(r.CommittedOn),
                                CashTotal = r.CashTotal,
                                CreditTotal = r.CreditTotal,
                                ValidationTotal = r.ValidationTotal,
                                Custom1Total = r.Custom1Total,
                                Custom2Total = r.Custom2Total,
                                UserID = r.UserID,
                                PaymentsRecorded = (int)r.PaymentsRecorded,
                                VehiclesRecorded = (int)r.VehiclesRecorded,
                                OldMoney = r.OldMoney
                            };

                            try
                            {
                                Service.PutInvSummary(vo);
                                InvSummaryFile.MarkRecordAsClean(r.RecordNumber);
                                InvSummaryFile.DeleteRecord(r.RecordNumber);
                            }
                            catch (WebException ex)
                            {
                                success = false;
                                if (ProxyServiceHelper.Unauthorized(ex)) { SendNotification(new ShellInvalidLicenseNotification()); }
                            }
                            catch (Exception ex) { success = false; DebugLog.WriteException(ex); }
                        }
                    }
                }
            }

            return success;
        }

        #region Multithreading

        /// <summary>
        /// Queue an inventory file action
        /// </summary>
        /// <param name="action">File action with the file and operation to queue up</param>
        /// <param name="isPriority">Priority to use this in process queue</param>
        public void QueueAction(Actions action, bool isPriority)
        {
            lock (_lockObject4Queues)
            {
                if (isPriority)
                    _filePriorityActions.Enqueue(action);
                else
                    _fileActions.Enqueue(action);
            }

            action.File.ActionsPending++;
            _fileActionsPending.Set();
        }

        /// <summary>
        /// Queue processing thread.
        /// Priority requests are processed before normal requests,
        /// each queue in the order the requests were added
        /// </summary>
        public void ProcessQueue()
        {
            Actions action;

            while (!(_time2Exit && (_filePriorityActions.Count == 0)))
            {
                //Get Message
                if (_filePriorityActions.Count > 0)
                {
                    lock (_lockObject4Queues)
                    {
                        action = _filePriorityActions.Dequeue();
                    }
                }
                else if (_fileActions.Count > 0)
                {
                    lock (_lockObject4Queues)
                    {
                        action = _fileActions.Dequeue();
                    }
                }
                else
                {
                    SendNotification(FILE_PROXY_QUEUE_EMPTY, _sendSuccess);

                    //No more message, sleep
                    _fileActionsPending.WaitOne();
                    continue;
                }

                //Ensure that the file stream is open
                action.File.OpenFiles(_myFsProxy);

                DebugLog.WriteLine(DebugLevel.Alert, "Processing InvFileAction {0} for {1}", action.Action, action.File.LocationID);
                //process transaction
                switch (action.Action)
                {
                    case InventoryFileActions.ActivateFile:
                        action.File.IsActive = true;
                        SendNotification(new InventoryFileReadyNotification(action.File));
                        break;
                    case InventoryFileActions.UploadData:
                        //Returns true if success, else false
                        if (action.File.SendInventoryData())
                            SendNotification(new Progress("Inventory/Sync_Data_Command", 1));
                        else
                            _sendSuccess = false;
                        break;
                    case InventoryFileActions.DownloadData:
                        action.File.UpdateFromServer();
                        break;
                    case InventoryFileActions.CommitInventory:
                        action.File.CommitInventory();
                        break;
                    case InventoryFileActions.CheckLeftPayments:
                        {
                            var payments = action.File.CheckLeftPayments();

                            //only send a notification if there are payments
                            if ((payments != null) && (payments.Length > 0))
                                SendNotification(new NewPaymentReceivedNotification(payments));
                        }
                        break;
                    case InventoryFileActions.CheckNewPayments:
                        {
                            var payments = action.File.CheckNewPayments();

                            //only send a notification if there are payments
                            if ((payments != null) && (payments.Length > 0))
                                SendNotification(new NewPaymentReceivedNotification(payments));
                        }
                        break;
                }
                //Ensure we don't still hold the only copy of this file
                if (!action.File.IsActive)
                {
                    action.File.CloseFiles();
                }
            }//end while

            _queueProcessEndNotifier.Set();
        }

        #endregion


        /// <summary>
        /// Closes the InvSummaryBinaryFile.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();

            if (InvSummaryFile != null && InvSummaryFile.IsOpen())
            {
                InvSummaryFile.Close();
            }
        }
    }
}
