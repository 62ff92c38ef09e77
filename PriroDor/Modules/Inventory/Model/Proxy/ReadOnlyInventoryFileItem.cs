/*
 * Holds three proxies that call remote services, plus a file item that keeps one location's
 * inventory in local binary files. PermitProxy and PPAccountProxy each build one ZestClient for
 * their endpoint in the constructor and reuse it. Each call sends an anonymous object, reads a
 * typed reply and reports success or failure to NetworkProxy. On a web error they return null and,
 * when the reply is unauthorized, raise ShellInvalidLicenseNotification. ReadOnlyInventoryFileItem
 * needs FileStore set, normally by OpenFiles, before UpdateFromServer or CommitInventory run.
 * UpdateFromServer seeds the timestamp that CheckNewPayments then advances.
 */
using System;
using System.IO;
using System.Net;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
    /// <summary>
    /// Raised for sync failures; the second constructor reuses the inner exception's message and
    /// keeps that exception as InnerException.
    /// </summary>
    public class SyncException : Exception
    {
        public SyncException(string message)
            : base(message)
        { }
        public SyncException(Exception e)
            : base(e.Message, e)
        { }
    }

    public class PermitProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        /// <summary>
        /// Created once in the constructor and reused for every CheckPermit call.
        /// </summary>
        private readonly ZestClient _zestCheckPermit;

        public PermitProxy()
        {
            _zestCheckPermit = new ZestClient { Accept = new[] { "text/json" } };
            ProxyServiceHelper.SetupZestClient(_zestCheckPermit, @"Services/ParkerProxyService.ashx/CheckPermit");
        }

        /// <summary>
        /// A null result means no answer was obtained, not that the permit is invalid.
        /// </summary>
        public PermitCheckResult CheckPermit(Guid locationID, string permitNumber, string plate)
        {
            try
            {
                // The device's local time is formatted by DateHelper and sent with the permit
                // query as StringDate.
                string StringDate = DateHelper.ToDateTimeOffsetString(DateTime.Now);
                _zestCheckPermit.Send(new { locationID, permitNumber, plate, StringDate });
                var response = _zestCheckPermit.GetResponseObject<PermitCheckResult>();
                // A completed round trip marks the network as up.
                NetworkProxy.SetNetworkStatus(true);
                return response;
            }
            catch (WebException e)
            {
                // The exception is logged only when SetNetworkStatus(false) returns true.
                if (NetworkProxy.SetNetworkStatus(false))
                {
                    DebugLog.WriteException(e);
                }

                // An unauthorized reply also raises the invalid license notification, but the
                // method still returns null.
                if (ProxyServiceHelper.Unauthorized(e))
                {
                    SendNotification(new ShellInvalidLicenseNotification());
                }
                return null;
            }
            catch (Exception e)
            {
                // Failures other than WebException are always logged, and the network status is
                // left unchanged.
                DebugLog.WriteException(e);
                return null;
            }
        }
    }

    public class PPAccountProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        private readonly ZestClient _zest_VerifyAccount;

        public PPAccountProxy()
        {
            _zest_VerifyAccount = new ZestClient { Accept = new[] { "text/json" } };
            ProxyServiceHelper.SetupZestClient(_zest_VerifyAccount, @"Services/PPAccountProxyService.ashx/VerifyAccount");
        }

        /// <summary>
        /// Only WebException is caught here, so any other exception reaches the caller. This
        /// differs from CheckPermit.
        /// </summary>
        public TransactionResponse VerifyAccount(string accountNumber, Guid locationid, decimal parkingFee)
        {
            try
            {
                _zest_VerifyAccount.Send(new { accountNumber, locationid, parkingFee });
                var response = _zest_VerifyAccount.GetResponseObject<TransactionResponse>();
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
        }
    }

    public class ReadOnlyInventoryFileItem : IInventoryFileItem
    {
        private readonly InventoryFileProxy _fileProxy;
        /// <summary>
        /// Holds the newest RowModified seen so far and serves as the lower bound for change
        /// queries. UpdateFromServer seeds it; if it is still null, CheckNewPayments seeds it with
        /// the current UTC time.
        /// </summary>
        private DateTime? _lastCheckDateTime;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReadOnlyInventoryFileItem(InventoryFileProxy fileProxy, Guid locationId)
        {
            // Every new item starts with no state information until the files are loaded.
            FileState = InventoryFileItemState.NoInfo;
            _fileProxy = fileProxy;
            LocationID = locationId;
        }
        /// <summary>
        /// 对应的场站的ID
        /// </summary>
        public Guid LocationID { get; set; }

        /// <summary>
        /// 盘点文件所处的状态
        /// </summary>
        public InventoryFileItemState FileState { get; set; }

        /// <summary>
        /// 是否进行盘点结转
        /// </summary>
        public bool InventoryCarryForward { get; set; }
        /// <summary>
        /// Inventory File存储 主表文件
        /// </summary>
        public InventoryBinaryFile FileStore { get; set; }

        /// <summary>
        /// Inventory Detail File存储
        /// </summary>
        public InventoryDetailBinaryFile DetailFileStore { get; set; }
        /// <summary>
        /// Inventory As Of File
        /// </summary>
        public InventoryAsOfFile AsOfFileStore { get; set; }

        /// <summary>
        /// An index over FileStore keyed by Stall and AreaID, built in OpenFiles.
        /// </summary>
        public BinaryFileIndex FileStoreIndexByStall { get; set; }
        /// <summary>
        /// Inventory 缴费标签的索引文件
        /// </summary>
        public BinaryFileIndex FileStoreIndexByPrimaryTag { get; set; }

        /// <summary>
        /// 打开盘点的相关文件: inventoryfile InveroryDetailFile InventoryAsOfFile
        /// 构建盘点文件的索引
        /// </summary>
        public void OpenFiles(FileSystemProxy fs)
        {
            if (!IsFileOpen)
            {
                // Each store lives in its own folder under a name made from the location id. The
                // literal "({0})" is kept in the path that is passed on.
                FileStore = new InventoryBinaryFile(fs.GetDataFilePath(Path.Combine("RInventory", LocationID + "({0}).bin")), typeof(InventoryDC));
                FileStore.Open();
                FileStoreIndexByStall = new BinaryFileIndex(FileStore, "Stall", "AreaID");
                DetailFileStore = new InventoryDetailBinaryFile(fs.GetDataFilePath(Path.Combine("RInventoryDetail", LocationID + "({0}).bin")), typeof(InventoryDetailDC));
                DetailFileStore.Open();
                AsOfFileStore = new InventoryAsOfFile(fs.GetDataFilePath(Path.Combine("RInventoryAsOf", LocationID + "({0}).bin")), typeof(InventoryAsOfDC));
                AsOfFileStore.Open();
                // The primary-tag index is created only after the detail and as-of files open. If
                // either Open throws, this index stays unassigned and IsFileOpen stays false.
                FileStoreIndexByPrimaryTag = new BinaryFileIndex(FileStore, "PrimaryTag");
                
                // Set only after every file has opened, so a failed open lets the next call
                // rebuild all the stores.
                IsFileOpen = true;
            }

        }

        /// <summary>
        /// 关闭盘点时对应的文件句柄
        /// </summary>
        public void CloseFiles()
        {
            // A second call does nothing. The two indexes are not reset here.
            if (IsFileOpen)
            {
                FileStore.Close();
                DetailFileStore.Close();
                AsOfFileStore.Close();
                IsFileOpen = false;
            }
        }

        /// <summary>
        /// 盘点文件是否打开
        /// </summary>
        public bool IsFileOpen { get; set; }
        /// <summary>
        /// 用户当前是否正在盘点中
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// 用户保存到本地但是还没有上传到服务器中的数据的条数
        /// </summary>
        public int ActionsPending { get; set; }

        /// <summary>
        /// 从服务器更新用户的数据
        /// </summary>
        public void UpdateFromServer()
        {
            // The current header state is saved, and 4 is written while the download runs.
            int tempState = FileStore.InventoryFileHeader.InventoryState;
            FileStore.InventoryFileHeader.InventoryState = 4;
            InventoryVO[] items;
            try
            {
                items = _fileProxy.Service.GetValidInventoryItemsForLocation(LocationID);
                NetworkProxy.SetNetworkStatus(true);
            }
            catch (WebException e)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                {
                    DebugLog.WriteException(e);
                }
                return;
            }

            // A null or empty result keeps the local records. The state returns to Modified if it
            // was Modified and otherwise becomes Loaded; for example, a saved Committed becomes
            // Loaded.
            if (items == null || items.Length == 0)
            {
                FileStore.InventoryFileHeader.InventoryState = (tempState == InventoryState.Modified) ? tempState : InventoryState.Loaded;
                return;
            }
            // Every local record is deleted before the downloaded ones are appended, so the file
            // is replaced rather than merged.
            foreach (InventoryDC rec in FileStore)
            {
                FileStore.DeleteRecord(rec.RecordNumber);
            }

            // Both the open and commit times are reset to tick 0, the minimum DateTime value.
            FileStore.InventoryFileHeader.InventoryCommitTime = new DateTime(0);
            FileStore.InventoryFileHeader.InventoryOpenTime = FileStore.InventoryFileHeader.InventoryCommitTime;

            foreach (var item in items)
            {
                // Keeps the largest RowModified in the batch; an older item never moves the
                // timestamp back.
                if (_lastCheckDateTime == null || _lastCheckDateTime < item.RowModified)
                {
                    _lastCheckDateTime = item.RowModified;
                }

                var inventory = new InventoryDC(item);

                inventory.RecordInfo.MarkAsClean();
                FileStore.AppendRecord(inventory, false);

            }
            // The flush runs once after the loop rather than once per record. Only then is the
            // state set to Loaded and INVENTORY_DATA_DOWNLOADED sent.
            FileStore.SuperFlush(true);
            FileStore.InventoryFileHeader.InventoryState = InventoryState.Loaded;
            _fileProxy.SendNotification(CommonNotifications.INVENTORY_DATA_DOWNLOADED);
        }
        /// <summary>
        /// 将盘点数据标记为已提交
        /// </summary>
        public void CommitInventory()
        {
            // Changes only the header state; nothing is sent to the server here.
            FileStore.InventoryFileHeader.InventoryState = InventoryState.Committed;
        }

        /// <summary>
        /// 获取服务器中的自修改后新增加的各种盘点数据
        /// </summary>
        public InventoryVO[] CheckNewPayments()
        {
            try
            {
                // With no earlier download, the first query starts at the current UTC time, so
                // only changes made after this call are returned.
                if (_lastCheckDateTime == null)
                {
                    _lastCheckDateTime = DateTime.UtcNow;
                }
                // The timestamp then moves to the newest RowModified returned, so the next call
                // asks only for later changes.
                var items = _fileProxy.Service.GetChangedInventoryItemsSince(_lastCheckDateTime.Value, LocationID);
                foreach (var item in items)
                {
                    if (item.RowModified > _lastCheckDateTime)
                    {
                        _lastCheckDateTime = item.RowModified;
                    }
                }

                NetworkProxy.SetNetworkStatus(true);
                return items;
            }
            catch (WebException e)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                {
                    DebugLog.WriteException(e);
                }
                return null;
            }
        }

        /// <summary>
        /// Always returns null; SendInventoryData always returns true without any work.
        /// </summary>
        public InventoryVO[] CheckLeftPayments()
        {
            return null;
        }

        public bool SendInventoryData()
        {
            return true;
        }
    }
}
