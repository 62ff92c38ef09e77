using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Controller
{
    public class DownloadScofflawsCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            base.Execute(notification);


            if (Facade.RetrieveProxy<SystemConfigProxy>().OnlineScofflawOnly)
            {
                return;
            }

            var proxy = Facade.RetrieveProxy<ScofflawProxy>();
            if (proxy == null)
            {
                proxy = new ScofflawProxy();
                Facade.RegisterProxy(proxy);
            }

            var reportsReceived = (bool)notification.Body;

            if (reportsReceived)
            {
                proxy.DownloadScofflawFile();
            }
        }

    }
}
