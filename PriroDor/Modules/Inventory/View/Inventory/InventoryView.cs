/*
 * Runs the inventory list screen, an activity whose ListView is bound to whatever IList is
 * assigned to DataSource. Each InventoryPackage is drawn through InventoryViewDataAdapter in a
 * colour that reflects its payment and expiry. Tapping a row opens an InventoryDialog for that
 * package, and the dialog's Submit is passed on as ButtonClick. SetNoStallMode changes the first
 * header and is handed to every dialog opened afterwards. DataSource should be assigned before the
 * activity resumes, because OnResume refreshes the adapter that this assignment creates.
 */
#region

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using System;
using System.Collections;

#endregion

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    [ Activity ( ScreenOrientation = ScreenOrientation.SensorPortrait ) ]
    public class InventoryView : MicroFormView
    {
        private InventoryViewDataAdapter _adapter;
        private ListView          _inventoryListView;
        private IList             _dataSource;
        private bool _noStallMode;

        #region Overrides of MicroFormView

        protected override void SetCurrentViewContent() {
            base.SetCurrentViewContent();
            // This layout holds InvListView and InvLblHdr1, which OnCreate, DataSource and
            // SetNoStallMode look up.
            SetContentView(Resource.Layout.InventoryView);
        }

        protected override void OnCreate( Bundle savedInstanceState ) {
            base.OnCreate(savedInstanceState);

            _inventoryListView = FindViewById<ListView>(Resource.Id.InvListView);
            _inventoryListView.ItemClick += OnInventoryItemClick;
        }

        private void OnInventoryItemClick( object sender, AdapterView.ItemClickEventArgs e ) {
            // The bounds check covers a tap that arrives while the source is null or shorter than
            // the list. The as-cast skips rows that are not packages.
            if ( _dataSource != null && _dataSource.Count > e.Position ) {
                var inventoryItem = _dataSource[e.Position] as InventoryPackage;

                if ( inventoryItem != null ) {
                    // The mode is copied when the row is tapped, so a later SetNoStallMode affects
                    // only dialogs opened after it.
                    var dialog = new InventoryDialog(inventoryItem) { NoStallMode = _noStallMode };
                    dialog.Submit += OnButtonClick;
                    dialog.Show(FragmentManager, "InventoryDialog");
                }
            }
        }

        public IList DataSource {
            get {
                return _dataSource;
            }
            set {
                // This runs on the UI thread because it touches views, and it builds a new adapter
                // each time. _dataSource is assigned inside the posted action, so a caller on
                // another thread still reads the previous list until that action has run.
                RunOnUiThread(
                              () => {
                                  _inventoryListView = FindViewById<ListView>(Resource.Id.InvListView);
                                  _adapter           = new InventoryViewDataAdapter(this, value);
                                  _inventoryListView.Adapter = _adapter;
                                  _dataSource        = value;
                              });
            }
        }

        public void SetNoStallMode() {
            _noStallMode = true;
            var invLblHdr1 = FindViewById<TextView>(Resource.Id.InvLblHdr1);
            invLblHdr1.Text = "Payment Time";
        }

        /// <summary>
        /// This scrolls the list until the row at index is in view. It does not change the
        /// selection, and CenterItem does the same.
        /// </summary>
        public void SetSelectedIndex( int index ) {
            _inventoryListView.SmoothScrollToPosition(index);
        }

        public DateTime InventoryOpenTime {
            set {
            }
        }

        public void CheckHeight() {
        }

        /// <summary>
        /// Redraws the rows so that colours depending on the current time, such as the 30-minute
        /// orange window, are worked out again when the screen returns.
        /// </summary>
        protected override void OnResume() {
            base.OnResume();
            _adapter.NotifyDataSetChanged();
        }

        public void OnButtonClick( object sender, CommandEventArgs e ) {
            if ( ButtonClick != null ) ButtonClick(this, e);
        }

        public void RefreshList() {
        }

        public event EventHandler<CommandEventArgs> ButtonClick;

        public object GetTopOffset() {
            return 0;
        }

        public void CenterItem( int index ) {
            _inventoryListView.SmoothScrollToPosition(index);
        }

        public void SetTopOffset( object oldOffset ) {
        }
        #endregion
    }

    /// <summary>
    /// A Button that serves as its own list item view for IDynamicListItem.
    /// </summary>
    public class ButtonListItem : Button, IDynamicListItem
    {
        public ButtonListItem( Context context ) : base(context) { }
        public ButtonListItem( Context context, IAttributeSet attrs, int defStyle ) : base(context, attrs, defStyle) { }
        public ButtonListItem( Context context, IAttributeSet attrs ) : base(context, attrs) { }

        #region IDynamicListItem Members

        public Android.Views.View GetView( Context context ) {
            return this;
        }

        #endregion
    }

    /// <summary>
    /// Binds a loosely typed IList to rows. An InventoryPackage entry gets a coloured InventoryItem
    /// row; any other entry gets convertView back unchanged.
    /// </summary>
    public class InventoryViewDataAdapter : BaseAdapter < object > {
        private readonly IList   _items;
        private readonly Context _context;

        public override long GetItemId( int position ) {
            return position;
        }

        public override Android.Views.View GetView( int position, Android.Views.View convertView, ViewGroup parent ) {

            var obj = _items[position];

            var item = obj as InventoryPackage;

            if (item != null)
            {
                Color color;

                var vi = LayoutInflater.From(_context);
                // A recycled row is reused as it is, which works because every label's text and
                // colour is set again below.
                var v = convertView ?? vi.Inflate(Resource.Layout.InventoryItem, null);

                // The colour tests run in order and the first match wins. Take the time as 10:00.
                // An entry with no amount and no tags is white. One ending at 9:50 is red even if
                // it is a free permit, because expiry is checked before the green permit case. A
                // free permit ending at 12:00 is green. A paid entry ending at 10:20 is orange
                // because it ends within 30 minutes; ending at 11:00, it is white.
                if (item.Inventory.TotalAmount == 0 && string.IsNullOrEmpty(item.Inventory.PrimaryTag) &&
                    string.IsNullOrEmpty(item.Inventory.SecondaryTag))
                {
                    color = Color.White;
                }
                else if (DateTime.Now >= item.Inventory.EndTime)
                {
                    color = Color.Red;
                }
                else if (!string.IsNullOrEmpty(item.Inventory.SecondaryTag) && item.Inventory.TotalAmount == 0)
                {
                    color = Color.Green;
                }
                else if (DateTime.Now >= item.Inventory.EndTime.Subtract(new TimeSpan(0, 30, 0)))
                {
                    color = Color.Orange;
                }
                else
                {
                    color = Color.White;
                }

                var stallLbl = v.FindViewById<TextView>(Resource.Id.InvLblStall);
                stallLbl.SetTextColor(color);
                // ?? falls back only on null, so an empty stall string shows blank rather than the
                // payment time.
                stallLbl.Text = item.Inventory.Stall ?? item.Inventory.PaymentTime.ToString("MM/dd HH:mm:ss");
                var totalAmount = v.FindViewById<TextView>(Resource.Id.InvLblPayment);
                totalAmount.SetTextColor(color);
                // A non-null permit tag fills the amount column in place of the paid amount.
                totalAmount.Text = item.Inventory.SecondaryTag ?? item.Inventory.TotalAmount.ToString("C");
                var plate = v.FindViewById<TextView>(Resource.Id.InvLblPlate);
                plate.SetTextColor(color);
                plate.Text       = item.Inventory.PrimaryTag;

                //add C2P for pseudo entries
                if ( item.DisplayListIndex == -1 )
                {
                    if ( item.Inventory.PaymentSource == Model.PaymentSource.PayByPhone ) {
                        stallLbl.Text    = "C2P";
                    }
                }

                // This replaces the plate text set above. A permit-only entry shows "P# " followed
                // by the permit; any other entry shows the plate.
                if ( !string.IsNullOrEmpty ( item.Inventory.SecondaryTag ) && 
                    string.IsNullOrEmpty( item.Inventory.PrimaryTag ) ){

                    plate.Text = "P# " + item.Inventory.SecondaryTag;
                }
                else {

                    plate.Text = item.Inventory.PrimaryTag;
                }


                return v;
            }

            return convertView;
        }

        public override int Count {
            get {
                return _items.Count;
            }
        }

        /// <summary>
        /// Keeps a reference to the list, so items added later appear after NotifyDataSetChanged.
        /// </summary>
        public InventoryViewDataAdapter( Context context, IList objects ) {
            _items     = objects;
            _context   = context;
        }

        public override object this[ int position ] {
            get {
                return _items[position];
            }
        }
    }
}
