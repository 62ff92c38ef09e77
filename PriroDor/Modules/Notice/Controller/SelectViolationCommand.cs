/*
 * Lets the user pick a violation from the notice proxy's available list on a shell select-list
 * screen, then adds it to the issue-notice mediator. If the mediator already holds that violation
 * type, a confirmation dialog runs first and the add happens only on OK. The fields carry state
 * between the callbacks that fire later, so Execute must run before the submit, dialog and cancel
 * handlers.
 */
using System;
using System.Windows.Forms;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;
using Cybelor.PriroDor.Mobile.Modules.Notice.View;
using Cybelor.PriroDor.Mobile.Common.View.Input;
using Cybelor.PriroDor.Mobile.Common.Model;

#pragma warning disable 108

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    public class SelectViolationCommand : SimpleCommand
    {
        /// <summary>
        /// Read from the notification body in Execute; when true, a successful add also navigates
        /// forward to the mediator.
        /// </summary>
        private bool _isFirst;

        private IssueNoticeMediator _med;

        /// <summary>
        /// Holds the picked violation between OnViolationAdded and the dialog callback, since the
        /// dialog answers later.
        /// </summary>
        private NoticeViolation _nViolation;

        // Methods
        public override void Execute(INotification notification)
        {
            // The body must be a boxed bool; any other body makes this cast throw.
            this._isFirst = (bool)notification.Body;
            NoticeProxy proxy = base.Facade.RetrieveProxy<NoticeProxy>();

            // Creates and registers the proxy on first use so later retrievals find the same
            // instance.
            if (proxy == null)
            {
                proxy = new NoticeProxy();

                base.Facade.RegisterProxy(proxy);
            }

            ShellShowSelectListNotification note = new ShellShowSelectListNotification
                                                   {
                                                       DataSource = proxy.AvailableViolations,
                                                       ScreenTitle = "Select Violation",
                                                       SubmitDelegate = new Action<object, object>(OnViolationAdded),
                                                       CancelDelegate = new System.Action(OnViolationCancel)
                                                   };

            this.SendNotification(note);
        }

        private void OnViolationCancel()
        {
            base.SendNotification(new ShellNavigateRemoveNotification(this._med));
        }

        private void OnViolationAdded(object value, object state)
        {
            this._nViolation = value as NoticeViolation;

            this._med = this.Facade.RetrieveMediator<IssueNoticeMediator>();

            // A duplicate type does not block the add; it only asks the user to confirm.
            if (this._med.CheckViolationExists(_nViolation))
            {
                MessageDialog dialog = new MessageDialog
                                       {
                                           Message = "A violation of this type is already added. Continue?"
                                       };

                dialog.Result += OnDialogResult;

                this.SendNotification(new ShellModalDialogNotification(dialog));

                // Returning here leaves the add to OnDialogResult, so it happens at most once per
                // pick.
                return;
            }

            this.AddViolation();
        }

        private void OnDialogResult(object sender, DialogEventArgs e)
        {
            if (e.Result != DialogResult.OK)
            {
                return;
            }

            this.AddViolation();
        }

        private void AddViolation()
        {
            this._med.AddViolation(this._nViolation);

            if (this._isFirst)
            {
                base.SendNotification(new ShellNavigateForwardNotification(this._med));
            }
        }
    }
}
