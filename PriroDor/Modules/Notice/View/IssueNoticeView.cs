/*
 * An Android activity, locked to sensor portrait, that shows notice fields in the NoticeListView
 * of the Notice layout. Setting DataSource binds a new IssueNoticeDataAdapter to that list. A row
 * click raises OpenEditField with the item at the clicked position. CheckRequired shows a toast
 * naming any required fields that are still empty.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.AndroidUI;
using System.Drawing;
using Android.Widget;
using Android.Content.PM;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.View
{
    [Activity(ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class IssueNoticeView : MicroFormView, IPagingListView
    {
        private List<NoticeItem> _dataSource;
        private IssueNoticeDataAdapter _adapter;

        public Button PrintButton { get; set; }

        public List<NoticeItem> DataSource
        {
            get { return _dataSource; }
            // A null list is replaced by an empty one. FindViewById finds the list only after
            // SetCurrentViewContent has set the Notice layout. Each assignment builds a new
            // adapter, and RefreshList then uses that adapter.
            set
            {
                if (value == null)
                {
                    value = new List<NoticeItem>();
                }
                _dataSource = value;
                var listView = FindViewById<ListView>(Resource.Id.NoticeListView);
                _adapter = new IssueNoticeDataAdapter(this, _dataSource);
                listView.Adapter = _adapter;
            }
        }

        public event EventHandler<ListBoxItemEventArgs> OpenEditField;

        public void CheckHeight()
        {
        }

        public IssueNoticeView()
        { }

        public IssueNoticeView(Rectangle bounds)
            : base(bounds.X, bounds.Y, bounds.Width, bounds.Height)
        {
        }

        protected override void SetCurrentViewContent()
        {
            base.SetCurrentViewContent();
            SetContentView(Resource.Layout.Notice);

            ListView notices = FindViewById<ListView>(Resource.Id.NoticeListView);
            notices.ItemClick += OnOpenEditField;
        }


        public void OnOpenEditField(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            if (OpenEditField != null)
            {
                // The click position indexes _dataSource directly because the adapter shows that
                // same list in the same order.
                NoticeItem item = _dataSource[itemClickEventArgs.Position];
                OpenEditField(this, new ListBoxItemEventArgs(itemClickEventArgs.Position, item));
            }
        }

        /// <summary>
        /// _adapter exists only after DataSource has been assigned.
        /// </summary>
        public void RefreshList()
        {
            _adapter.NotifyDataSetChanged();
        }

        public void HideError()
        {
        }

        private void OnValidate(ValidateEventArgs args)
        {
            foreach (NoticeItem item in _dataSource)
            {
                if (item.Required)
                {
                    // Null values and empty strings count as missing. A whitespace-only string or
                    // a numeric 0 does not.
                    if (item.Value == null || 
                        (item.Value is string && string.IsNullOrEmpty(item.Value as string)))
                    {
                        args.IsValid = false;
                        // Messages accumulate, so empty required Plate and State fields give
                        // "Plate is required.\nState is required.\n".
                        args.Message += item.Key + " is required.\n";
                    }
                }
            }
        }

        public bool CheckRequired()
        {
            ValidateEventArgs args = new ValidateEventArgs(string.Empty);
            OnValidate(args);
            // If any required field fails, the whole accumulated message is shown as one long
            // toast and the method returns false.
            if (!args.IsValid)
            {
                Toast.MakeText(this, args.Message, ToastLength.Long).Show();
                return false;
            }
            return true;
        }

        public void PageUp()
        {
        }

        public void PageDown()
        {
        }

        public event Action<object, bool> ShowScrollButtons;
    }
}
