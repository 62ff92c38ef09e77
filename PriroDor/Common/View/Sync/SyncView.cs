/*
 * Shows one labelled progress bar per named sync module and keeps each in a name-keyed map so that
 * updates can find it. SetCurrentViewContent must run before AddProgress, because it finds the
 * layout the rows are added to.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cybelor.EvraRen.CustomUI.Controls;
using PriroDor.Common;
using PriroDor.Common.View.Sync;

namespace Cybelor.PriroDor.Mobile.Common.View.Sync
{
    public class SyncView : MicroFormView
    {
        /// <summary>
        /// Keyed by module name; adding a name twice makes Dictionary.Add throw before the row is
        /// shown.
        /// </summary>
        readonly Dictionary<string, ProgressIndicator> _progresses;
        public SyncView()
        {
            _progresses = new Dictionary<string, ProgressIndicator>();
        }
        LinearLayout _layout;

        protected override void SetCurrentViewContent()
        {
            base.SetCurrentViewContent();
            SetContentView(Resource.Layout.SyncView);
            _layout = FindViewById<LinearLayout>(Resource.Id.SyncView);
        }

        /// <summary>
        /// Inflates a row, sets its label, wraps the label and bar in a ProgressIndicator and
        /// appends the row to the layout.
        /// </summary>
        public void AddProgress(string name, string label)
        {
            var progview = LayoutInflater.Inflate(Resource.Layout.ProgressIndicator, null);
            var labelView = progview.FindViewById<TextView>(Resource.Id.ProgressLabel);
            labelView.Text = label;
            var bar = progview.FindViewById<ProgressBar>(Resource.Id.ProgressBar);
            var progIndicator = new ProgressIndicator(labelView, bar);
            _progresses.Add(name, progIndicator);
            _layout.AddView(progview);
            Invalidate();
        }

        /// <summary>
        /// Updates for unregistered names are ignored. Percent is a fraction, so 0.5 sets the bar's
        /// progress to 50.
        /// </summary>
        public void UpdateProgress(string name, float percent)
        {
            if(_progresses.ContainsKey(name))
                _progresses[name].Percent = percent;
			
        }

        public void UpdateProgress(string name, ModuleProgress progress)
        {
            if (!_progresses.ContainsKey(name))
                return;

            _progresses[name].Percent = progress.PercentCompleted;
            _progresses[name].Success = progress.Success;
        }

        /// <summary>
        /// Completion fills the bar to 1.0 and passes on the result; the indicator acts only on
        /// true.
        /// </summary>
        public void UpdateProgress(string name, bool success)
        {
            if (_progresses.ContainsKey(name))
            {
                _progresses[name].Percent = 1.0f;
                _progresses[name].Success = success;
            }
        }
    }
}
