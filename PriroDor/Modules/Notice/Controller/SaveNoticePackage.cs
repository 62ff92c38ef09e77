/*
 * Holds the inputs for saving one notice: its items, inventory XML, image paths with metadata,
 * inventory state and violation info. AddMissingItems appends a key-only item for each required
 * key not yet present in NoticeItems, so those keys are among the items when the notice XML is
 * built.
 */
using System.Collections.Generic;
using System.Xml;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    /// <summary>
    /// This class is mostly just a packet holder for the notification to make it cleanerin AdornerOverrideControl
    /// </summary>
    public class SaveNoticePackage
    {
        public IList<NoticeItem> NoticeItems { get; set; }

        public XmlDocument XInventory { get; set; }

        public Dictionary<string, ImageMetadata> NoticeImagePaths { get; set; }

        public InventoryState InventoryState { get; set; }

        public NoticeViolation ViolationInfo { get; set; }

        public string[] RequiredItems =
        {
            "VIN", "Stall Number", "Plate", "Parking Due"
        };

        /// <summary>
        /// Fills out missing may-be-needed NoticeItems
        /// </summary>
        public void AddMissingItems()
        {
            foreach (var requiredItem in this.RequiredItems)
            {
                bool add = true;

                foreach (var noticeItem in this.NoticeItems)
                {
                    // Keys are matched exactly: a key that differs only in case or spacing, such
                    // as "plate", does not count, so "Plate" is still added.
                    if (noticeItem.Key == requiredItem)
                    {
                        add = false;
                        break;
                    }
                }

                if (add)
                {
                    // NoticeItems must be non-null and growable; an array behind the IList makes
                    // Add throw.
                    this.NoticeItems.Add(new NoticeItem { Key = requiredItem });
                }
            }
        }
    }
}
