/*
 * Lets the user pick a location on the current route: Execute shows a confirmable select list of
 * the route's locations, and the chosen entry comes back through ChangeCurrentLocation, which asks
 * LocationProxy to switch and then either shows a failure dialog or records a location change
 * activity.
 */
using System.Collections;
using System.Collections.Generic;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class EnterLocationCommand : SimpleCommand
    {
        public static string SWITCHBOARD_SELECTLOCATION_CLICKED = "Switchboard_SelectLocation_Clicked";

        public override void Execute(INotification notification)
        {
            IList locations = (IList)Route.Current.LocationList;
            // No list or an empty one leaves nothing to choose, so the command ends without
            // showing any screen or message.
            if (locations == null || locations.Count == 0)
            {
                return;
            }

            SendNotification(new ShellShowSelectListNotification
            {
                DataSource = locations,
                ScreenTitle = "Select Location",
                ConfirmationDialogMessage = "Select {0} as current location?",
                ShowConfirmationDialog = true,
                SubmitDelegate = ChangeCurrentLocation
            });
        }

        /// <summary>
        /// Called by the select list with the chosen item, which must be a LocationListEntry or the
        /// cast throws; state is ignored.
        /// </summary>
        public void ChangeCurrentLocation(object value, object state)
        {
            var loc = (LocationListEntry)value;

            SendNotification(new ShellLoadingNotification("Loading ..."));

            var locationProxy = Facade.RetrieveProxy<LocationProxy>();
            var result = locationProxy.SetLocation(loc.LocationID);

            // On failure the loading indicator is hidden before the dialog, which offers only a
            // Close button because OkText is null.
            if (!result)
            {
                var alert = new MessageDialog()
                {
                    Message = "Load failed. Try again after connecting to the internet.",
                    OkText = null,
                    CancelText = "Close"
                };

                SendNotification(new ShellLoadingNotification(false));
                SendNotification(new ShellModalDialogNotification(alert));

                return;
            }

            // The activity is recorded only when a current location is set after the switch.
            if (Location.Current != null)
            {
                Activity.Add(ActivityType.LocationChanged, null, Location.Current.LocationID, Location.Current.Name);
            }
        }
    }
}
