/*
 * Reads a route's id, name and sort order from an XML element. The Guid constructor and int.Parse
 * throw when RouteID or SortOrder is missing or malformed, so each element must carry both.
 */
using System;
using System.Xml;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
    public class RouteListEntry
    {
        public RouteListEntry(XmlElement xRoute)
        {
            if (xRoute == null)
                throw new ArgumentNullException("xRoute");

            RouteID = new Guid(xRoute.GetAttribute(@"RouteID"));
            Name = xRoute.GetAttribute(@"Name");
            SortOrder = int.Parse(xRoute.GetAttribute(@"SortOrder"));
        }

        public Guid RouteID
        { get; set; }

        public string Name
        { get; set; }

        public int SortOrder
        { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
