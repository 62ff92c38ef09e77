/*
 * Keeps the in-memory display list for an inventory run of one location and area, built from an
 * inventory file store that arrives asynchronously. SetCurrentLocation asks the file proxy for the
 * location's inventory, and FileReady later hands over the store and wakes every caller blocked on
 * it. CreateDisplayList walks the store in one of three ways (read-only file, no-stall mode, stall
 * layout) to fill _inventoryData. In stall mode, pay-by-phone entries sit at the front of that
 * list, and the cursor methods offset past them. Save and invalidate methods write records back
 * through the store, and once a list is built a timer polls for new payments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
    public class InventoryProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        /// <summary>
        /// Seconds between new-payment checks, read in OnRegister from the "phone-pay-check"
        /// attribute; 0 or less means StartCheckNewPayments creates no timer.
        /// </summary>
        private int _reloadTime;
		public DateTime LastExternalPaymentCheck;

        /// <summary>
        /// Null whenever polling is not running, so StartCheckNewPayments uses a non-null value as
        /// its "already started" test.
        /// </summary>
        private Timer _timer; //Used for checking for new payments from inventory file that is checked out

        /// <summary>
        /// Null until FileReady delivers the store, and set back to null whenever
        /// SetCurrentLocation switches or clears the location.
        /// </summary>
        private IInventoryFileItem _fileStore;
        /// <summary>
        /// Number of callers that went to wait on _fileStoreLoadedNotifier while the store was
        /// null; FileReady signals the event once per counted caller, because an auto-reset event
        /// lets one waiter through per signal.
        /// </summary>
        private int _fileStoreQueries;

        private readonly AutoResetEvent _fileStoreLoadedNotifier = new AutoResetEvent(false);
        /// <summary>
        /// Manual-reset, so it stays signalled as long as Location is non-null and every AreaID
        /// setter waiting on it gets through.
        /// </summary>
        private readonly ManualResetEvent _locationLoadedNotifier = new ManualResetEvent(false);
        /// <summary>
        /// Auto-reset, so each assignment of a non-null Location lets one CreateDisplayList call
        /// that waits on it through.
        /// </summary>
        private readonly AutoResetEvent _locationLoadedNotifierDisplayList = new AutoResetEvent(false);

        private readonly InventoryFileProxy _fileProxy;
        private readonly SystemConfigProxy _configProxy;
        /// <summary>
        /// When true, NoStallMode reports true whatever the area layout is; the NoStallMode setter
        /// and CheckForNoStall raise it, and SetCurrentLocation clears it.
        /// </summary>
        public bool SnowFired = false;

        private Location _location = null;
        private Guid _areaId = Guid.Empty;

        /// <summary>
        /// Stall layout of the current area, replaced by the AreaID setter; an empty collection
        /// stands for "no layout", so the stall loop in CreateDisplayList simply adds nothing.
        /// </summary>
        private ParkingLib.Stalls.StallCollection _stalls = new ParkingLib.Stalls.StallCollection(); 

        /// <summary>
        /// Holds InventoryPackage entries plus, in stall mode, InventoryHeader row markers.
        /// Pay-by-phone packages occupy the first _payByPhoneItems.Count positions, and the cursor
        /// arithmetic in this class depends on that.
        /// </summary>
        private IList _inventoryData;
        private IList<InventoryDC> _payByPhoneItems;
        public AutoResetEvent DisplayListLoadedNotifier = new AutoResetEvent(false);
        private bool _displayListLoaded = false;
        /// <summary>
        /// Serialises CreateDisplayList passes; it is used together with _skip to hand over to the
        /// newest caller.
        /// </summary>
        private readonly Object _displayListLock = new Object();

        /// <summary>
        /// Valid records belonging to other areas, collected only when RESET_ON_AREA_CHANGE is
        /// false, so SearchByPrimaryTag can pull a vehicle over from an area without stalls.
        /// </summary>
        private IList _otherInventoryData;
        /// <summary>
        /// Raised by a CreateDisplayList call that finds the lock already held; the running pass
        /// checks it inside its loops and returns early without marking the list loaded or sending
        /// a notification.
        /// </summary>
        private bool _skip;

        /// <summary>
        /// Cursor counted after the pay-by-phone entries. For example, with 2 pay-by-phone items a
        /// cursor of 0 addresses _inventoryData[2].
        /// </summary>
        private int _currentInventoryLocation = 0;

        public InventoryProxy()
            : base()
        {
            _fileProxy = Facade.RetrieveProxy<InventoryFileProxy>();
            _configProxy = Facade.RetrieveProxy<SystemConfigProxy>();

            // bool.Parse accepts only "true" or "false" (any case); other text in the config
            // throws here.
            Online = bool.Parse(_configProxy.GetConfigAttribute("options", "online", "true"));
        }

        public override void OnRemove()
        {
            // Disposing the timer here stops the payment polling once this proxy is removed from
            // the facade.
            base.OnRemove();

            if (_timer != null)
	            _timer.Dispose();
        }

        public void StartCheckNewPayments()
        {
            // A second call while polling is running does nothing, so the left-payment check below
            // runs once per start.
            if (_timer != null)
                return;

            // check for left payments on the way in
            _fileProxy.CheckLeftPayments(Location.LocationID);

            // The timer first fires after _reloadTime seconds and then repeats at that interval on
            // a thread-pool thread, each time reading Location.LocationID at that moment.
            if (_reloadTime > 0)
            {
                _timer = new Timer
                    (
                        param => { _fileProxy.CheckNewPayments(Location.LocationID); },
                        null,
                        TimeSpan.FromSeconds(_reloadTime),
                        TimeSpan.FromSeconds(_reloadTime)
                    );
            }
        }

        public void StopCheckNewPayments()
        {
            if (_timer == null)
                return;

            // Clearing the field lets a later StartCheckNewPayments create a fresh timer.
            _timer.Dispose();
            _timer = null;
        }

        public override void OnRegister()
        {
            base.OnRegister();
            
            SystemConfigProxy configProxy = Facade.RetrieveProxy<SystemConfigProxy>();
			// Convert.ToInt32 is applied to the config value with a default of 0, which leaves
			// polling off.
			_reloadTime = Convert.ToInt32( configProxy.GetConfigAttribute( "inventory", "phone-pay-check", 0 ) );
        }

        public void FileReady(IInventoryFileItem iFile)
        {
            _fileStore = iFile;
            // Releases every caller counted in _fileStoreQueries; the count is not reset here,
            // only in SetCurrentLocation.
            for (int i = 0; i < _fileStoreQueries; i++)
            {
                _fileStoreLoadedNotifier.Set();
            }

            // An open time not later than the commit time means no run has been opened since the
            // last commit, so a new run is stamped as opening now. For example, commit 10:00 and
            // open 9:00 gives an open time of now; open 11:00 and commit 10:00 is left unchanged.
            if (_fileStore.FileStore.InventoryFileHeader.InventoryOpenTime <= _fileStore.FileStore.InventoryFileHeader.InventoryCommitTime)
            {
                _fileStore.FileStore.InventoryFileHeader.InventoryOpenTime = DateTime.Now;
            }
        }

        public void SetCurrentLocation(Location location, bool commitCurrentInventory)
        {
            // Every call discards the snow flag and the loaded state of the display list, so a new
            // CreateDisplayList pass is needed before DisplayListLoaded is true again.
            SnowFired = false;
            _displayListLoaded = false;
            DisplayListLoadedNotifier.Reset();

            // The store is dropped only when the location changes or is cleared; passing the same
            // location again keeps the current store and only re-requests the inventory.
            if (location == null || Location != location)
            {
                if (location == null)
                {
                    // Clearing the location hands the held inventory back to the file proxy,
                    // committing it if asked, and stops payment polling.
                    if (Location != null)
                        _fileProxy.ReleaseInventory(Location.LocationID, commitCurrentInventory);

                    StopCheckNewPayments();
                }

                _fileStore = null;
                _fileStoreLoadedNotifier.Reset();
                _fileStoreQueries = 0;
            }

            if (location == null)
                return;

            // Assigning Location signals the location events, which releases the AreaID setter and
            // CreateDisplayList if they are blocked.
            Location = location;

            SystemConfigProxy configProxy = Facade.RetrieveProxy<SystemConfigProxy>();
            // The online option is read from config again on each call, not from the Online
            // property.
            bool online = bool.Parse(configProxy.GetConfigAttribute("options", "online", "true"));
            _fileProxy.RequestInventory(location, online);
        }

        public void CloseAllInventories()
        {
            // Releases without committing before the file proxy exits.
            if (Location != null)
                _fileProxy.ReleaseInventory(Location.LocationID, false);

            _fileProxy.Exit();
        }

        #region Accessors

        public IInventoryFileItem FileStore
        {
            get { return _fileStore; }
        }

        public bool IsFileStoreNull
        {
            get { return _fileStore == null; }
        }

        public bool NoStallMode
        {
            // Stall-less areas are always in no-stall mode. The setter only stores the snow flag,
            // so assigning false does not turn on stall mode for an area without a layout.
            get
            {
                if (SnowFired)
                    return true;
                else
                    return !HasStalls(AreaID);
            }
            set
            {
                SnowFired = value;
            }
        }

        // The Location Tha inventory is running for
        public Location Location
        {
            get { return _location; }
            // A non-null value signals both location events and null resets them, so waiters block
            // again after the location is cleared.
            set
            {
                _location = value;
                if (value != null)
                {
                    _locationLoadedNotifier.Set();
                    _locationLoadedNotifierDisplayList.Set();
                }
                else
                {
                    _locationLoadedNotifier.Reset();
                    _locationLoadedNotifierDisplayList.Reset();
                }
            }
        }

        public Guid AreaID
        {
            get { return _areaId; }
            set
            {
                // Assigning the current area again keeps the present stall collection and skips
                // the wait below.
                if (value == _areaId)
                    return;

                _areaId = value;

                if (Location == null)
                {
                    DebugLog.WriteInfo("should wait for location ");
                    // Blocks the calling thread until some Location is assigned, because the stall
                    // layout comes from the location.
                    _locationLoadedNotifier.WaitOne();
                    DebugLog.WriteInfo("passed ");
                }

                // Without a location or a stall dictionary, the area gets an empty collection, so
                // stall-mode lists for it contain only pay-by-phone entries.
                if (Location == null || Location.AStalls == null)
                {
                    if (Location == null)
                        DebugLog.WriteInfo("Entered where location null ");
                    else
                        DebugLog.WriteInfo("Entered where Stalls null ");

                    _stalls = new ParkingLib.Stalls.StallCollection();
                    return;
                }

                DebugLog.WriteInfo("Setting stalls", Location);
                // An area missing from the dictionary also gets an empty collection rather than a
                // null.
                _stalls = Location.AStalls.ContainsKey(_areaId) ? Location.AStalls[_areaId] : new ParkingLib.Stalls.StallCollection();
                DebugLog.WriteInfo("Stalls set to", _stalls);
            }
        }

        public PrintTemplate InventoryPrintTemplate
        {
            // Both print templates are looked up through Common.Model.Location.Current, not
            // through this proxy's Location.
            get { return Facade.RetrieveProxy<PrintTemplateProxy>().GetInventoryPrintTemplate(Common.Model.Location.Current.InventoryReportTemplateID); }
        }

        public PrintTemplate CollectionBoxPrintTemplate
        {
            get { return Facade.RetrieveProxy<PrintTemplateProxy>().GetCollectionBoxPrintTemplate(Common.Model.Location.Current.CollectionReportTemplateID); }
        }

        public InventoryFileHeaderDataClass InventoryHeader
        {
            get
            {
                // Blocks until FileReady when no store is present; the increment registers this
                // caller so FileReady signals once for it.
                if (_fileStore == null)
                {
                    _fileStoreQueries++;
                    _fileStoreLoadedNotifier.WaitOne();
                }

                if (_fileStore != null)
                    return _fileStore.FileStore.InventoryFileHeader;

                // If the store is still null after waking, callers get FileStoreNullException
                // instead of a null header.
                throw new FileStoreNullException();
            }
        }

        public bool Online { get; set; }

        /// <summary>
        /// Whether the display list has been built
        /// </summary>
        public bool DisplayListLoaded
        {
            get { return _displayListLoaded; }
            set
            {
                // The Reset then Set pair leaves the auto-reset event signalled for exactly one
                // waiter, and this happens for both true and false.
                _displayListLoaded = value;
                DisplayListLoadedNotifier.Reset();
                DisplayListLoadedNotifier.Set();
            }
        }

        // The records being used for inventory
        public IList InventoryData
        {
            get { return _inventoryData; } 
        }

        #endregion

        /// <summary>
        /// Only valid records that belong to a summary (InvSummaryID set) can expire. Because
        /// &amp;&amp; binds tighter than ||, a record expires when hangTime is non-zero and EndTime
        /// plus hangTime is past, or when clearYesterdays is set and EndTime is before today's
        /// midnight. For example, EndTime 14:00 with hangTime 30 at 14:45 gives 14:30 &lt; 14:45,
        /// so the record expires.
        /// </summary>
        private void CheckIfExpired(InventoryDC rec, int hangTime, bool clearYesterdays)
        {
            if (rec != null && rec.Valid == 1 && rec.InvSummaryID != Guid.Empty)
            {
                if (hangTime != 0 && rec.EndTime.AddMinutes(hangTime) < DateTime.Now ||
                    clearYesterdays && rec.EndTime < DateTime.Now.Date)
                {
                    // The header's InventoryState is saved before the write and put back after it,
                    // so expiring a record leaves that state as it was.
                    int iState = _fileStore.FileStore.InventoryFileHeader.InventoryState;
                    rec.Valid = 0;
                    _fileStore.FileStore.WriteRecord(rec.RecordNumber, rec);
                    _fileStore.FileStore.InventoryFileHeader.InventoryState = iState;
                }
            }
        }


        /// <summary>
        /// Expires records of every area as it goes and stops at the first valid, non-pay-by-phone
        /// record of the current area with an empty stall, so records after that match are not
        /// expired by this pass.
        /// </summary>
        private bool CheckForNoStall(int hangTime, bool clearYesterdays)
        {
            foreach (InventoryDC rec in _fileStore.FileStore)
            {
                CheckIfExpired(rec, hangTime, clearYesterdays);
                if(rec != null && rec.AreaID == AreaID && rec.Valid == 1 && rec.PaymentSource != Model.PaymentSource.PayByPhone && string.IsNullOrEmpty(rec.Stall))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds list for use by data driven user controls (grid similar to change list)
        /// </summary>
        public void CreateDisplayList(object none)
        {
            
            // Builds _inventoryData for the current area. It first waits for the file store and
            // the location, then fills the list from the read-only, no-stall or stall-layout
            // branch, and on success marks the list loaded, starts payment polling and sends
            // InventoryDisplayListBuiltNotification.
            DebugLog.WriteLine(DebugLevel.Info, "Entering displayList");
            #region createDisplayList

            if (_fileStore == null)
            {
                _fileStoreQueries++;
                _fileStoreLoadedNotifier.WaitOne();
            }

            // The list is marked not loaded before taking the lock, so waiters on
            // DisplayListLoadedNotifier stay blocked until a pass finishes.
            _displayListLoaded = false;
            DisplayListLoadedNotifier.Reset();

            // If another pass holds the lock, raising _skip makes that pass quit at its next
            // check; this call then waits for the lock and clears _skip once it holds it.
            if (!Monitor.TryEnter(_displayListLock))
            {
                _skip = true;
                Monitor.Enter(_displayListLock);
            }
            _skip = false;

            // Fresh lists are built on each pass, so references taken from InventoryData before
            // this point still show the old list.
            _inventoryData = new List<object>();
            _payByPhoneItems = new List<InventoryDC>();

            if (Location == null)
                _locationLoadedNotifierDisplayList.WaitOne();
            

            // Defaults: a hang time of 0 turns off hang-time expiry, areas reset on change, and
            // yesterday's entries are kept.
            int expiredHangLimit = Location.SettingValues.GetInt(Location.Settings.EXPIRED_ENTRY_HANG_TIME, 0);
            bool resetOnAreaChange = Location.SettingValues.GetBool(Location.Settings.RESET_ON_AREA_CHANGE, true);
            bool autoClearYesterdayLastInv = Location.SettingValues.GetBool(Location.Settings.AUTO_CLEAR_YESTERDAY_INVENTORY, false);

            // When areas reset on change, the other-area list is left as it was;
            // SearchByPrimaryTag checks the same setting before reading it.
            if (!resetOnAreaChange)
                _otherInventoryData = new List<object>();

            try
            {
                // The store can have been dropped by SetCurrentLocation while this call waited;
                // the catch below releases the lock in that case.
                if (_fileStore == null)
                    throw new FileStoreNullException();    

                // A read-only store is listed as it is: no expiry writes, no pay-by-phone split
                // and no row headers, only used, valid records of the area in file order, each
                // indexed by its position.
                if (_fileStore is ReadOnlyInventoryFileItem)
                {
                    foreach (InventoryDC rec in _fileStore.FileStore)
                    {
                        if (_skip)
                        {
                            Monitor.Exit(_displayListLock);
                            return;
                        }

                        if (rec.AreaID == AreaID)
                        {
                            if (rec.RecordInfo.IsUsed() && rec.Valid == 1)
                                _inventoryData.Add(new InventoryPackage()
                                {
                                    Inventory = rec,
                                    Details = new List<InventoryDetailDC>(),
                                    RecordNumber = rec.RecordNumber,
                                    DisplayListIndex = _inventoryData.Count
                                });
                        }
                        else
                        {
                            if (!resetOnAreaChange && rec.RecordInfo.IsUsed() && rec.Valid == 1)
                                _otherInventoryData.Add(rec);
                        }
                    }
                    // The lock is released before notifying. If a newer pass raised _skip in the
                    // meantime, this pass leaves the loaded flag and notification to that newer
                    // pass.
                    Monitor.Exit(_displayListLock);
                    if (_skip)
                        return;
                    DisplayListLoaded = true;
                    StartCheckNewPayments();
                    SendNotification(new InventoryDisplayListBuiltNotification(_fileStore));
                    return;
                }

                // A stall area switches to no-stall mode when it holds a valid, stall-less,
                // non-pay-by-phone record. The NoStallMode setter raises SnowFired, so the switch
                // lasts until SetCurrentLocation.
                if (!NoStallMode)
                {
                    //check for no stalls
                    if (CheckForNoStall(expiredHangLimit, autoClearYesterdayLastInv))
                        NoStallMode = true;
                }

                if (NoStallMode)
                {
                    // No-stall listing expires records as it reads them; records of other areas
                    // are expired and kept only when they are collected for _otherInventoryData.
                    foreach (InventoryDC rec in _fileStore.FileStore)
                    {
                        // If the user has selected a new stall, we need to bolt this!
                        if (_skip)
                        {
                            Monitor.Exit(_displayListLock);
                            return;
                        }

                        if (rec.AreaID == AreaID)
                        {
                            CheckIfExpired(rec, expiredHangLimit, autoClearYesterdayLastInv);
                            if (rec.RecordInfo.IsUsed() && rec.Valid == 1)
                                _inventoryData.Add(new InventoryPackage()
                                {   
                                    Inventory = rec,
                                    Details = new List<InventoryDetailDC>(),
                                    RecordNumber = rec.RecordNumber,
                                    DisplayListIndex = _inventoryData.Count
                                });
                        }
                        else if (!resetOnAreaChange)
                        {
                            CheckIfExpired(rec, expiredHangLimit, autoClearYesterdayLastInv);
                            if (rec.RecordInfo.IsUsed() && rec.Valid == 1)
                                _otherInventoryData.Add(rec);
                        }
                    }
                    Monitor.Exit(_displayListLock);
                    if (_skip)
                        return;
                    DisplayListLoaded = true;
                    StartCheckNewPayments();
                    SendNotification(new InventoryDisplayListBuiltNotification(_fileStore));
                    return;
                }

                if (_fileStore == null)
                    throw new FileStoreNullException();    

                // In stall mode, valid pay-by-phone records of the area whose Stall is exactly
                // null go first, labelled C2P1, C2P2 and so on in file order, with
                // DisplayListIndex -1. This makes the first _payByPhoneItems.Count entries
                // pay-by-phone ones.
                foreach (InventoryDC dbRecord in _fileStore.FileStore)
                {
                    if (dbRecord != null && dbRecord.Stall == (null) && dbRecord.Valid == 1 && dbRecord.AreaID == AreaID)
                    {
                        // C2P cars assuming that it is not deleted
                        if (dbRecord.PaymentSource == Model.PaymentSource.PayByPhone) 
                        {
                            _payByPhoneItems.Add(dbRecord);
                            _inventoryData.Add(new InventoryPackage() {
                                StallDetail = new ParkingLib.Stalls.StallNumber("C2P" + _payByPhoneItems.Count), 
                                Inventory = dbRecord,
                                DisplayListIndex = -1
                            });
                        }
                    }
                }

				DebugLog.WriteInfo("found {0} stalls", _stalls);
                foreach(ParkingLib.Stalls.StallNumber stallDetail in _stalls)
                {
                    if (_skip)
                    {
                        Monitor.Exit(_displayListLock);
                        return;
                    }

                    // A row header goes in before the first stall of each row; headers count
                    // towards the DisplayListIndex of the stalls after them.
                    if (stallDetail.FirstInRow)
                    {
                        _inventoryData.Add(new View.Inventory.InventoryHeader(stallDetail.RowAsString()));
                    }

                    if (_fileStore == null)
                        throw new FileStoreNullException();    
                    // Each stall is looked up through the stall index for the current area and
                    // expired if due before it is shown.
                    InventoryDC inventoryDc = (InventoryDC)_fileStore.FileStoreIndexByStall.LoadRecord(stallDetail.ToString(), AreaID);
                    CheckIfExpired(inventoryDc, expiredHangLimit, autoClearYesterdayLastInv);
                    if (inventoryDc != null && inventoryDc.Valid == 1 && inventoryDc.AreaID == AreaID)
                    {
                        // DisplayListIndex is the position after the pay-by-phone entries. For
                        // example, with 2 pay-by-phone entries and one header already in the list,
                        // the first stall gets 3 - 2 = 1.
                        _inventoryData.Add(new InventoryPackage()
                        {
                            StallDetail = stallDetail,
							Inventory = inventoryDc,
							Details = new List<InventoryDetailDC>(),
							RecordNumber = inventoryDc.RecordNumber,
							DisplayListIndex = _inventoryData.Count - _payByPhoneItems.Count
                        });
                    }
                    else
                    {
                        // A free stall gets a placeholder record with RecordNumber -1, so Save
                        // appends it to the file the first time it is dirty.
                        _inventoryData.Add(new InventoryPackage()
                        {
                            StallDetail = stallDetail,
							Inventory = new InventoryDC() { Stall = stallDetail.ToString(), AreaID = AreaID },
							Details = new List<InventoryDetailDC>(),
							RecordNumber = -1,
							DisplayListIndex = _inventoryData.Count - _payByPhoneItems.Count
						});
                    }
                }
				DebugLog.WriteInfo("found again {0} stalls", _stalls);
                try
                {
                    // The try/finally releases the lock even if choosing the first stall throws.
                    SetFirstStallAsCurrent();
                }
                finally
                {
                    Monitor.Exit(_displayListLock);
                }
                if (_skip)
	                return;
                DisplayListLoaded = true;
                StartCheckNewPayments();
                SendNotification(new InventoryDisplayListBuiltNotification(_fileStore));
            }
            catch (FileStoreNullException ex)
            {
                // The lock is released here because the throws that land in this catch come after
                // it was taken and before any release.
                DebugLog.WriteException(ex);
            	Monitor.Exit(_displayListLock);
            }
            #endregion
        }

        public void ClearCurrentInventory()
        {
            IList temp = new List<object>();
            // In no-stall mode, packages that belong to a summary are marked invalid and saved,
            // then dropped from the list; headers and packages without a summary are kept in their
            // original order.
            if (NoStallMode)
            {
                
                foreach (Object o in _inventoryData)
                {
                    InventoryPackage p = o as InventoryPackage;
                    if (p == null)
                    {
                        temp.Add(o);
                    }
                    else
                    {
                        if (p.Inventory.InvSummaryID != Guid.Empty)
                        {
                            p.Inventory.Valid = 0;
                            // Save writes only dirty packages, so Dirty is set first to force the
                            // write.
                            p.Dirty = true;
                            Save(p);
                        }
                        else
                        {
                            temp.Add(p);
                        }
                    }
                }

                _inventoryData.Clear();

                foreach (Object o in temp)
                {
                    _inventoryData.Add(o);
                }
            }
            else
            {
                //clear payByPhone
                for (int i = 0; i < _payByPhoneItems.Count; i++)
                {
                    InventoryDC o = _payByPhoneItems[i];
                    if (o != null && o.InvSummaryID != Guid.Empty)
                    {
                        // getNew is false, so the record is only marked invalid and written
                        // through RemoteSaveInventory.
                        InvalidateInventoryItem(o, null, null, false);
                        RemovePayByPhoneItem(_payByPhoneItems[i]);
                        // Removing the item shifts the next one into position i, so the index
                        // steps back to check that position again.
                        i--;
                    }
                }

                //clear non-payByPhone
                for (int i = 0; i < _inventoryData.Count; i++)
                {
                    InventoryPackage o = _inventoryData[i] as InventoryPackage;
                    if (o != null && o.Inventory.InvSummaryID != Guid.Empty)
                    {
                        // With getNew true, Invalidate puts a fresh placeholder into the same
                        // slot, so each stall stays in the list but shows empty.
                        Invalidate(o, true);
                    }
                }  
            }
            

            // Resets the cursor to the first entry after the pay-by-phone items.
            _currentInventoryLocation = 0;
        }

        public InventoryPackage GetCurrentRecord()
        {
            // The raw cursor is checked against the total count, but the list is indexed with the
            // pay-by-phone offset added. For example, 3 pay-by-phone items and a cursor of 2 read
            // _inventoryData[5].
            if (_currentInventoryLocation < 0 || _currentInventoryLocation >= _inventoryData.Count)
                throw new ArgumentException("GetCurrentRecord() cursor is invalid");

            return (InventoryPackage)_inventoryData[CurrentUIInventoryLocation];
        }

        /// <summary>
        /// Sets the current inventory item on the display list
        /// </summary>
        /// <param name="index">Current Inventory position</param>
        public void SetCurrentIndexLocation(int index)
        {
            // The index is a cursor value without the pay-by-phone offset; out-of-range values are
            // ignored and leave the cursor where it was.
            if (index >= 0 && index < _inventoryData.Count)
                _currentInventoryLocation = index;
        }

        /// <summary>
        /// Gets the selected index of the display list
        /// </summary>
        /// <returns>Value within the current index</returns>
        public int GetCurrentIndexLocation()
        {
            // Returns the position in the full list, pay-by-phone entries included, while
            // SetCurrentIndexLocation takes the cursor without them.
            return CurrentUIInventoryLocation;
        }

        public InventoryPackage SetFirstStallAsCurrent()
        {
            // Scans from the first entry after the pay-by-phone items and skips row headers. For
            // example, [C2P1, header, A1, …] gives i=0 on the header and i=1 on A1, so the cursor
            // becomes 1. If no package is found, the cursor stays -1 and GetCurrentRecord throws
            // ArgumentException.
            _currentInventoryLocation = -1; 

            for (int i = 0; i < _inventoryData.Count; i++)
            {
                if (_inventoryData[i + _payByPhoneItems.Count] is InventoryPackage)
                {
                    _currentInventoryLocation = i;
                    break;
                }
            }

            return GetCurrentRecord();
        }

        public InventoryPackage MoveNext()
        {
            if (NoStallMode)
            {
                try
                {
                    // A dirty current package is saved before moving, so edits are written out as
                    // the user steps forward.
                    if (_inventoryData.Count > 0 && _currentInventoryLocation >= 0 && _inventoryData[CurrentUIInventoryLocation] is InventoryPackage)
                    {
                        if (((InventoryPackage)_inventoryData[CurrentUIInventoryLocation]).Dirty)
                        {
                            Save();
                        }

                        _currentInventoryLocation++;

                        // if we moved beyond the already existing list, do not do anything
                        if (_inventoryData.Count <= CurrentUIInventoryLocation)
                        {
                            _currentInventoryLocation--;
                            return null;
                        }

                        //notify the change
                        SendNotification(new Notification(InventoryNotifications.SELECTED_ITEM_INDEX_CHANGED, CurrentUIInventoryLocation));
                        return GetCurrentRecord();
                    }
                }
                catch
                {
                }

                SendNotification(new Notification(InventoryNotifications.SELECTED_ITEM_INDEX_CHANGED, CurrentUIInventoryLocation));
                return null;
            }
            else
            {
                if (_inventoryData.Count > 0 && _currentInventoryLocation >= 0 && _inventoryData[CurrentUIInventoryLocation] is InventoryPackage && ((InventoryPackage)_inventoryData[CurrentUIInventoryLocation]).Dirty)
                {
                    Save();
                }

                // Advances and checks the offset position against the count. For example, count
                // 10, 2 pay-by-phone items and cursor 7 give 8 + 2 = 10, so the cursor returns to
                // 7 and null is returned.
                if ((_currentInventoryLocation += 1) + _payByPhoneItems.Count >= _inventoryData.Count)
                {
                    _currentInventoryLocation--;
                    SendNotification(new Notification(InventoryNotifications.SELECTED_ITEM_INDEX_CHANGED, CurrentUIInventoryLocation));
                    return null;
                }

                // A row header is never a current record, so the cursor steps over one header to
                // the stall that follows it.
                if (_inventoryData[CurrentUIInventoryLocation] is View.Inventory.InventoryHeader)
                {
                    if ((_currentInventoryLocation += 1) + _payByPhoneItems.Count >= _inventoryData.Count)
                    {
                        SendNotification(new Notification(InventoryNotifications.SELECTED_ITEM_INDEX_CHANGED, CurrentUIInventoryLocation));
                        return null;
                    }
                }

                SendNotification(new Notification(InventoryNotifications.SELECTED_ITEM_INDEX_CHANGED, CurrentUIInventoryLocation));
                return GetCurrentRecord();
            }
        }

        private int CurrentUIInventoryLocation
        {
            // Adds the pay-by-phone offset to the cursor to get the real position in
            // _inventoryData.
            get { return _currentInventoryLocation + _payByPhoneItems.Count; }
        }

        public InventoryPackage GotoStall(ParkingLib.Stalls.StallNumber s)
        {
            for (int i = 0; i < _inventoryData.Count; i++)
            {
                InventoryPackage ir = _inventoryData[i] as InventoryPackage;
                // Stalls are matched by their text form; when a match is found, the offset is
                // subtracted so the cursor uses the same counting as the rest of the class.
                if (ir != null && ir.StallDetail.ToString().Equals(s.ToString()))
                {
                    _currentInventoryLocation = i - _payByPhoneItems.Count;
                    return GetCurrentRecord();
                }
            }

            return null;
        }

        public bool IsLastRecord()
        {
            // True when no entry follows the cursor. For example, 2 pay-by-phone items, count 6
            // and cursor 3 give 3 + 1 + 2 = 6 >= 6.
            return _currentInventoryLocation + 1 + _payByPhoneItems.Count >= _inventoryData.Count;
        }

        public bool HasStalls(Guid areaID)
        {
            // Reads _location directly, so a location must be set before this is called.
            return _location.AStalls != null && _location.AStalls.ContainsKey(areaID);
        }

        public KioskCore.RateCollection GetRules(ParkingLib.Stalls.StallNumber stallDetail)
        {
            KioskCore.RateCollection rules = null;

            if (AreaID == Guid.Empty)
                throw new ArgumentException("Undefined AreaID in GetRules");

            if (stallDetail != null)
            {
                // The zone comes from Location.Current's stall layout for the current area; a
                // stall with no zone, or a zone with no rate set, ends with an empty
                // RateCollection.
                string zone = Common.Model.Location.Current.GetStalls(AreaID).GetZone(stallDetail);
                //// no zone could be an error but that is decided internally now!
                if (zone != null && Common.Model.Location.Current.Rules.ContainsKey(zone))
                    rules = Common.Model.Location.Current.Rules[zone];
            }
            else
            {
                // Without a stall, the first rate set in the dictionary's key order is used.
                foreach (String key in Common.Model.Location.Current.Rules.Keys)
                {
                    rules = Common.Model.Location.Current.Rules[key];
                    break;
                }
            }

            return rules == null ? new KioskCore.RateCollection() : rules;
        }

        public void CalculateEndTime(InventoryPackage inventoryPackage)
        {
            // When the location runs inventory without rules, end times are left as they are.
            if(Common.Model.Location.Current.SettingValues.GetBool(Location.Settings.INVENTORY_RUN_NO_RULES, false))
                return;

            CalculateEndTime(GetRules(inventoryPackage.StallDetail), inventoryPackage.Inventory);
        }

        /// <summary>
        /// Holders of a secondary tag who paid nothing get FirstSeen plus the PERMIT_GOOD_FOR
        /// minutes from this proxy's Location, so a default of 0 ends them at FirstSeen. Everyone
        /// else gets the time bought by TotalAmount under the given rules.
        /// </summary>
        public void CalculateEndTime(KioskCore.RateCollection rules, InventoryDC inventory)
        {
            // calculate the end time here
            if (!string.IsNullOrEmpty(inventory.SecondaryTag) && 
                inventory.TotalAmount == 0)
            {
                // permit got a full set of rules since they should be light
                inventory.EndTime = inventory.FirstSeen.AddMinutes(Location.SettingValues.GetInt(Location.Settings.PERMIT_GOOD_FOR, 0));
            }
            else
            {
                // Reading InventoryHeader blocks until the file store is present. A commit time
                // from an earlier day is raised to today's midnight; for example, yesterday 18:00
                // becomes today 00:00.
                DateTime commitTime = InventoryHeader.InventoryCommitTime;
                if (commitTime < DateTime.Now.Date)
                    commitTime = DateTime.Now.Date;

                // if the user did not select a payment time try to use the first scan
                // in the stall as the works time
                DateTime startTime = inventory.PaymentTime.Ticks == 0 ? InventoryHeader.InventoryOpenTime : inventory.PaymentTime;

                inventory.EndTime = KioskCore.RateCalc.TimePaidFor(
                    rules,
                    commitTime,
                    startTime,
                    inventory.TotalAmount);
            }                       
        }

        /// <summary>
        /// Create a new record for the rules, used in the event that user gets bad data
        /// </summary>
        /// <param name="displayListIndex">Index in the display list, or negative to use the end of the list</param> 
        /// <returns>A New InventoryPackage object corresponding to the created InventoryPackage.</returns>
        public InventoryPackage NewEventRecord(int displayListIndex)
        {
            // An index below zero becomes the full list count, pay-by-phone entries included,
            // unlike NewRecord. The record has no stall and RecordNumber -1, so Save appends it
            // later.
            InventoryPackage package = new InventoryPackage() { 
                DisplayListIndex = displayListIndex < 0 ? _inventoryData.Count : displayListIndex, 
                RecordNumber = -1,
                Inventory = new InventoryDC() { AreaID = AreaID,  Valid = 1 },
                Details = new List<InventoryDetailDC>()
            };
            _inventoryData.Add(package);
            return package;
        }

        /// <summary>
        /// Get an inventory item from a stall and area
        /// </summary>
        /// <param name="stall">Stall number of the inventory item</param>
        /// <param name="areaID">The area in which the inventory item belongs</param>
        /// <returns>InventoryDC based upon the filter</returns>
        public InventoryDC GetInventoryItemByStallAndArea(ParkingLib.Stalls.StallNumber stall, Guid areaID)
        {
            // Looks up the stall through the store's stall index for the given area, which may
            // differ from the current one.
            return (InventoryDC)_fileStore.FileStoreIndexByStall.LoadRecord(stall.ToString(), areaID);
        }

        /// <summary>
        /// Get the inventory items with the given plate
        /// </summary>
        /// <param name="plate">Plate Number of the inventory item</param>
        /// <returns>InventoryDC based upon the filter</returns>
        public DataClass[] GetInventoryItemsByPlate(string plate)
        {
            // Returns every record whose primary tag index entry matches the plate.
            return _fileStore.FileStoreIndexByPrimaryTag.LoadRecords(plate);
        }

        /// <summary>
        /// Create a new record for the ReadOnly Inventory, used in the event that user gets bad data
        /// </summary>
        /// <param name="displayListIndex">Index in the display list to replace, or negative to add at the end</param> 
        /// <param name="stallDetail">Stall of the new record, could be null</param> 
        /// <returns>A New InventoryPackage object corresponding to the created InventoryPackage.</returns>
        public InventoryPackage NewRecord(int displayListIndex)
        {
            return NewRecord(displayListIndex, null);
        }

        /// <summary>
        /// A negative index appends the package with an index counted after the pay-by-phone
        /// entries. Otherwise it replaces the entry at displayListIndex plus the pay-by-phone
        /// count; for example, index 3 with 2 pay-by-phone items replaces _inventoryData[5].
        /// </summary>
        public InventoryPackage NewRecord(int displayListIndex, ParkingLib.Stalls.StallNumber stallDetail)
        {
            InventoryPackage package = new InventoryPackage()
            {
                DisplayListIndex = displayListIndex < 0 ? _inventoryData.Count - _payByPhoneItems.Count : displayListIndex,
                RecordNumber = -1,
                Inventory = new InventoryDC() { AreaID = AreaID, Valid = 1 },
                Details = new List<InventoryDetailDC>(),
                StallDetail = stallDetail
            };
            if(stallDetail != null)
                package.Inventory.Stall = stallDetail.ToString();
            
            if(displayListIndex < 0)
                _inventoryData.Add(package);
            else
                _inventoryData[displayListIndex + _payByPhoneItems.Count] = package;
            
            return package;
        }

        /// <summary>
        /// Find the InventoryPackage object located in the current display list based upon the plate
        /// </summary>
        /// <param name="tag">Primary Tag of the Vehicle</param>
        /// <returns>InventoryPackage based upon the filter</returns>
        public InventoryPackage SearchByPrimaryTag(string tag)
        {
            // The visible list is searched first with a case-sensitive match, then other-area
            // records case-insensitively, and only the first hit is returned.
            if (string.IsNullOrEmpty(tag))
                return null;

            //check local (visible, oh so visible) inventory
            foreach (Object o in _inventoryData)
            {
                InventoryPackage p = o as InventoryPackage;
                if (p != null && tag.Equals(p.Inventory.PrimaryTag))
                    return p;
            }

            bool resetOnAreaChange = Location.SettingValues.GetBool(Location.Settings.RESET_ON_AREA_CHANGE, true);

            if (!resetOnAreaChange && _otherInventoryData != null)
            {
                foreach (InventoryDC rec in _otherInventoryData)
                {
                    // Only a vehicle from an area without a stall layout is moved over. Its AreaID
                    // is changed in memory, not saved here, and it stays in _otherInventoryData as
                    // well.
                    if (!string.IsNullOrEmpty(rec.PrimaryTag) && rec.PrimaryTag.ToLower() == tag.ToLower() && !HasStalls(rec.AreaID))
                    {
                        rec.AreaID = AreaID;    
                        InventoryPackage p = new InventoryPackage()
                        {
                            Inventory = rec,
                            Details = new List<InventoryDetailDC>(),
                            RecordNumber = rec.RecordNumber,
                            DisplayListIndex = _inventoryData.Count
                        };

                        _inventoryData.Add(p);
                        return p;
                    }
                }
            }


            return null;
        }

        /// <summary>
        /// Find the InventoryPackage object located in the current display list based upon the InventoryID
        /// </summary>
        /// <param name="inventoryID">Inventory ID</param>
        /// <returns>InventoryPackage based upon the filter</returns>
        public InventoryPackage SearchByInventoryID(Guid? inventoryID)
        {
            //check local (visible, oh so visible) inventory
            if (inventoryID == null || inventoryID == Guid.Empty)
                return null;

            // Matches on the record's RecordID; a null or empty id returns null before any search.
            foreach (Object o in _inventoryData)
            {
                InventoryPackage p = o as InventoryPackage;
                if (p != null && inventoryID == p.Inventory.RecordID )
                    return p;
            }

            return null;
        }

        /// <summary>
        /// Find the InventoryPackage object located in the current display list based upon the stall
        /// </summary>
        /// <param name="stall">Stall of the Inventory record</param>
        /// <returns>The record found for the exact same stall</returns>
        public InventoryPackage GetByStall(ParkingLib.Stalls.StallNumber stall)
        {
            //check local (visible, oh so visible) inventory
            foreach (Object o in _inventoryData)
            {
                // Compares the text form of the stalls, so a stall must be an exact textual match.
                InventoryPackage p = o as InventoryPackage;
                if (p != null && p.StallDetail.ToString().Equals(stall.ToString()))
                    return p;
            }

            return null;
        }

        /// <summary>
        /// Mark inventory database/file record as NOT in use
        /// </summary>
        public void InvalidateNoStallRecord(InventoryPackage iRec)
        {
            // A record that is already invalid is not rewritten, but it is still removed from the
            // display list.
            if (iRec == null)
                return;

            if (iRec.Inventory.Valid != 0)
            {
                iRec.Inventory.Valid = 0;
                iRec.Inventory.RecordInfo.MarkAsDirty();
                _fileStore.FileStore.WriteRecord(iRec.Inventory.RecordNumber, iRec.Inventory);
            }

            _inventoryData.Remove(iRec);
        }

        public InventoryDC InvalidateInventoryItem(InventoryDC inventory, String stallNo, Guid areaID)
        {
            // Convenience form that always asks for a replacement record.
            return InvalidateInventoryItem(inventory, stallNo, areaID, true);
        }
        /// <summary>
        /// A record whose FirstSeen and PaymentTime are both at DateTime.MinValue counts as never
        /// used and is returned unchanged. Otherwise it is marked invalid and written, and with
        /// getNew a blank record for the same stall is returned, with Guid.Empty when no area is
        /// given. That blank record is added to no list.
        /// </summary>
        public InventoryDC InvalidateInventoryItem(InventoryDC inventory, String stallNo, Guid? areaID, bool getNew)
        {
            //skip already invalid
            if (inventory.FirstSeen <= DateTime.MinValue && inventory.PaymentTime <= DateTime.MinValue)
            {
                return inventory;
            }

            inventory.RecordInfo.MarkAsDirty();
            inventory.Valid = 0;

            RemoteSaveInventory(inventory);

            if (getNew)
            {
                return new InventoryDC
                     {
                         AreaID = areaID ?? new Guid(),
                         Stall = stallNo
                     };
            }

            return null;
        }

        public InventoryPackage Invalidate(InventoryPackage record, bool getNew)
        {
            // The display index is read before the record changes, so the replacement goes into
            // the same slot.
            int displayIndex = record.DisplayListIndex;
            //skip already invalid
            if (record.Inventory.FirstSeen <= DateTime.MinValue && record.Inventory.PaymentTime <= DateTime.MinValue)
            {
                return record;
            }

            record.Inventory.RecordInfo.MarkAsDirty();
            record.Inventory.Valid = 0;

            // Save writes the record only if the package's Dirty flag is set.
            Save(record);

            if (getNew)
            {
                // NewRecord replaces the slot when displayIndex is 0 or more; pay-by-phone
                // packages carry -1, so their replacement is appended at the end instead.
                InventoryPackage ir = NewRecord(displayIndex, record.StallDetail);
                ir.Inventory.Stall = record.Inventory.Stall;
                return ir;
            }

            return null;
        }

        #region Save Functions

        public void Save()
        {
            // The change notification goes out only when something was actually written.
            if (Save(GetCurrentRecord()))
            {
                SendNotification(new InventoryCurrentDataChangedNotification());
            }
        }

        public bool Save(InventoryPackage record)
        {
            // Packages with a negative RecordNumber are appended and given the number the store
            // returns; others are overwritten in place. In both cases, details with a negative
            // RecordNumber are appended to the detail store.
            if (record.Dirty)
            {
                if (record.RecordNumber < 0)
                {
                    record.RecordNumber = _fileStore.FileStore.AppendRecord(record.Inventory);
                    if (record.Details != null)
                    {
                        foreach (InventoryDetailDC detail in record.Details)
                        {
                            if (detail.RecordNumber < 0)
                                _fileStore.DetailFileStore.AppendRecord(detail);
                        }
                    }
                }
                else
                {
                    _fileStore.FileStore.WriteRecord(record.RecordNumber, record.Inventory);
                    if (record.Details != null)
                    {
                        foreach (InventoryDetailDC detail in record.Details)
                        {
                            if (detail.RecordNumber < 0)
                                _fileStore.DetailFileStore.AppendRecord(detail);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create a new record in the file store
        /// </summary>
        /// <param name="rec">The inventory dc which will be created in the filestore, otherwise must be created using CreateNewRecord</param>
        public void AppendRecord(InventoryDC rec)
        {
            // Stores the appended record's number back on it, so later writes go through
            // WriteRecord.
            rec.RecordNumber = _fileStore.FileStore.AppendRecord(rec);
        }

		public void RemoveRecord(InventoryDC rec)
		{
			// Deletes only from the file; any display-list entry holding the record is left in
			// place.
			_fileStore.FileStore.DeleteRecord(rec.RecordNumber);
		}

        /// <summary>
        /// Saves an inventory record to the file store, appending it when it is new
        /// </summary>
        public void RemoteSaveInventory(InventoryDC inventory)
        {
            // A negative record number marks a record not yet in the file, so it is appended;
            // otherwise it is overwritten at its number.
            if (inventory.RecordNumber < 0)
            {
                inventory.RecordNumber = _fileStore.FileStore.AppendRecord(inventory);
            }
            else
            {
                _fileStore.FileStore.WriteRecord(inventory.RecordNumber, inventory);
            }
        }

        #endregion

        public void SaveVehicleData(InventoryPackage iRec, string primaryTag, string secondaryTag)
        {
	        // With neither tag given, the package is left untouched and no detail is added.
	        if (string.IsNullOrEmpty(primaryTag) && string.IsNullOrEmpty(secondaryTag))
		        return;

            iRec.Dirty = true;
            iRec.Inventory.Valid = 1;
            iRec.Inventory.SecondaryTag = secondaryTag;
            iRec.Inventory.PrimaryTag = primaryTag;

            // FirstSeen and PaymentTime are stamped only the first time, while LastSeen is
            // refreshed on every call. StartTime comes from the run's open time, which can block
            // on InventoryHeader until the store is loaded.
            if (iRec.Inventory.FirstSeen.Ticks == 0)
            {
                iRec.Inventory.FirstSeen = DateTime.Now;
            }

            if (iRec.Inventory.StartTime == new DateTime(0))
            {
                iRec.Inventory.StartTime = iRec.Inventory.StartTime = InventoryHeader.InventoryOpenTime;
            }


            iRec.Inventory.LastSeen = DateTime.Now;

            //assume that the payment time is equal
            //to the last scanned time if never set before
            if (iRec.Inventory.PaymentTime.Ticks == 0)
            {
                iRec.Inventory.PaymentTime = DateTime.Now;
            }

            // The package is only marked dirty here; nothing reaches the file until Save is
            // called.
            AddDetail(iRec);
        }

        public void AddDetail(InventoryPackage record)
        {
            // RecordNumber -1 makes Save append this detail to the detail store.
            InventoryDetailDC detail = new InventoryDetailDC()
			{
				Created = DateTime.Now,
				InventoryID = record.Inventory.RecordID,
				RecordNumber = -1
			};

            GpsProxy p = Facade.RetrieveProxy<GpsProxy>();
            // GPS fields are filled only when the GPS proxy exists and has a position; otherwise
            // they are left at their defaults.
            if(p != null && p.Position != null)
            {
				detail.GPSLatitude = (decimal)p.Position.Latitude;
				detail.GPSLongitude = (decimal)p.Position.Longitude;
            }

			record.AddDetail( detail );
        }

        /// <summary>
        /// Check to see if the given string or partial string is found in any plate of the pay by phone items
        /// </summary>
        /// <param name="partialPlate">Could be the full plate or partial plate</param>
        /// <returns>True the given string is found, otherwise false</returns>
        public bool ExistsPlateContaining(string partialPlate)
        {
            // Case-insensitive substring match over pay-by-phone items only; an empty string
            // matches any item that has a tag.
            foreach (InventoryDC item in _payByPhoneItems)
            {
                if (item.PrimaryTag != null && item.PrimaryTag.ToUpper().Contains(partialPlate.ToUpper()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get a list of InventoryDC that contains the given plate
        /// </summary>
        /// <param name="partialPlate">String that is use to find particular plate regardless partial or whole plate</param>
        /// <returns>InventoryDC based upon the plate number</returns>
        public IList<InventoryDC> SearchPayByPhoneItems(string partialPlate)
        {
            // Same matching as ExistsPlateContaining, collecting every hit in list order.
            IList<InventoryDC> pList = new List<InventoryDC>();

            foreach (InventoryDC item in _payByPhoneItems)
            {
                if (item.PrimaryTag != null && item.PrimaryTag.ToUpper().Contains(partialPlate.ToUpper()))
                {
                    pList.Add(item);
                }
            }

            return pList;
        }

        public InventoryDC GetPayByPhoneItemByPlate(string plate)
        {
            // Case-insensitive whole-plate match; the first hit is returned.
            foreach (InventoryDC item in _payByPhoneItems)
            {
                if (item.PrimaryTag != null && item.PrimaryTag.ToUpper() == plate.ToUpper())
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Add a new pay by phone item to the display list
        /// </summary>
        /// <param name="item">element to add at the top of the list</param>
        public void AddPayByPhoneItem(InventoryDC item)
        {
            // Inserting at position 0 keeps pay-by-phone entries at the front and raises the
            // offset by one, so the same cursor still points at the same package. For example,
            // with cursor 3 and 2 items the cursor reads index 5; after the insert it reads index
            // 6, which is where that package moved.
            _payByPhoneItems.Add(item);
            _inventoryData.Insert(0, new InventoryPackage()
            {
                StallDetail = new ParkingLib.Stalls.StallNumber("C2P"),
                Inventory = item,
                DisplayListIndex = -1
            });
        }

        /// <summary>
        /// remove an payByPhone item only in memory
        /// </summary>
        /// <param name="item">element in memory needed to be removed</param>
        public void RemovePayByPhoneItem(InventoryDC item)
        {
            // Removes the item from both the pay-by-phone list and the display list, so the offset
            // and the front entries stay in step.
            _payByPhoneItems.Remove(item);
            RemoveInventoryItem(item);
        }

        public void RemoveInventoryItem(InventoryDC item)
        {
            foreach (InventoryPackage itemPackage in _inventoryData)
            {
                // Only the first package wrapping this record is removed, and the loop returns
                // right after Remove so the enumeration does not continue over the changed list.
                if (itemPackage.Inventory == item)
                {
                     _inventoryData.Remove(itemPackage);
                     return;
                }
            } 
        }

    }
}
