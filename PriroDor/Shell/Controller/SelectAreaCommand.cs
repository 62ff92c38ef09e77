/*
 * Chooses the area within the current location: a location with one area is selected directly, one
 * with several gets a confirmable select list, and one with none gets a message. When a location
 * change triggers it, the list hides its back button.
 */
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Shell.View;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class SelectAreaCommand : SimpleCommand
    {
        public override void Execute(INotification notification)
        {
            base.Execute(notification);

            var locationProxy = Facade.RetrieveProxy<LocationProxy>();

            // Without a current location there are no areas to offer, so nothing is shown.
            if (locationProxy.CurrentLocation == null) return;

            var areaList = locationProxy.CurrentLocation.GetAreas();

            if (areaList.Count == 0)
            {
                SendNotification(new ShellModalDialogNotification(new MessageDialog() {Message = "There are no areas in this location", CancelText= null }));
                return;
            }

            var hideBackButton = false;

            if (notification.Name.Equals("Proxy/Location/Location_Changed"))
            {
                if (areaList.Count == 1)
                {
                    ChangeArea(areaList[0], null); //select the first area at a new location
                    return;
                }

                // Reached only for a new location with two or more areas; other notifications keep
                // the back button.
                hideBackButton = true;
            }

            if (areaList.Count == 1)
            {
                ChangeArea(areaList[0], null);
                return;
            }

            // The loading indicator is hidden just before the list; the single-area paths above
            // return without hiding it.
            SendNotification(new ShellLoadingNotification(false));
            SendNotification(new ShellShowSelectListNotification
            {
                ScreenTitle = "Select Area",
                DataSource = areaList,
                SubmitDelegate = ChangeArea,
                ShowConfirmationDialog = true,
                ConfirmationDialogMessage = "Select area {0}?",
                HideBackButton = hideBackButton
            });
        }

        /// <summary>
        /// Used both as the list callback and for direct selection; area must be an Area, and the
        /// second argument is ignored.
        /// </summary>
        private void ChangeArea(object area, object arg2)
        {
            var locationProxy = Facade.RetrieveProxy<LocationProxy>();
            locationProxy.CurrentArea = (Area)area;
        }
    }
}
