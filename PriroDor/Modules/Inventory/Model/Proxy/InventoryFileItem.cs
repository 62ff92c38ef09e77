using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.PriroDor.Mobile.Common;


namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
    /// <summary>
    /// Inventory File item, which contains several components.
    ///
    /// Inventory file is the inventory data, which is a detailed list of all the stalls cleared
    /// by the current user, with totals
    ///
    /// Inventory file detail file is all detail records on how the valve stem was rotated in each stall.  This detail file
    /// persists when the inventory file does not (because the inventory was committed successfully with no error)
    ///
    /// </summary>
    public class InventoryFileItem : IInventoryFileItem
    {
        #region private member variables
        private readonly InventoryFileProxy _fileProxy;
        private static DateTime _nextBackgroundSend;
        private long? _lastReceivedSequence;
        #endregion

        #region public properties

        public Guid LocationID { get; set; }
        public InventoryFileItemState FileState { get; set; }
        public bool InventoryCarryForward { get; set; }

        public InventoryBinaryFile FileStore { get; set; }
        public InventoryDetailBinaryFile DetailFileStore { get; set; }
        public InventoryAsOfFile AsOfFileStore { get; set; }
        public BinaryFileIndex FileStoreIndexByStall { get; set; }
        public BinaryFileIndex FileStoreIndexByPrimaryTag { get; set; }


        public int ActionsPending { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Is the file currently open
        /// </summary>
        public bool IsFileOpen { get; set; }

        /// <summary>
        /// Is the file needing to be committed.
        /// </summary>
        public bool IsDirty { get { return FileStore.FileHeader.Dirty; } }
        #endregion

        #region constructor
        public InventoryFileItem(InventoryFileProxy fileProxy, Guid locationId)
        {
            FileState = InventoryFileItemState.NoInfo;
            _fileProxy = fileProxy;
            LocationID = locationId;
        }
        #endregion

        public void OpenFiles(FileSystemProxy fs)
        {
            if (!IsFileOpen)
            {
                // Open up the Inventory List File
                FileStore = new InventoryBinaryFile(fs.GetDataFilePath(Path.Combine("Inventory", LocationID + "({0}).bin")), typeof(InventoryDC));
                FileStore.EventHandlerFileDirty += FileHasBeenModified;
                FileStore.Open();
                FileStoreIndexByStall = new BinaryFileIndex(FileStore, "Stall", "AreaID");
                DetailFileStore = new InventoryDetailBinaryFile(fs.GetDataFilePath(Path.Combine("InventoryDetail", LocationID + "({0}).bin")), typeof(InventoryDetailDC));
                DetailFileStore.Open();

                // Open the outstanding AsOf File
                AsOfFileStore = new InventoryAsOfFile(fs.GetDataFilePath(Path.Combine("InventoryAsOf", LocationID + "({0}).bin")), typeof(InventoryAsOfDC));
                AsOfFileStore.Open();
                FileStoreIndexByPrimaryTag = new BinaryFileIndex(FileStore, "PrimaryTag");

                // Mark as open if we get through this
                IsFileOpen = true;
            }
        }

        public void CloseFiles()
        {
            if (IsFileOpen)
            {
                FileStore.Close();
                DetailFileStore.Close();
                AsOfFileStore.Close();
                IsFileOpen = false;
            }
        }

        /// <summary>
        /// Send out a GET to the server, download the latest committing inventory.
        /// </summary>
        /// <remarks>
        ///  If there is a new committing inventory, then update the inventory file to match that.
        /// </remarks>
        public void UpdateFromServer()
        {
            int oldInventoryState = FileStore.InventoryFileHeader.InventoryState;
            FileStore.InventoryFileHeader.InventoryState = (int)InventoryFileItemState.Updating;

            // But first of all, check to see if there is a pending committing inventory.
            // If there is pending commitment, the we can't hit this function.
            //
            if (FileStore.InventoryFileHeader.InventoryCommitTime == new DateTime(0))
            {
                if (FileStore.InventoryFileHeader.InventoryOpenTime > DateTime.Now.AddHours(-24) && FileStore.InventoryFileHeader.RecordInfo.IsDirty())
                {
                    FileStore.InventoryFileHeader.InventoryState = oldInventoryState == (int)InventoryFileItemState.Dirty ? oldInventoryState : (int)InventoryFileItemState.Normal;
                    return;
                }
            }

            // grab data from the network server...
            InventorySyncPackage newInventory;

            try
            {
                newInventory = _fileProxy.Service.GetInventory(LocationID, FileStore.InventoryFileHeader.InventoryCommitTime.ToUniversalTime());
                NetworkProxy.SetNetworkStatus(true);
            }
            catch (WebException ex)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                    DebugLog.WriteException(ex);

                return;
            }

            if (!newInventory.HasData)
            {
                FileStore.InventoryFileHeader.InventoryState = oldInventoryState == (int)InventoryFileItemState.Dirty ? oldInventoryState : (int)InventoryFileItemState.Normal;
                return;
            }

            DebugLog.WriteLine(DebugLevel.Info, "Received {0} inventory records from server, last inventory commit time is {1}",
                newInventory.InventoryRecords.Length, newInventory.LatestInventorySummary == null ? null : newInventory.LatestInventorySummary.CommittedOn);

            // delete all records
            foreach (InventoryDC oldRecord in FileStore)
            {
                FileStore.DeleteRecord(oldRecord.RecordNumber);
            }

            // Reset the commit and open times
            FileStore.InventoryFileHeader.InventoryCommitTime = new DateTime(0);
            FileStore.InventoryFileHeader.InventoryOpenTime = FileStore.InventoryFileHeader.InventoryCommitTime;

            // create a temporary mobile inventory dataclass from the downloaded data from server InventoryVOs
            foreach (InventoryVO inventoryVo in newInventory.InventoryRecords)
            {
                InventoryDC inventoryDC = new InventoryDC(inventoryVo);
                inventoryDC.RecordInfo.MarkAsClean();

                FileStore.AppendRecord(inventoryDC, false);    // add the new record
            }

            FileStore.SuperFlush(true);
            FileStore.InventoryFileHeader.InventoryState = (int)InventoryFileItemState.Normal;

            // broadcast that new inventory data was downloaded
            _fileProxy.SendNotification(CommonNotifications.INVENTORY_DATA_DOWNLOADED);
        }

        /// <summary>
        /// If the Inventory file has been modified, then set the Dirty flag on the file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void FileHasBeenModified(object sender, BinaryFileEventArgs args)
        {
            FileStore.InventoryFileHeader.InventoryState = (int)InventoryFileItemState.Dirty;

            if (_fileProxy.AllowBackgroundUploads && _nextBackgroundSend < DateTime.Now)
            {
                _fileProxy.SendInventory(LocationID);
                _nextBackgroundSend = DateTime.Now.AddSeconds(30);
            }
        }

        /// <summary>
        /// Commits all local inventory
        /// </summary>
        /// <remarks>
        /// This procedure does several things.
        /// 1) Adds any valid cleared stalls to the AsOf File (This is to provide the server with information about the last time the stall was looked at.)
        /// 2) For each cleared stall, the InventorySummaryID is set to the current inventory summary ID
        /// 3) If the inventory is not a carry forward inventory, then a stall not seen since the inventory was opened
        ///     is marked invalid instead of having its last seen time updated to "now".
        ///
        /// This procedure only updates local information.  No network commits are attempted
        /// </remarks>
        public void CommitInventory()
        {
            DateTime commitTime = DateTime.Now;

            // Then create an inventory summary to hold the stall.
            InvSummaryDC summary = new InvSummaryDC();
            UserProxy userProxy = Facade.Instance.RetrieveProxy<UserProxy>();
            User currentUser = userProxy.CurrentUser;

            if (currentUser != null)
                summary.UserID = currentUser.UserID;

            summary.LocationID = LocationID;
            summary.StartedOn = FileStore.InventoryFileHeader.InventoryOpenTime;
            summary.CommittedOn = commitTime;
            Guid invSummaryID = summary.InvSummaryID;

            // walk through all the inventory records, anything that's still stamped as dirty means we haven't
            // yet done anything with the inventory, so closing it out in a batch will work just fine.
            foreach (InventoryDC inv in FileStore)
            {

                // if this record doesn't already have an inv.summaryID assigned; then do the following:
                //  1) if this record is "invalid" then skip it, don't include it in the inv summary sums, don't propogate it to the asof,
                //  2) if this record was seen since the last time until now, then propogate it to the asof file (but only if it is in the inventory that we are committing)
                //  3) setting the summaryID to THIS summary will cause it to get included in the batch upload to the server (cookie) resulting in that stall being CHECKED off on the 24-hr display.
                if ((inv.Valid == 0 && inv.InvSummaryID != Guid.Empty) == false)
                {
                    // regardless, if this record has no first seen time, it is INVALID
                    if (inv.FirstSeen.Ticks == 0)
                    {
                        inv.Valid = 0;
                    }
                    else if (inv.LastSeen < FileStore.InventoryFileHeader.InventoryOpenTime)
                    {
                        // if its not a carry forward, then we do NOT want to update the last seen to "now" 
                        if (InventoryCarryForward == true)
                        {
                            inv.LastSeen = commitTime;
                        }
                        else
                        {
                            inv.Valid = 0;
                        }
                    }

                    if (inv.Valid != 0)
                    {
                        AsOfFileStore.AppendRecord(new InventoryAsOfDC { GoodAsOf = commitTime, InventoryID = inv.RecordID, InvSummaryID = invSummaryID });

                        if (string.IsNullOrEmpty(inv.PrimaryTag) && string.IsNullOrEmpty(inv.SecondaryTag))
                            inv.Valid = 0;
                    }

                    if (inv.InvSummaryID == Guid.Empty)
                    {
                        inv.InvSummaryID = invSummaryID;
                        inv.RecordInfo.MarkAsDirty();

                        summary.CashTotal += inv.CashAmount;
                        summary.CreditTotal += inv.CreditAmount;
                        summary.ValidationTotal += inv.ValidationAmount;
                        summary.Custom1Total += inv.Custom1Amount;
                        summary.Custom2Total += inv.Custom2Amount;


                        if (inv.TotalAmount > 0)
                            summary.PaymentsRecorded += 1;
                    }
                    else
                    {
                        summary.OldMoney += inv.TotalAmount;
                    }

                    if (string.IsNullOrEmpty(inv.PrimaryTag) == false || string.IsNullOrEmpty(inv.SecondaryTag) == false)
                    {
                        if (inv.FirstSeen >= FileStore.InventoryFileHeader.InventoryOpenTime)
                            summary.VehiclesRecorded += 1;
                    }

                    FileStore.WriteRecord(inv.RecordNumber, inv);
                }
            }

            // add the recorded activity event.
            Activity.Add(ActivityType.InventoryCommitted, LocationID);

            // we need to close up and mark these guys clean.
            FileStore.SuperFlush(true);

            // Save the Inventory Summary.
            _fileProxy.InvSummaryFile.AppendRecord(summary);
            _fileProxy.InvSummaryFile.SuperFlush(true);


            // Start sending off inv summary to the server.
            _fileProxy.SendInvSummaryRecords();

            // Record the commit time and mark the inventory as committed
            FileStore.InventoryFileHeader.InventoryCommitTime = commitTime;
            FileStore.InventoryFileHeader.InventoryState = (int)InventoryFileItemState.Committed;

            // Remember, at this point, we are only closing out pages in the inventory list file, we aren't committing anything to the
            // server.  The only thing the server knows about at this point is the InventorySummary that we committed to the inventory
            // summary file above.
            FileStore.SuperFlush(true);
        }

        /// <summary>
        /// Downloads any new payments and merges them with previously downloaded payments, adds any 
        /// unknown payments to an inventory detail file for future display by the operator
        /// </summary>
        /// <returns>The set of payments that this user will need to validate</returns>
        /// <remarks>
        /// A payment's SEQ attribute is used to track each payment seen (and added to the inventory detail file)
        /// This is handled by tracking the last received payment sequence as the SEQ value
        /// </remarks>
        public InventoryVO[] CheckNewPayments()
        {
            try
            {
                // if we haven't verified we're in sync, use CheckLeftPayments to resync
                if (_lastReceivedSequence == null)
                    return CheckLeftPayments();

                // received -> payments not in either the discovered or inventory detail list                        
                InventoryVO[] received;

                // query the server
                received = _fileProxy.Service.GetNewPayments(LocationID, _lastReceivedSequence.Value);
                NetworkProxy.SetNetworkStatus(true);

                DateTime paymentTime;

                // for each payment, update our last payment check for the earliest payment time to user
                foreach (InventoryVO receivedVO in received)
                {
                    paymentTime = DateHelper.ParseDateTimeOffset(receivedVO.PaymentTime).ToUniversalTime();
                    if (paymentTime > FileStore.InventoryFileHeader.LastExternalPaymentCheck)
                        FileStore.InventoryFileHeader.LastExternalPaymentCheck = paymentTime;

                    if (_lastReceivedSequence < receivedVO.Seq)
                        _lastReceivedSequence = receivedVO.Seq;
                }

                // return the list of payments not known about (these can be validated now)
                return received;
            }
            catch (WebException ex)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                    DebugLog.WriteException(ex);
                return new InventoryVO[0];
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                return new InventoryVO[0];
            }
        }

        /// <summary>
        /// Downloads any unknown payments and adds them to the inventory detail file for future display by the operator
        /// Only looks at payment times after the last inventory commit time
        /// </summary>
        /// <returns>The set of payments that this user will need to validate</returns>
        public InventoryVO[] CheckLeftPayments()
        {
            try
            {
                if (Location.Current == null)
                    return new InventoryVO[0];

                // pull back X minutes from user config or location config
                FileStore.InventoryFileHeader.LastExternalPaymentCheck = DateTime.UtcNow.AddMinutes(-Location.Current.SettingValues.GetInt(Location.Settings.EXTERNAL_PAYMENT_GRACE_PERIOD, 5));
                DateTime lastPaymentCheckTime = FileStore.InventoryFileHeader.LastExternalPaymentCheck;

                // received -> payments not in either the discovered or inventory detail list                                        
                InventoryVO[] received;

                // query the server
                received = _fileProxy.Service.GetLeftPayments(LocationID, lastPaymentCheckTime);

                // for each payment, update our last payment check for the earliest payment time to user
                foreach (InventoryVO receivedVO in received)
                {
                    // 2010-02-08T16:21:59Z
                    // if the server time is way off, this could cause problems with accuracy; possibly if we set this in the future we ignore it 
                    DateTime paymentTime = DateHelper.ParseDateTimeOffset(receivedVO.PaymentTime).ToUniversalTime();
                    if (paymentTime > FileStore.InventoryFileHeader.LastExternalPaymentCheck)
                        FileStore.InventoryFileHeader.LastExternalPaymentCheck = paymentTime;

                    if (_lastReceivedSequence != null && (_lastReceivedSequence ?? 0) >= receivedVO.Seq)
                        // this payment is empty or already known
                        continue;

                    _lastReceivedSequence = receivedVO.Seq;
                }

                NetworkProxy.SetNetworkStatus(true);

                // return the list of payments not known about (these can be validated now)
                return received;
            }
            catch (WebException ex)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                    DebugLog.WriteException(ex);
                return new InventoryVO[0];
            }
            catch (Exception)
            {
                return new InventoryVO[0];
            }
        }

        #region function [ SendInventoryData ]
        public bool SendInventoryData()
        {
            // Send the inventory Records
            try
            {
                SendInventoryRecords();
                SendDetailRecords();
                SendAsOfRecords();
            }
            catch (SyncException)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region function [ SendInventoryRecords ]
        private void SendInventoryRecords()
        {
            if (FileStore.IsFileDirty() == false)
                return;

            List<InventoryVO> sendingRecords = new List<InventoryVO>();


            int oldInventoryState;

            lock (FileStore)
            {
                FileStore.TransactionBegin();
                oldInventoryState = FileStore.InventoryFileHeader.InventoryState;

                // create and fill the VO list
                foreach (InventoryDC inventoryRecord in FileStore)
                {
                    if (inventoryRecord != null && inventoryRecord.RecordInfo.IsDirty())
                    {
                        sendingRecords.Add(new InventoryVO
                            {
                                InventoryID = inventoryRecord.RecordID,
                                RowCreated = DateHelper.NullIfZero(inventoryRecord.Created) ?? DateTime.UtcNow,
                                RowModified = DateTime.UtcNow,
                                LocationID = LocationID,
                                AreaID = inventoryRecord.AreaID == Guid.Empty ? Guid.NewGuid() : inventoryRecord.AreaID,
                                PaymentUserID = inventoryRecord.PaymentUser,
                                Cash = inventoryRecord.CashAmount,
                                Credit = inventoryRecord.CreditAmount,
                                Custom1 = inventoryRecord.Custom1Amount,
                                Custom2 = inventoryRecord.Custom2Amount,
                                Validation = inventoryRecord.ValidationAmount,
                                PaymentTime = DateHelper.ToDateTimeOffsetString(inventoryRecord.PaymentTime),
                                InventoryDate = DateHelper.EarliestNonZero(inventoryRecord.StartTime, inventoryRecord.FirstSeen, inventoryRecord.PaymentTime),
                                ParkingExpiresOn = DateHelper.ToDateTimeOffsetString(inventoryRecord.EndTime),
                                VehicleFirstSeenOn = DateHelper.ToZeroDateTimeOffsetString(inventoryRecord.FirstSeen),
                                VehicleLastSeenOn = DateHelper.ToZeroDateTimeOffsetString(inventoryRecord.LastSeen),
                                Plate = inventoryRecord.PrimaryTag,
                                Stall = inventoryRecord.Stall,
                                PaymentSource = inventoryRecord.PaymentSource,
                                TotalPaid = inventoryRecord.TotalAmount,
                                InvSummaryID = inventoryRecord.InvSummaryID,
                                InventoryStartedOn = inventoryRecord.StartTime != new DateTime() ? DateHelper.ToDateTimeOffsetString(inventoryRecord.StartTime) : DateHelper.ToDateTimeOffsetString(FileStore.InventoryFileHeader.InventoryOpenTime),

                                SecondaryTag = inventoryRecord.SecondaryTag,

                                ReplacesRecordID = inventoryRecord.ReplacesRecordID == new Guid() ? null : (Guid?)inventoryRecord.ReplacesRecordID,
                                TransactionID = inventoryRecord.TransactionID == Guid.Empty ? null : (Guid?)inventoryRecord.TransactionID,
                                NoticeID = inventoryRecord.NoticeID == Guid.Empty ? null : (Guid?)inventoryRecord.NoticeID,
                                RateID = inventoryRecord.RuleID == Guid.Empty ? null : (Guid?)inventoryRecord.RuleID,
                            });
                        FileStore.MarkRecordAsClean(inventoryRecord.RecordNumber);

                        if (inventoryRecord.Valid == 0 && inventoryRecord.InvSummaryID != Guid.Empty)
                            FileStore.DeleteRecord(inventoryRecord.RecordNumber);
                    }
                }

                FileStore.InventoryFileHeader.InventoryState = oldInventoryState;
            }

            try
            {
                if (sendingRecords.Count > 0)
                {
                    _fileProxy.Service.SyncInventory(LocationID, false, sendingRecords.ToArray(), null);
                    NetworkProxy.SetNetworkStatus(true);
                }

                lock (FileStore)
                {
                    FileStore.TransactionCommit();
                }
            }
            catch (WebException ex)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                    DebugLog.WriteException(ex);

                FileStore.TransactionRollback();

                if (ProxyServiceHelper.Unauthorized(ex))
                {
                    _fileProxy.SendNotification(new ShellInvalidLicenseNotification());
                }

                throw new SyncException(ex);
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                FileStore.TransactionRollback();

                throw new SyncException(ex);
            }

            FileStore.MarkAsClean();
        }
        #endregion

        #region function [ SendDetailRecords ]
        private void SendDetailRecords()
        {
            if (DetailFileStore.IsFileDirty() == false)
                return;

            List<InventoryDetailVO> sendingRecords = new List<InventoryDetailVO>();
            lock (DetailFileStore)
            {
                DetailFileStore.TransactionBegin();

                // create and fill the VO list
                foreach (InventoryDetailDC detailRecord in DetailFileStore)
                {
                    if (detailRecord != null && detailRecord.RecordInfo.IsDirty())
                    {
                        sendingRecords.Add(new InventoryDetailVO
                            {
                                InventoryDetailID = detailRecord.RecordID,
                                InventoryID = detailRecord.InventoryID,
                                RowCreated = detailRecord.Created,
                                ValveStemPos = detailRecord.StemPosition,
                                VehicleSeenOn = DateHelper.ToDateTimeOffsetString(detailRecord.Created)
                            });
                        DetailFileStore.MarkRecordAsClean(detailRecord.RecordNumber);
                        DetailFileStore.DeleteRecord(detailRecord.RecordNumber);
                    }
                }
            }

            try
            {
                if (sendingRecords.Count > 0)
                {
                    _fileProxy.Service.SaveDetails(sendingRecords.ToArray());
                    NetworkProxy.SetNetworkStatus(true);
                }

                lock (DetailFileStore)
                {
                    DetailFileStore.TransactionCommit();
                }
            }
            catch (WebException ex)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                    DebugLog.WriteException(ex);

                DetailFileStore.TransactionRollback();

                if (ProxyServiceHelper.Unauthorized(ex))
                {
                    _fileProxy.SendNotification(new ShellInvalidLicenseNotification());
                }

                throw new SyncException(ex);
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                DetailFileStore.TransactionRollback();

                throw new SyncException(ex);
            }

            DetailFileStore.MarkAsClean();
        }
        #endregion

        #region function [ SendAsOfRecords ]
        private void SendAsOfRecords()
        {
            if (AsOfFileStore.IsFileDirty() == false)
                return;

            List<InventoryAsOfVO> sendingRecords = new List<InventoryAsOfVO>();

            lock (AsOfFileStore)
            {
                AsOfFileStore.TransactionBegin();

                // create and fill the VO list
                foreach (InventoryAsOfDC asOfRecord in AsOfFileStore)
                {
                    if (asOfRecord != null && asOfRecord.RecordInfo.IsDirty())
                    {
                        sendingRecords.Add(new InventoryAsOfVO
                            {
                                InventoryID = asOfRecord.InventoryID,
                                ValidAsOf = DateHelper.ToDateTimeOffsetString(asOfRecord.GoodAsOf),
                                InvSummaryID = asOfRecord.InvSummaryID
                            });

                        AsOfFileStore.MarkRecordAsClean(asOfRecord.RecordNumber);
                        AsOfFileStore.DeleteRecord(asOfRecord.RecordNumber);
                    }
                }
            }

            try
            {
                if (sendingRecords.Count > 0)
                {
                    _fileProxy.Service.SaveAsOf(sendingRecords.ToArray());
                    NetworkProxy.SetNetworkStatus(true);
                }

                lock (AsOfFileStore)
                {
                    AsOfFileStore.TransactionCommit();
                }
            }
            catch (WebException ex)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                    DebugLog.WriteException(ex);

                AsOfFileStore.TransactionRollback();

                if (ProxyServiceHelper.Unauthorized(ex))
                {
                    _fileProxy.SendNotification(new ShellInvalidLicenseNotification());
                }

                throw new SyncException(ex);
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                AsOfFileStore.TransactionRollback();

                throw new SyncException(ex);
            }

            AsOfFileStore.MarkAsClean();
        }
        #endregion
    }
}
