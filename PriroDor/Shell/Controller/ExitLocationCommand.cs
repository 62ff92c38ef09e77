/*
 * Handles a request to exit the current location. Unless the Inventory module is loaded, it asks
 * the user to confirm, then logs the exit and tells LocationProxy to clear the current location.
 */
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    //=====================
    class ExitLocationCommand : SimpleCommand
    {
        //---------------------
        public override void Execute(INotification notification)
        {
            if (Program.LoadedModules.ContainsKey("Inventory"))
                return;

            var d = new MessageDialog
            {
                Message = "Exit current location?",
                OkText = "Yes",
                CancelText = "No"
            };

            d.Result += OnExitLocationConfirmed;
            SendNotification(new ShellModalDialogNotification(d));
        }

        private void OnExitLocationConfirmed(object sender, DialogEventArgs e)
        {
            if (e.Result == System.Windows.Forms.DialogResult.Cancel)
                return;

            // Any result other than Cancel exits. Inventory is committed only for a Yes result, so
            // an OK result exits without committing.
            OkActuallyExitAlready(e.Result == System.Windows.Forms.DialogResult.Yes);
        }

        private void OkActuallyExitAlready(bool commitInventory)
        {
            // Location.Current is read for the activity entry, so the entry is recorded before the
            // proxy is told to clear the location.
            Activity.Add(ActivityType.LocationExit, null, Location.Current.LocationID, Location.Current.Name);

            var proxy = Facade.RetrieveProxy<LocationProxy>();
            proxy.SetLocation(null, commitInventory);
        }
    }
}
