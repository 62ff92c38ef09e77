using System;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.PriroDor.Mobile.Common;
    using Cybelor.PriroDor.Mobile.Common.Model;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
    using Cybelor.PriroDor.Mobile.Modules.Notice.View;

    /// <summary>
    /// the issue notice command. Updates the mediators inventory state property, sets the data to the plate and stall number items.
    /// Sends a CheckPlate notification with the plate as it's body. If the body is not of type InventoryState the command aborts.
    /// </summary>
    public class IssueNoticeCommand :
        SimpleCommand
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="notification">The notification with the inventory state holding plate and stall number</param>
        public override void Execute(
            INotification notification)
        {
            InventoryState invS = notification.Body as InventoryState;

            // A null body or one of another type ends the command without touching the mediator or
            // sending CHECK_PLATE.
            if (invS == null)
            {
                return;
            }

            IssueNoticeMediator mediator = this.Facade.RetrieveMediator<IssueNoticeMediator>();

            // The mediator is created and registered on first use and reused afterwards.
            if(mediator == null)
            {
                mediator = new IssueNoticeMediator();
                this.Facade.RegisterMediator(mediator);
            }

            var dataSource = mediator.DataSource;
            mediator.InventoryState = invS;

            // A null plate leaves the item's previous value in place.
            if (invS.Plate != null)
            {
                // If no item has this exact key, the value is silently dropped.
                NoticeItem plateItem =
                    dataSource.Find(new Predicate<NoticeItem>((ni) => ni.Key == "Plate"));

                if (plateItem != null)
                {
                    plateItem.Value = invS.Plate;
                }
            }

            if (invS.StallNumber != null)
            {
                NoticeItem stallItem =
                    dataSource.Find(new Predicate<NoticeItem>((ni) => ni.Key == "Stall Number"));

                if (stallItem != null)
                {
                    stallItem.Value = invS.StallNumber;
                }
            }

            // This is sent even when the plate is null, so receivers may get a null body.
            this.SendNotification(CommonNotifications.CHECK_PLATE, invS.Plate);
        }
    }
}
