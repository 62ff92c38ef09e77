/*
 * A landscape activity that shows DataSource items in a GridView through SelectListAdapter. It
 * raises Submit with the clicked item, optionally only after a Yes/No confirmation. Assigning
 * DataSource fills _dataSource in a background task, then sets the column count and adapter.
 * SelectedItem keeps the clicked item between the click and the dialog result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Hardware.Input;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cybelor.EvraRen.CustomUI;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.View.Input;
using Android.Graphics;

namespace Cybelor.PriroDor.Mobile.Shell.View.SelectList
{
    [Activity(Label = "SelectList", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class SelectListView : MicroFormView
    {
        public bool ShowConfirmationDialog;
        public bool AutoComputeWidth;
        public string ConfirmationDialogMessage;

        protected override void SetCurrentViewContent()
        {
            SetContentView(Resource.Layout.activity_select_list);

            GridView grid = FindViewById<GridView>(Resource.Id.GridSearchItems);

            // The DataSource setter looks up this grid later, so the content view must exist
            // before DataSource is assigned.
            grid.ItemClick += OnItemClick;
        }

        public object SelectedItem { get; set; }

        public IEnumerable DataSource
        {
            get { return _dataSource; }
            set
            {
                var loadDataAsync = new AsyncTaskHandler();
                loadDataAsync.ProcessInBackground += param =>
                {
                    // An IList is kept by reference, so later changes to the caller's list affect
                    // the grid. Other sequences are copied into a new list, and null becomes an
                    // empty list.
                    var list = value as IList;

                    if (list != null)
                    {
                        _dataSource = list;
                    }
                    else
                    {
                        _dataSource = new List<object>();
                        if (value != null)
                        {
                            foreach (var obj in value)
                            {
                                _dataSource.Add(obj);
                            }
                        }
                    }

                    return null;
                };

                loadDataAsync.PostExecute += param =>
                {

                    GridView grid = FindViewById<GridView>(Resource.Id.GridSearchItems);

                    // Runs after the background step has set _dataSource, so the column count and
                    // adapter always see the new list.
                    grid.NumColumns = CalculateColumns();
                    grid.Adapter = new SelectListAdapter(this, _dataSource);

                };

                loadDataAsync.Execute();
            }
        }

        private int CalculateColumns()
        {
            // With fewer than 10 items, the list is always shown as a single column.
            if (_dataSource.Count < 10)
                return 1;


            // Get the widest text item
            int columnWidth = _dataSource
                .Cast<object>()
                .Select(data=>data.ToString().Length)
                .Concat(new[] {1})
                .Max();


            // Uses integer division: a longest text of 4 characters gives 3 columns, and anything
            // over 12 gives 0, which becomes 1.
            int numColumns = 12 / columnWidth;

            if (numColumns == 0)
                return 1;

            return numColumns;
        }

        private float MeasureMaxCellWidth()
        {

            var button = new Button(this);


            var minWidth = 1f;

            
            return _dataSource
                .Cast<object>()
                .Select(data => button.Paint.MeasureText(data.ToString()))
                .Concat(new[] {minWidth})
                .Max();
            
        }

        public event EventHandler<SubmitEventArgs> Submit;

        /// <summary>
        /// Null until the first DataSource assignment has run its background step.
        /// </summary>
        private IList _dataSource { get; set; }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            // The id is the adapter position, so it indexes the same list the grid shows.
            SelectedItem = _dataSource[(int)itemClickEventArgs.Id];

            if (ShowConfirmationDialog)
            {
                string message = ConfirmationDialogMessage;
                try
                {
                    // SelectedItem fills {0} in the message. A format error leaves the raw message
                    // unchanged.
                    message = string.Format(message, SelectedItem);
                }
                catch
                {
                }

                MessageDialog md = new MessageDialog() { Message = message, OkText = "Yes", CancelText = "No" };

                md.Result += OnSelectionConfirmed;
                md.ShowModal(FragmentManager);
            }
            else
            {
                Submit(this, new SubmitEventArgs(SelectedItem));
            }
        }

        private void OnSelectionConfirmed(object sender, DialogEventArgs e)
        {
            // Only OK (the "Yes" button) raises Submit. "No" leaves SelectedItem set but raises
            // nothing.
            if (e.Result == System.Windows.Forms.DialogResult.OK)
            {
                if (Submit != null)
                {
                    Submit(this, new SubmitEventArgs(SelectedItem));
                }
            }
        }

        public void CheckScrollBarButtons()
        {

        }




    }
}
