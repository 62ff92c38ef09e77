using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Controller
{
    class ContextMenuCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
        }
    }
}
