/*
 * Switchboard activity that lays out a grid of command buttons from a SwitchboardItem list.
 * Setting DataSource builds a SwitchboardAdapter on the UI thread. A grid item click looks up the
 * item by its id and raises ButtonsWrapper.ButtonClick with the item's notification name.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Content.PM;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;
using Object = Java.Lang.Object;

namespace Cybelor.PriroDor.Mobile.Shell.View.Switchboard
{
    [Activity(Label = "Switchboard", ScreenOrientation = ScreenOrientation.SensorPortrait)]			
    public class SwitchboardView : MicroFormView
    {  
        /// <summary>
        /// Exposes the ButtonClick event that listeners subscribe to for switchboard commands.
        /// </summary>
        public class ButtonsWrapper
        {
            public event EventHandler<CommandEventArgs> ButtonClick;

            public void OnButtonClick(SwitchboardItem item)
            {
                if (ButtonClick != null)
                {
                    // Only the notification name is filled in; both other CommandEventArgs
                    // arguments are null.
                    ButtonClick(this, new CommandEventArgs(item.NotificationName, null, null));
                }
            }

            public void Add(Button button )
            {
                Buttons.Add(button);
            }

            public List<Button> Buttons = new List<Button>();
       
        }

        public ButtonsWrapper Buttons = new ButtonsWrapper();

        private List<SwitchboardItem> _dataSource;
        private GridView _layout;

        protected override void SetCurrentViewContent()
        {
            SetContentView(Resource.Layout.Switchboard);
            _layout = base.FindViewById<GridView>(Resource.Id.GridLayout);
        }

        public void ShowOutOfSync()
        {
            
        }


        public void OnButtonClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            // The adapter makes ids equal to positions, so the id indexes _dataSource directly.
            var command = _dataSource[(int)args.Id];

            Buttons.OnButtonClick(command);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Relies on _layout already having been assigned by SetCurrentViewContent.
            _layout.ItemClick += OnButtonClick;
        }

        public List<SwitchboardItem> DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;

                // A null value clears the field but leaves the grid's current adapter in place.
                if (_dataSource == null) return;

                base.InvokeOnUIThread(() =>
                    {
                        // The activity itself serves as the adapter's Context.
                        _layout.Adapter = new SwitchboardAdapter(this, _dataSource);
                    });

            }
        }

    }
}
