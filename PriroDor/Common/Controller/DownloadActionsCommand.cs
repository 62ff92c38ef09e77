/*
 * Command that makes sure an ActionsProxy is registered with the facade and then asks it to
 * download the actions file.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model;


namespace Cybelor.PriroDor.Mobile.Common.Controller
{
  public class DownloadActionsCommand : SimpleCommand
  {
    public override void Execute(INotification notification) {
      base.Execute(notification);

      ActionsProxy actionsProxy = this.Facade.RetrieveProxy<ActionsProxy>();

      // The proxy is created and registered only on the first run, so later runs reuse that same
      // instance.
      if (actionsProxy == null) {
        actionsProxy = new ActionsProxy();
        this.Facade.RegisterProxy(actionsProxy);
      }

      actionsProxy.DownloadActionsFile();
    }
  }
}
