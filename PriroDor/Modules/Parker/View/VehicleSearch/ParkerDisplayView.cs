using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Cybelor.EvraRen.AndroidUI.DynamicList;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.View.VehicleSearch
{
    /// <summary>
    /// The parker's vehicle: its tag and the parker's name, with a row that issues a notice for it.
    /// </summary>
    [Activity(Label = "Vehicle info.")]
    public class ParkerDisplayView : MicroFormView
    {
        private ButtonListItem _issueNotice;

        public TextView ParkerTag;
        public TextView DisplayName;

        public event EventHandler IssueNoticeClick;

        protected override void SetCurrentViewContent()
        {
            base.SetCurrentViewContent();
            SetContentView(Resource.Layout.Parker);

            ParkerTag = new TextView(this);
            DisplayName = new TextView(this);
            _issueNotice = new ButtonListItem(this) { Text = "Issue Notice" };
            _issueNotice.Click += OnIssueNoticeClick;

            var list = FindViewById<ListView>(Resource.Id.ParkerListView);
            list.Adapter = new DynamicDataAdapter(this, new List<Android.Views.View> { ParkerTag, DisplayName, _issueNotice });
            list.ItemClick += (sender, e) =>
            {
                if (e.View == _issueNotice)
                {
                    OnIssueNoticeClick(sender, e);
                }
            };
        }

        private void OnIssueNoticeClick(object sender, EventArgs e)
        {
            IssueNoticeClick?.Invoke(this, e);
        }
    }
}
