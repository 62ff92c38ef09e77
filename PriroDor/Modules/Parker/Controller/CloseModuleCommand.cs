using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Controller
{
    public class CloseModuleCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            Facade.RemoveProxy<ScofflawProxy>();

            SendNotification("Common/Close_Module_Complete", "Parker");
        }
    }
}
