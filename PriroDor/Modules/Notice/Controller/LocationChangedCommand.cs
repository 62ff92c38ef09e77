using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    /// <summary>
    /// The location changed command be run whenever user changes location. It resets the available comments and
    ///  available violations
    /// </summary>
    public class LocationChangedCommand : SimpleCommand
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="notification">The notification object</param>
        public override void Execute(Cybelor.EvraRen.MVC.Interfaces.INotification notification)
        {
            base.Execute(notification);

            var dataProxy = this.Facade.RetrieveProxy<NoticeProxy>();
            if (dataProxy == null)
            {
                dataProxy = new NoticeProxy();
                this.Facade.RegisterProxy(dataProxy);
            }

            dataProxy.AvailableViolations = null;
            dataProxy.ResetAvailableComments();
        }
    }
}
