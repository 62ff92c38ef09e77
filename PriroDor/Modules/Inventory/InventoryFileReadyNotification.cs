using System;
using System.Linq;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory
{
	/// <summary>
	/// The NAME constant is the key observers register under. The body carries the file item, which
	/// File reads back by casting.
	/// </summary>
	public class InventoryFileReadyNotification : Notification
	{
		public const string NAME = "Inventory/FileReady";

		public InventoryFileReadyNotification(IInventoryFileItem iFile)
			: base(NAME, iFile)
		{ }

		public IInventoryFileItem File { get { return (IInventoryFileItem)Body; } }
	}

	public class InventoryDisplayListBuiltNotification : Notification
	{
		/// <summary>
		/// Observers match on this string, not on the class name, so changing the value stops
		/// existing listeners from receiving it.
		/// </summary>
		public const string NAME = "Inventory/DataDownloaded";

		public InventoryDisplayListBuiltNotification(IInventoryFileItem iFile)
			: base(NAME, iFile)
		{ }

		public IInventoryFileItem File { get { return (IInventoryFileItem)Body; } }
	}

	public class InventoryRouteOpenNotification : Notification
	{
		public const string NAME = "Inventory/RouteOpen";

		public InventoryRouteOpenNotification(Guid routeID)
			: base(NAME, routeID)
		{ }

		/// <summary>
		/// Unboxes the Guid passed to the constructor. A body of any other type throws
		/// InvalidCastException.
		/// </summary>
		public Guid Roite { get { return (Guid)Body; } }
	}
	public class InventorySaveRecordNotification : Notification
	{
		public const string NAME = "Inventory/SaveRecord";

		public InventorySaveRecordNotification(Model.InventoryPackage record2Save)
			:base(NAME, record2Save)
		{ }

		public Model.InventoryPackage Record2Save { get { return (Model.InventoryPackage)Body; } }
	}

	public class InventoryNextRecordNotification : Notification
	{
		public const string NAME = "Inventory/NextRecord";

		public InventoryNextRecordNotification()
			: base(NAME)
		{

		}
	}

	public class InventoryCurrentDataChangedNotification : Notification
	{
		public const string NAME = "Inventory/CurrentDataChanged";

		public InventoryCurrentDataChangedNotification()
			: base(NAME)
		{

		}
	}

	/// <summary>
	/// When the details form exits it sends this notification
	/// This is done so that the list form needs to refetch data from the database
	/// since it may have changed and in that case the list wants to be reloaded with the changes applied
	/// (as opposed to when the user just needs to move back one form)
	/// </summary>
	public class InventoryReloadNotification : Notification
	{
		public const string NAME = "Inventory/Exit_Details";

		/// <summary>
		/// The body is a boxed bool that tells the list whether to scroll back to the current item
		/// after reloading.
		/// </summary>
		public InventoryReloadNotification(bool scrollToCurrentItem)
			: base(NAME, scrollToCurrentItem)
		{
		}
	}

	public class EnterSnowLotNotification : Notification
	{
		public const string NAME = "Inventory/EnterSnowLot";

		public EnterSnowLotNotification()
			: base(NAME)
		{

		}
	}
}
