/*
 * A command whose Execute takes no action, so running it for any notification changes nothing.
 */
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    public class InitializeLprCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
        }
    }
}
