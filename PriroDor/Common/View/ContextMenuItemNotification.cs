using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    /// <summary>
    /// Unlike ContextMenuNotification, the caller supplies the full name, and the data passes
    /// through as the body without a cast.
    /// </summary>
    public class ContextMenuItemNotification : Notification
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="notificationName">A name which represents a specific context menu item.  
        /// I.E.: Shell/Context_Menu/MyContext/EditItem
        /// </param>
        /// <param name="contextName">
        /// A name which completes the name of the notification to spacially identify a specific context menu.
        /// </param>
        /// <param name="data">Cast as ICollection(ContextMenuItem)  
        /// The ContextMenuItems generated based on the context, a list of ContextMenuItems to use,
        /// pass a ContextMenuItem list through the body object
        /// </param>
        public ContextMenuItemNotification(string notificationName, string contextName, object data)
            : base(notificationName, data)
        {
            // The context name is stored separately and is not added to the notification name
            // given to the base.
            ContextName = contextName;
        }
        public string ContextName { get; private set; }
    }
}
