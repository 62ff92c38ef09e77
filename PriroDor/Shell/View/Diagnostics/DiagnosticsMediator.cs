using System;
using System.IO;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View.Diagnostics
{
    /// <summary>
    /// Fills the diagnostics screen with the values the view does not compute itself (IP address and version),
    /// and sends a test print from its "Print Test" item.
    /// </summary>
    public class DiagnosticsMediator : MicroFormMediator<DiagnosticsView>
    {
        public const string NAME = "Shell/DiagnosticsMediator";

        public DiagnosticsMediator()
            : base(NAME)
        {
        }

        public override void OnViewCreated()
        {
            base.OnViewCreated();

            var config = Facade.RetrieveProxy<SystemConfigProxy>();
            var fileSys = Facade.RetrieveProxy<FileSystemProxy>();
            var network = Facade.RetrieveProxy<NetworkProxy>();

            // system.config is written by each configuration download at start-up
            ViewComponent.LastConfigDownload.Value = File.Exists(fileSys.SysConfigPath)
                ? File.GetLastWriteTime(fileSys.SysConfigPath).ToString()
                : "";
            ViewComponent.DeviceID.Value = config.DeviceID ?? "";
            ViewComponent.ProxyServerName.Value = network.ProxyServerName ?? "";
            ViewComponent.BaseURI.Value = config.GetConfigAttribute("server", "baseUri", "");
            ViewComponent.CurrentTime.Value = DateTime.Now.ToString();

            ViewComponent.PrintTest.Click += OnPrintTestClick;
        }

        private void OnPrintTestClick(object sender, EventArgs e)
        {
            SendNotification(new CommonNotifications.PrintTestNotification());
        }

        public override ShellConfiguration ConfigureShell()
        {
            return new ShellConfiguration
            {
                ScreenTitle = "Diagnostics"
            };
        }
    }
}
