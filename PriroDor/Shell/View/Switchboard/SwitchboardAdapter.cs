/*
 * Grid adapter that turns each SwitchboardItem into a square button showing the item's text over a
 * drawable chosen by image file name. It holds the caller's list, not a copy, so the count and the
 * cells follow that list's current contents. Item ids are plain positions, and SwitchboardView
 * relies on that when it maps a click back to an item.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Cybelor.EvraRen.AndroidUI;
using Cybelor.PriroDor.Mobile.Common.Model;

namespace Cybelor.PriroDor.Mobile.Shell.View.Switchboard
{
    public class SwitchboardAdapter : BaseAdapter<SwitchboardItem>
    {
        private readonly List<SwitchboardItem> _items;
        private readonly Context _context;

        public SwitchboardAdapter(Context context, List<SwitchboardItem> items)
        {
            _items = items;
            _context = context;
        }

        /// <summary>
        /// The id equals the position, so SwitchboardView's click handler can use args.Id directly
        /// as a list index.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            Button buttonToShow;
            
            // Recycled cells are reused as Buttons; only a new cell builds and styles a
            // SquareButton.
            if (convertView == null)
            {
                var button = new SquareButton(_context, null, Resource.Style.ButtonSwitchboardItem);
                // Buttons are made neither clickable nor focusable, so taps fall through to the
                // GridView's ItemClick instead of being taken by the button.
                button.Clickable = false;
                button.Focusable = false;
                button.Gravity = GravityFlags.CenterHorizontal | GravityFlags.Bottom;
                
                buttonToShow =  button;
            }
            else
            {
                buttonToShow = (Button)convertView;
            }

            // Text and background are set on every call, whether the cell is new or recycled, so a
            // recycled cell never keeps another item's content.
            var item = _items[position];
            buttonToShow.Text = item.Text;
            buttonToShow.SetBackgroundResource(GetImageResource(item.Image));

            return buttonToShow;
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override SwitchboardItem this[int position]
        {
            get { return _items[position]; }
        }

        /// <summary>
        /// Maps an image file name to its drawable resource by exact, case-sensitive match. For
        /// example, "print.png" maps to the print drawable.
        /// </summary>
        private int GetImageResource(string image)
        {
            switch (image)
            {
                case "sync.png":
                    return Resource.Drawable.sync;
                case "login.png":
                    return Resource.Drawable.login;
                case "select-location.png":
                    return Resource.Drawable.select_location;
                case "exit-location.png":
                    return Resource.Drawable.exit_location;
                case "inventory.png":
                    return Resource.Drawable.inventory;
                case "issue-notice.png":
                    return Resource.Drawable.issue_notice;
                case "print.png":
                    return Resource.Drawable.print;
                case "lookup-permit.png":
                    return Resource.Drawable.lookup_permit;
                case "select-area.png":
                    return Resource.Drawable.select_area;
                case "location-notes.png":
                    return Resource.Drawable.location_notes;
                case "diagnostics.png":
                    return Resource.Drawable.diagnostics;
                case "location-details.png":
                    return Resource.Drawable.location_details;
                case "date.png":
                    return Resource.Drawable.date;
                case "more-options.png":
                    return Resource.Drawable.more_options;
                case "reports.png":
                    return Resource.Drawable.reports;
                case "camera.png":
                    return Resource.Drawable.camera;
                case "event-parking.png":
                    return Resource.Drawable.event_parking;
            }

            // Use login.png
            return Resource.Drawable.login;
        }
    }
}
