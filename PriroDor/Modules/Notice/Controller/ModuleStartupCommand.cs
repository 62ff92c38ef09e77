/*
 * Defines a command whose Execute is empty, so running it reads nothing and sends nothing.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using System.Xml.Serialization;

    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.EvraRen.Utility;

    using Common.Model.Proxy;
    using Common.View;

    using Model.Proxy;

    /// <summary>
    /// Module start up command. Not in use.
    /// </summary>
    internal class ModuleStartupCommand : SimpleCommand
    {
        /// <summary>
        /// The base Execute is not called, and the notification body is ignored.
        /// </summary>
        public override void Execute(INotification notification)
        {
        }
    }
}
