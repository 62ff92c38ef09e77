/*
 * Opens the multiline key input screen by building a fresh view and mediator from the
 * notification's settings, registering the mediator and navigating forward to it.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Shell.View.KeyInput;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
	public class UIShowMultilineKeyInputCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
			base.Execute(notification);

			// The cast throws unless the notification is a ShellShowMultilineKeyInputNotification.
			var showMultilineKeyInputNotification = (ShellShowMultilineKeyInputNotification)notification;
            var multilineKeyInputMediator = new MultilineKeyInputMediator(new MultilineKeyInputView(), showMultilineKeyInputNotification);
			Facade.RegisterMediator(multilineKeyInputMediator);
			SendNotification(new ShellNavigateForwardNotification(multilineKeyInputMediator));
		}
	}
}
