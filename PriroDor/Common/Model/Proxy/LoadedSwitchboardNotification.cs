/*
 * Carries the loaded switchboard items as the notification body under a fixed name, and the states
 * in a separate property.
 */
using System.Collections.Generic;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class LoadedSwitchboardNotification : Notification
    {
        public const string NAME = "Proxy/Switchboard/Loaded_SwitchboardItems";

        public LoadedSwitchboardNotification(IList<SwitchboardItem> switchboardItems, List<SwitchboardState> switchboardStates) : base(NAME, switchboardItems)
        {
            SwitchboardStates = switchboardStates;
        }

        public bool Success
        {
            // False when the items list passed in was null.
            get { return Body is IList<SwitchboardItem>; }
        }

        public List<SwitchboardItem> SwitchboardItems
        {
            // The cast expects a List, which DeviceProxy always passes.
            get { return (List<SwitchboardItem>)Body; }
        }

        public List<SwitchboardState> SwitchboardStates { get; private set; }
    }
}
