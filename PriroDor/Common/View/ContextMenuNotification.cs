using System.Collections.Generic;
using System.Drawing;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    /// <summary>
    /// This is one menu entry; NotificationName is the name tied to that entry.
    /// </summary>
    public class ContextMenuItem
    {
        public Bitmap Image { get; set; }
        public string Text { get; set; }
        public string NotificationName { get; set; }
    }

    public class ContextMenuNotification : Notification
    {
        // Notification names
        public const string NAME = "Shell/Context_Menu";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contextName">
        /// A name which completes the name of the notification to spacially identify a specific context menu.
        /// </param>
        /// <param name="data">Cast as ICollection(ContextMenuItem)  
        /// The ContextMenuItems generated based on the context, a list of ContextMenuItems to use,
        /// pass a ContextMenuItem list through the body object
        /// </param>
        public ContextMenuNotification(string contextName, object data)
            : base(NAME, data)
        {
            ContextName = contextName;
            if (data != null)
            {
                // This is a direct cast, so any non-null data that isn't an
                // ICollection<ContextMenuItem> throws here. MenuItems and the body are the same
                // object.
                MenuItems = (ICollection<ContextMenuItem>) data;
            }
            else
            {
                // Null data gives an empty list so MenuItems is never null, although the body
                // itself stays null.
                MenuItems = new List<ContextMenuItem>();
            }
        }

        /// <summary>
        /// Constructor overload with data explicitly set to null
        /// </summary>
        /// <param name="contextName">
        /// A name which completes the name of the notification to spacially identify a specific context menu.
        /// </param>
        public ContextMenuNotification(string contextName)
            : this(contextName, null)
        {
        }


        public string ContextName { get; private set; }
        public ICollection<ContextMenuItem> MenuItems { get; private set; }
    }
}
