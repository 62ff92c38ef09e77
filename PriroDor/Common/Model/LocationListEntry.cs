/*
 * Holds one entry of a location list, built either from a location ID alone or from the attributes
 * of an XML element.
 */
using System;
using System.Xml;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
    public class LocationListEntry
    {
        public LocationListEntry(Guid locationID) => LocationID = locationID;

        public LocationListEntry(XmlElement xEntry) => LoadFromXml(xEntry);

        /// <summary>
        /// GetAttribute returns an empty string for a missing attribute. A missing LocationID or
        /// SortOrder therefore throws FormatException, while a missing Name or NickName is left
        /// empty. EnableVehicleRegistration is true only for the exact text "1".
        /// </summary>
        public void LoadFromXml(XmlElement xEntry)
        {
            if (xEntry == null)
            {
                throw new ArgumentNullException("xEntry");
            }

            LocationID = new Guid(xEntry.GetAttribute("LocationID"));
            Name = xEntry.GetAttribute("Name");
            NickName = xEntry.GetAttribute("NickName");
            SortOrder = int.Parse(xEntry.GetAttribute("SortOrder"));
            try
            {
                EnableVehicleRegistration = xEntry.GetAttribute("EnableVehicleRegistration") == "1";
            }
            catch (Exception)
            {

            }
        }

        public Guid LocationID { get; set; }
        public string Name { get; set; }
        public string NickName { get; set; }
        public bool EnableVehicleRegistration { get; set; }
        public int SortOrder { get; set; }
        public bool IsLoaded { get; set; }
        public bool IsInventoryLoaded { get; set; }

        /// <summary>
        /// Lets list controls show the entry by its Name.
        /// </summary>
        public override string ToString() => Name;
    }
}
