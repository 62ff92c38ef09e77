/*
 * Turns each NoticeItem into one row of an Android ListView. Violation items become large red
 * text, NoticeItemHeader items become shaded section headings with red text, and all other items
 * fill a PropertyView with a name and a value. The adapter reads the caller's list directly, so
 * changes to that list appear after NotifyDataSetChanged.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Cybelor.EvraRen.AndroidUI;
using Cybelor.EvraRen.FluidUI.Drawing.GdiPlus;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.View
{
    public class IssueNoticeDataAdapter : BaseAdapter<NoticeItem>
    {
        private readonly IList<NoticeItem> _items;
        private readonly Context _context;

        /// <summary>
        /// Row ids are the positions themselves, which match the indexes into _items.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            var item = _items[position];
            // The violation test runs before the header test, so a header flagged as a violation
            // is drawn as a violation.
            if (item.IsViolation)
            {
                var violation = new TextView(_context) { Text = item.Key };
                violation.SetTextColor(Skin.Current.GetColor(SkinColor.Red).ToAColor());
                violation.SetTextAppearance(_context, Android.Resource.Style.TextAppearanceLarge);
                violation.SetHeight(80);
                violation.SetPadding(5, 5, 5, 5);
                return violation;
            }
            if (item is NoticeItemHeader)
            {
                var header = new TextView(_context) { Text = item.Key };
                header.SetBackgroundColor(Skin.Current.GetColor(SkinColor.TextBoxBorder).ToAColor());
                header.SetTextColor(Skin.Current.GetColor(SkinColor.Red).ToAColor());
                header.SetPadding(5, 5, 5, 5);
                return header;
            }
            // Only a recycled PropertyView is reused. A recycled header or violation TextView
            // fails the cast, so a new PropertyView is built.
            var propertyView = (convertView as PropertyView) ?? new PropertyView(_context);
            propertyView.Name = item.Key;
            propertyView.Value = item.DisplayValue;
            propertyView.SetPadding(5, 5, 5, 5);
            return propertyView;
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override NoticeItem this[int position]
        {  
            get { return _items[position]; }
        }

        public IssueNoticeDataAdapter(Context context, IList<NoticeItem> objects)
        {
            _items = objects;
            _context = context;
        }
    }
}
