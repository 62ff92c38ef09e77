/*
 * Stops location loading in the constructor, so the work happens when the command object is
 * created; Execute is not overridden.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    public class StopLocationDownloadCommand : SimpleCommand
    {
        public StopLocationDownloadCommand()
        {
            var locationProxy = Facade.RetrieveProxy<LocationProxy>();
            locationProxy.StopLoading();
        }
    }
}
