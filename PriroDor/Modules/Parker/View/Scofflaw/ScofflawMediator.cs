/*
 * Shows a scofflaw result and lets the user go on to issue a notice. The caller fills
 * InventoryState, Description and Scofflaw before the view is created, because OnViewCreated
 * copies them into the view. The Notice button passes the inventory state on and removes this
 * screen.
 */
using System;
using System.Globalization;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.View.Scofflaw
    {
    internal class ScofflawMediator : MicroFormMediator<ScofflawView>
        {
        public new const string NAME = "Parker/Scofflaw_Mediator";
        public InventoryState InventoryState;
        public string Description;
        public ScofflawDC Scofflaw;

        public ScofflawMediator() : base (NAME)
            {
            }

        public override void OnViewCreated()
            {
            base.OnViewCreated();

            ViewComponent.ActionDescription.Text = Description;
            ViewComponent.PlateText.Text = Scofflaw.PrimaryTag;
            // "C2" formats with the current culture, so 125.5 becomes "$125.50" under en-US. The
            // notice count below uses the invariant culture.
            ViewComponent.Pay = Scofflaw.TotalAmountOwed.ToString("C2");

            ViewComponent.Notices = Scofflaw.TotalNotices.ToString(CultureInfo.InvariantCulture);

            ViewComponent.Bind();
            }

        public override ShellConfiguration ConfigureShell()
            {
            return new ShellConfiguration
                {
                ScreenTitle = "Scofflaw",
                BackButtonLabel = "Cancel",
                NextButtonAction = OnIssueNotice,
                NextButtonLabel = "Notice"
                };
            }

        /// <summary>
        /// Sends the notice request before removing this screen from navigation.
        /// </summary>
        private void OnIssueNotice(object sender, EventArgs e)
            {
            SendNotification (CommonNotifications.ISSUE_NOTICE, InventoryState);
            SendNotification (new ShellNavigateRemoveNotification (this));
            }
        }
    }
