/*
 * Opens a select list screen: each run creates a new SelectListMediator from the notification,
 * registers it with the facade and navigates forward to it.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Shell.View.SelectList;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
	class UIShowSelectListCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			// Throws unless given a ShellShowSelectListNotification.
			var showSelectListNotification = (ShellShowSelectListNotification)notification;


			var selectListMediator = new SelectListMediator(showSelectListNotification);
			Facade.RegisterMediator(selectListMediator);
			SendNotification(new ShellNavigateForwardNotification(selectListMediator));
		}
	}
}
