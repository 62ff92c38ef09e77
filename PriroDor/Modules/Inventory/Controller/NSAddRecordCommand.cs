/*
 * Opens the no-stall vehicle form in add mode. It fetches the NSVehicleMediator, registering a new
 * one on first use, sets AddMode and navigates the shell forward to it. START is a notification
 * name string.
 */
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.View.Vehicle;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	public class NSAddRecordCommand : SimpleCommand
	{
		public const string START = "Inventory/PayNoStall_Start";

		public override void Execute(Cybelor.EvraRen.MVC.Interfaces.INotification notification)
		{
			// obtain the view
			var microFormMediator = Facade.RetrieveMediator<NSVehicleMediator>();
			if (microFormMediator == null)
			{
				microFormMediator = new NSVehicleMediator();
				Facade.RegisterMediator(microFormMediator);
			}

			microFormMediator.AddMode = true;
			SendNotification(new ShellNavigateForwardNotification(microFormMediator));
		}
	}
}
