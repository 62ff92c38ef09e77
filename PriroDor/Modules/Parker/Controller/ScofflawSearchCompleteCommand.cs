using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Modules.Parker.View.Scofflaw;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Controller
{
    class ScofflawSearchCompleteCommand : SimpleCommand
    {

        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            var inventoryState = ((ScofflawSearchCompleteNotification)notification).InventoryState;
            var scofflaw = inventoryState.ScofflawInfo;

            if (scofflaw != null)
            {
                var actionsProxy = Facade.RetrieveProxy<ActionsProxy>();
                if (actionsProxy == null)
                {
                    actionsProxy = new ActionsProxy();
                    Facade.RegisterProxy(actionsProxy);
                }
                var description = actionsProxy.GetActionById(scofflaw.ActionID);
                if (description != null)
                {
                    var mediator = Facade.RetrieveMediator<ScofflawMediator>();
                    
                    if (mediator == null)
                    {
                        mediator = new ScofflawMediator();
                        Facade.RegisterMediator(mediator);
                    }
                    inventoryState.ScofflawInfo = scofflaw;
                    mediator.InventoryState = inventoryState;
                    mediator.Scofflaw = scofflaw;
                    mediator.Description = description.Description;
                    SendNotification(new ShellNavigateForwardNotification(mediator));
                    SendNotification(new ShellLoadingNotification(false));
                    return;
                }
            }
            
            SendNotification(new ShellLoadingNotification(false));
            SendNotification(CommonNotifications.ISSUE_NOTICE, inventoryState);

        }
    }
}
