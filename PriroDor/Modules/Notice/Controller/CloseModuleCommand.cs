namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.PriroDor.Mobile.Common.Model;
    using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
    using Cybelor.PriroDor.Mobile.Common.View;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;

    /// <summary>
    /// Command that informs Shell that the module is ready to be unloaded.
    /// </summary>
    public class CloseModuleCommand :
        SimpleCommand
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="notification">The notification object</param>
        public override void Execute(
            INotification notification)
        {
            base.Execute(notification);

            // The body names this module, "Notice", so the receiver can tell which module has
            // finished closing.
            this.SendNotification("Common/Close_Module_Complete", "Notice");
        }
    }
}
