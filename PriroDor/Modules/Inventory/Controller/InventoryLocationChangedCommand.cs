/*
 * Handles a location change. It makes sure an InventoryProxy is registered, creating one if
 * needed. For a non-null location it blocks exit while data reloads. It then passes the new
 * location and the commit flag to the proxy.
 */
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class InventoryLocationChangedCommand : SimpleCommand
	{
		public override void Execute(Cybelor.EvraRen.MVC.Interfaces.INotification notification)
		{
			var newLocationNotification = notification as LocationProxy.LocationChangedNotification;
			var committing = newLocationNotification.CommitInventory;

			var invP = Facade.RetrieveProxy<InventoryProxy>();
			// On first use no proxy is registered yet, so one is created and registered.
			if (invP == null)
			{
				invP = new InventoryProxy();
				Facade.RegisterProxy(invP);
			}
			if (newLocationNotification.CurrentLocation != null)
			{
				// Don't allow the user to exit the location while we are reloading data

				var lp = Facade.RetrieveProxy<LocationProxy>();
				lp.CanExitLocation = false;
			}

			invP.SetCurrentLocation(newLocationNotification.CurrentLocation, committing);

		}
	}
}
