/*
 * Opens the LPR inventory screen. It reuses the LprMediator already registered with the facade, or
 * creates and registers one on first use, then asks the shell to navigate forward to it.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.View.Lpr;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
    class StartLprInventoryCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            MicroFormMediator mediator = Facade.RetrieveMediator<LprMediator>();    
            if (mediator == null)
            {
                mediator = new LprMediator();
                Facade.RegisterMediator(mediator);
            }

            SendNotification(new ShellNavigateForwardNotification(mediator));
        }
    }
}
