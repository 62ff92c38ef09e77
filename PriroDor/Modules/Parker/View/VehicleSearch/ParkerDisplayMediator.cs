/*
 * Shows the selected parker's vehicle tag and name and starts a scofflaw check from it.
 * DisplaySelectedParkerNotification stores the parker and navigates forward, and the fields are
 * filled when the view is shown. The issue-notice click sends a ScofflawSearchNotification whose
 * plate is the vehicle tag, then removes this screen. One lazily created instance is kept, and
 * KeepRegistered keeps it registered.
 */
using System;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Parker.Controller;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.View.VehicleSearch
    {
    public class ParkerDisplayMediator : MicroFormMediator<ParkerDisplayView>
        {
        public new const string NAME = "Parker/Parker_Display_Mediator";

        /// <summary>
        /// Created on first access and then reused, so every caller gets the same mediator.
        /// </summary>
        public static ParkerDisplayMediator Instance
            {
            get
                {
                if(_instance == null)
                    {
                    _instance = new ParkerDisplayMediator();
                    }

                return _instance;
                }
            }
        private static ParkerDisplayMediator _instance;

        private ParkerVO _parker;

        private void OnIssueNotice(object sender, EventArgs e)
            {
            SendNotification(
                new ScofflawSearchNotification(
                    new InventoryState
                        {
                        Plate = _parker.VehicleTag
                        }));
            SendNotification (new ShellNavigateRemoveNotification (this));
            }

        protected override void RegisterForNotifications()
            {
            base.RegisterForNotifications();

            Handlers.Add (DisplaySelectedParkerNotification.NAME, LoadParker);
            }

        /// <summary>
        /// Accepts the parker either as the notification body or from its "Value" entry.
        /// </summary>
        void LoadParker (INotification notification)
            {
            if(notification.Body is ParkerVO)
                {
                _parker = notification.Body as ParkerVO;
                }
            else
                {
                // A value that is not a ParkerVO leaves _parker null.
                _parker = notification["Value"] as ParkerVO;
                }

            SendNotification (new ShellNavigateForwardNotification (this));
            }


        public override void OnViewCreated()
            {
            base.OnViewCreated();

            // The handler is subscribed each time the view is created.
            ViewComponent.IssueNoticeClick += OnIssueNotice;
            }

        public override void OnShowComplete()
            {
            base.OnShowComplete();

            // Without a loaded parker the view fields are left unchanged.
            if (_parker == null)
                {
                return;
                }

            ViewComponent.ParkerTag.Text = _parker.VehicleTag;
            ViewComponent.DisplayName.Text = _parker.DisplayName;

            }

        public override bool KeepRegistered
            {
            get
                {
                return true;
                }
            }

        public override ShellConfiguration ConfigureShell()
            {
            return new ShellConfiguration
                {
                ScreenTitle = "Vehicle info.",
                };
            }
        }


    /// <summary>
    /// Carries the selected parker as its body; LoadParker handles it.
    /// </summary>
    public class DisplaySelectedParkerNotification : Notification
        {
        public new const string NAME = "Parker/Display_Selected_Parker_Notification";
        public DisplaySelectedParkerNotification (object body) : base (NAME, body)
            {
            }
        }
    }
