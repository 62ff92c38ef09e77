/*
 * Feeds a grid one full-width, centered Button per entry of a caller-owned IList. Each button is
 * labeled with DisplayValue when the item implements IDisplayItem and with ToString otherwise. An
 * item's position doubles as its id.
 */
using System.Collections;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Cybelor.PriroDor.Mobile.Common.View.Input;

namespace Cybelor.PriroDor.Mobile.Shell.View.SelectList
{
    public class SelectListAdapter : BaseAdapter<object>
    {
        private readonly IList _items;
        private readonly Context _context;

        public SelectListAdapter(Context context, IList items)
        {
            _items = items;
            _context = context;
        }

        public override long GetItemId(int position)
        {
            // SelectListView uses this id as an index back into the same list when an item is
            // clicked.
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            var data = _items[position];

            Button view;

            // Styling is applied only when a new button is created. A recycled convertView already
            // carries it, so that path only replaces the label.
            if (convertView == null)
            {
                // Create and configure a CELL
                var createCell = new Button(_context);

                var layoutParams = new AbsListView.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);

                createCell.LayoutParameters = layoutParams;
                createCell.Text = data is IDisplayItem ? ((IDisplayItem)data).DisplayValue : data.ToString();
                // Making the button non-clickable and non-focusable lets the grid receive item
                // clicks instead of the button consuming them.
                createCell.Clickable = false;


                view = createCell;

                // BUTTON FORMATTING
                // These attributes must be set AFTER assigning Text
                view.SetTextAppearance(_context, 16973892);
                view.Focusable = false;
                // Tints the button background by multiplying its colors by one constant and adding
                // the other.
                view.Background.SetColorFilter(new LightingColorFilter(0x99, 0x217594));
                view.Gravity = GravityFlags.Center;

            }
            else
            {
                // The cast assumes convertView was created by this adapter.
                view = (Button) convertView;
                view.Text = data is IDisplayItem ? ((IDisplayItem)data).DisplayValue : data.ToString();
                return convertView;
            }

            return view;
        }


        public override int Count
        {
            get { return _items.Count; }
        }

        public override object this[int position]
        {
            get { return _items[position]; }
        }

    }
}
