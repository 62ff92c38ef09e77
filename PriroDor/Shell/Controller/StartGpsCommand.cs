/*
 * Startup step that retrieves the registered GpsProxy and starts it.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
	class StartGpsCommand : SimpleCommand
	{
		public override void Execute(INotification notification)
		{
            var gpsProxy = Facade.RetrieveProxy<GpsProxy>();
            gpsProxy.Start();
		}
	}
}
