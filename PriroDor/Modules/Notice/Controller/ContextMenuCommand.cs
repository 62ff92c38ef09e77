/*
 * Adds module-specific entries to a shared context menu. The notification carries the context name
 * and the menu's item collection. This command appends a Camera item for the notice entry screen,
 * or a Reprint item that raises ReprintFromArchiveCommand, on the switchboard.
 */
using System.Collections.Generic;
using Cybelor.EvraRen.CustomUI;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    /// <summary>
    /// The context menu command for Notice module.
    /// </summary>
    internal class ContextMenuCommand : SimpleCommand
    {
        /// <summary>
        /// Executes the specified notification.
        /// </summary>
        /// <param name="notification">The notification.</param>
        public override void Execute(Cybelor.EvraRen.MVC.Interfaces.INotification notification)
        {
            // This is a direct cast, so any notification that is not a ContextMenuNotification
            // throws InvalidCastException here.
            var cmn = (ContextMenuNotification) notification;
            // Items are added straight into the collection the notification exposes; no separate
            // list is returned.
            ICollection<ContextMenuItem> items = cmn.MenuItems;

            // Any other context name leaves the menu unchanged.
            switch (cmn.ContextName)
            {
                case "IssueNotice":
                    // Add the Camera button
                    items.Add(new ContextMenuItem
                    {
                        Text = "Camera",
                        Image = Skin.Current.GetImage("camera.png"),
                        NotificationName = "Camera_Capture"
                    });
                    break;
                case "Switchboard":
                    // Add the Reprint menu item
                    items.Add(new ContextMenuItem
                    {
                        Text = "Reprint",
                        Image = Skin.Current.GetImage("print.png"),
                        NotificationName = ReprintFromArchiveCommand.NOTIFICATION_NAME,
                    });
                    break;
            }
        }
    }
}
