using System;
using System.Reflection;
using System.Xml;

using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    internal class LoadModulesCommand : SimpleCommand
    {
        /// <summary>
        /// Load all applications modules as defined in the config file.
        /// </summary>
        /// <remarks>
        /// Each application module has 3 init methods to accommodate dependency ordering.
        /// You cannot register a Mediator until the View has been initialized.
        /// </remarks>
        public override void Execute(INotification notification)
        {
            SystemConfigProxy systemConfigProxy = Facade.RetrieveProxy<SystemConfigProxy>();
            XmlNodeList modules = systemConfigProxy.QueryConfig(@"/configuration/modules/module");

            // Without a modules section nothing is loaded, and LoadedModules keeps whatever it
            // held before.
            if (modules == null)
            {
                return;
            }

            // Cleared only once modules are configured, so the entries come solely from this
            // config.
            Program.LoadedModules.Clear();

            foreach (XmlElement module in modules)
            {
                string moduleName = module.GetAttribute("name");
                string moduleClassName = module.GetAttribute("type");

                if (string.IsNullOrEmpty(moduleName) || string.IsNullOrEmpty(moduleClassName))
                {
                    DebugLog.WriteLine(DebugLevel.Warning, "Improperly formed <module> entry <modules> config section.");
                    continue;
                }

                try
                {
                    var moduleType = TypeHelper.GetType(moduleClassName);
                    // A module type needs a public constructor taking IFacade; without one, ci is
                    // null and Invoke throws into the catch below.
                    ConstructorInfo ci = moduleType.GetConstructor(new Type[] { typeof(IFacade) });
                    var module1 = (ApplicationModule)ci.Invoke(new object[] { Facade });
                    
                    // A duplicate name makes Add throw, which is handled like any other load
                    // failure.
                    Program.LoadedModules.Add(moduleName, module1);
                }
                catch (Exception ex)
                {
                    DebugLog.WriteException(ex);

                    var diag = new MessageDialog
                                   {
                                       Message = "Error: Could not load " + moduleName + " module.",
                                       CancelText = "Exit",
                                       OkText = null
                                   };

                    diag.Result += OnModuleLoadError;

                    SendNotification(new ShellModalDialogNotification(diag));

                    // Returns before the Initialize passes, so modules added so far stay in
                    // LoadedModules uninitialized.
                    return;
                }
            }

            // Separate passes: every model exists before any controller, and every controller
            // before any view.
            foreach (ApplicationModule module in Program.LoadedModules.Values)
            {
                module.InitializeModel();
            }

            foreach (ApplicationModule module in Program.LoadedModules.Values)
            {
                module.InitializeController();
            }

            foreach (ApplicationModule module in Program.LoadedModules.Values)
            {
                module.InitializeView();
            }
        }

        private void OnModuleLoadError(object sender, DialogEventArgs e)
        {
            // Ignores the dialog result, so any dialog result closes the app.
            SendNotification(new ShellAppCloseNotification());
        }
    }
}
