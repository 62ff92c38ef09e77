namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using System.Xml.Serialization;

    using MobileFX.MVC.Interfaces;
    using MobileFX.MVC.Patterns;
    using MobileFX.Serialization.Controlled;
    using MobileFX.Serialization.Controlled.Formatting;
    using MobileFX.Serialization.Controlled.Formatting.Decorators;
    using MobileFX.Utility;

    using Common.Model.Facade;
    using Common.Model.Proxy;
    using Common.View;

    using Model.Proxy;

    /// <summary>
    /// Module start up command. Not in use.
    /// </summary>
    internal class ModuleStartupCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
        }
    }
}
