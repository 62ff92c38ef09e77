/*
 * Exposes a list of inventory packages to an Android list view, where each item's id is its
 * position. GetView inflates a new InventoryItem row on every call and reads neither position nor
 * convertView.
 */
#region

using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;

#endregion

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    public class InventoryListAdapter : BaseAdapter < InventoryPackage >
    {
        private readonly Context                   _context;
        /// <summary>
        /// The list is held by reference, so the caller's later changes show up in Count and the
        /// indexer.
        /// </summary>
        private readonly List < InventoryPackage > _data;

        public InventoryListAdapter( Context context, List < InventoryPackage > data ) {
            _context = context;
            _data    = data;
        }

        public override long GetItemId( int position ) {
            return position;
        }

        public override Android.Views.View GetView( int position, Android.Views.View convertView, ViewGroup parent ) {
            var inflater = ( LayoutInflater ) _context.GetSystemService("layout_inflater");
            return inflater.Inflate(Resource.Layout.InventoryItem, parent, false);
        }

        public override int Count {
            get {
                return _data.Count;
            }
        }

        public override InventoryPackage this[int position] {
            get {
                return _data[position];
            }
        }
    }
}
