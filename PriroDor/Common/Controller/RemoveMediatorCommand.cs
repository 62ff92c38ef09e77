/*
 * Command that removes from the facade the mediator named in a RemoveMediatorNotification.
 */
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.PriroDor.Mobile.Common.Controller {
  public class RemoveMediatorCommand : SimpleCommand {

    public override void Execute(INotification notification) {
      // The direct cast throws InvalidCastException for any other notification type.
      RemoveMediatorNotification param = (RemoveMediatorNotification)notification;

      // An unknown name is ignored, so a repeated removal request does nothing.
      if (!Facade.HasMediator(param.MediatorName))
        return;

      Facade.RemoveMediator(param.MediatorName);
    }
  }
}
