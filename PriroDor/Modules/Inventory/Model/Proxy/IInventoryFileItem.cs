/*
 * Declares the contract for one selected inventory, tied to a location. It carries the inventory's
 * file state, a carry-forward flag, three binary stores and two indexes (one by stall, one by
 * primary tag), plus active and pending-action counters. OpenFiles takes a FileSystemProxy, and
 * CloseFiles and IsFileOpen go with it. The remaining calls update from the server, commit, send
 * data, and return InventoryVO arrays for new or left payments.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
    using System;

    using Cybelor.EvraRen.BinaryFile;
    using Cybelor.EvraRen.FluidUI.Controls;
    using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
    using Cybelor.PriroDor.Mobile.Common.View;
    using Cybelor.PriroDor.Mobile.Common.View.Input;
    using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;

    using ParkingLib;

    /// <summary>
    /// Lifecycle values that FileState can hold.
    /// </summary>
    public enum InventoryFileItemState
    {
        NoInfo,
        InfoLoaded,
        Processing,
        Dirty,
        Ready,
        Updating,
        Normal,
        Committed,
    }

    /// <summary>
    /// Names for the operations an inventory file can undergo; several match the interface's
    /// methods.
    /// </summary>
    public enum InventoryFileActions
    {
        Load,
        UploadData,
        DownloadData,
        SendSummaryData,
        CommitInventory,
        BuildDisplayList,
        ActivateFile,
        CheckNewPayments,
        CheckLeftPayments,
    }

    // Singular info for a selected inventory.
    public interface IInventoryFileItem
    {
        Guid LocationID
        {
            get;
            set;
        }

        InventoryFileItemState FileState
        {
            get;
            set;
        }

        bool InventoryCarryForward
        {
            get;
            set;
        }

        InventoryBinaryFile FileStore
        {
            get;
            set;
        }

        InventoryDetailBinaryFile DetailFileStore
        {
            get;
            set;
        }

        InventoryAsOfFile AsOfFileStore
        {
            get;
            set;
        }

        BinaryFileIndex FileStoreIndexByStall
        {
            get;
            set;
        }

        BinaryFileIndex FileStoreIndexByPrimaryTag
        {
            get;
            set;
        }

        void OpenFiles(FileSystemProxy fs);

        void CloseFiles();

        bool IsFileOpen
        {
            get;
        }

        bool IsActive
        {
            get;
            set;
        }

        /// <summary>
        /// A count that callers can both read and write.
        /// </summary>
        int ActionsPending
        {
            get;
            set;
        }

        void UpdateFromServer();

        void CommitInventory();

        InventoryVO[] CheckNewPayments();

        InventoryVO[] CheckLeftPayments();

        /// <summary>
        /// Reports its outcome as a bool, unlike the void commit and update calls.
        /// </summary>
        bool SendInventoryData();
    }
}
