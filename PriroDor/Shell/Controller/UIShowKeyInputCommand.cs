/*
 * Command with an empty Execute: running it does nothing, not even the base handling.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Shell.View.KeyInput;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class UIShowKeyInputCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
        }
    }
}
