using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;

using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Controller
{
    internal class ModuleStartupCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            
        }
    }

    internal class ModuleStartupNotification : Notification
    {
        public const string NAME = "Parker/Module_Startup";

        public ModuleStartupNotification()
            : base(NAME)
        {

        }
    }
}
