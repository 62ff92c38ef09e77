/*
 * Applies startup configuration from SystemConfigProxy: the debug section sets the log file path
 * and log level first, then the app name attribute becomes the window title.
 */
using System;
using System.Xml;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Shell.View;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class LoadSystemConfigCommand : SimpleCommand
    {
        public override void Execute(Cybelor.EvraRen.MVC.Interfaces.INotification notification)
        {
            var systemConfigProxy = Facade.RetrieveProxy<SystemConfigProxy>();

            LoadConfig_Debug(systemConfigProxy.GetConfigSection("debug"));

            var shellMediator = Facade.RetrieveMediator<ShellApplicationMediator>();
            shellMediator.AppForm.SetWindowTitle(systemConfigProxy.GetConfigAttribute("app", "name", "PriroDor"));
        }

        private void LoadConfig_Debug(XmlElement configElement)
        {
            var fileSystemProxy = Facade.RetrieveProxy<FileSystemProxy>();

            DebugLog.DebugFile = fileSystemProxy.GetLogFilePath();
            // The level attribute is parsed ignoring case, so "error" and "ERROR" both give
            // DebugLevel.Error; a missing attribute reads as empty and also gives Error, while a
            // name not in the enum makes Enum.Parse throw ArgumentException.
            DebugLog.DebugLevel = !string.IsNullOrEmpty(configElement.GetAttribute("level"))
                                    ? (DebugLevel)
                                      Enum.Parse(typeof(DebugLevel), configElement.GetAttribute("level"), true)
                                    : DebugLevel.Error;
        }
    }
}
