/*
 * Builds a route and its ordered locations from a Route XML element, and exposes the route
 * currently selected in RouteProxy.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
    public class Route
    {
        public Route()
        {
            LocationList = new List<LocationListEntry>();
        }

        /// <summary>
        /// RouteID must be a valid Guid string; an absent attribute yields an empty string, and the
        /// Guid constructor throws. Only direct Location children are read, in document order.
        /// </summary>
        public Route(XmlElement xRoute)
        {
            if (xRoute == null)
                throw new ArgumentNullException("xRoute");

            RouteID = new Guid(xRoute.GetAttribute(@"RouteID"));
            Name = xRoute.GetAttribute(@"Name");

            LocationList = new List<LocationListEntry>();

            XmlNodeList xLocList = xRoute.SelectNodes(@"Location");
            if (xLocList != null)
            {
                foreach (XmlElement xLocEntry in xLocList)
                    LocationList.Add(new LocationListEntry(xLocEntry));
            }
        }

        public Guid RouteID
        { get; set; }

        public string Name
        { get; set; }

        public IList<LocationListEntry> LocationList
        { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Reads the selection through the facade, so RouteProxy must be registered.
        /// </summary>
        public static Route Current
        { get { return Facade.Instance.RetrieveProxy<RouteProxy>().CurrentRoute; } }
    }
}
