// Stands in for the back end's parker services (ParkerProxyService: scofflaw list, plate check, permit check),
// answered from parker/scofflaws.xml, parker/parkers.xml, parker/permits.xml, payments.xml, Locations and the synced inventory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace PriroDorServer
{
    internal sealed class ParkerServices
    {
        // PlateCheckStatuses as numbers: 0 Ok (found), 1 PlateNotFound.
        private const int Found = 0;
        private const int NotFound = 1;

        private readonly Server _server;

        public ParkerServices(Server server)
        {
            _server = server;
        }

        public void Register()
        {
            _server.Route("Services/ParkerProxyService.ashx/CheckScofflaws", CheckScofflaws);
            _server.Route("Services/ParkerProxyService.ashx/CheckPlate", CheckPlate);
            _server.Route("Services/ParkerProxyService.ashx/CheckPermit", CheckPermit);
        }

        /// <summary>
        /// <c>version</c> → 304 when it is the list's x-serial, else 200 text/json
        /// <c>{"x_serial":N,"Scofflaws":[{"ActionID","PrimaryTag","TotalAmountOwed","TotalNotices"}]}</c>.
        /// The serial is above int range, so LitJson reads it as a long (ScofflawJW.GetLong unboxes an Int64).
        /// </summary>
        private void CheckScofflaws(Exchange x)
        {
            XElement list;
            lock (_server.DataLock)
                list = XElement.Load(_server.DataPath("parker", "scofflaws.xml"));
            long serial = (long)list.Attribute("x-serial");
            long known;
            long.TryParse(x["version"], out known);
            if (known != 0 && known == serial)
            {
                x.Status(304);
                return;
            }
            var items = new JArray(list.Elements("Scofflaw").Select(ScofflawJson));
            x.Json(new JObject { { "x_serial", serial }, { "Scofflaws", items } }.ToString(Newtonsoft.Json.Formatting.None));
        }

        private static JObject ScofflawJson(XElement s)
        {
            return new JObject
            {
                { "ActionID", (string)s.Attribute("ActionID") },
                { "PrimaryTag", (string)s.Attribute("PrimaryTag") },
                { "TotalAmountOwed", (double)InventoryServices.ParseDecimal((string)s.Attribute("TotalAmountOwed")) },
                { "TotalNotices", (int)s.Attribute("TotalNotices") }
            };
        }

        /// <summary>
        /// <c>locationID</c>, <c>plate</c>, <c>flags</c>, <c>timeout</c> → 200 text/json PlateCheckResponse[], one per
        /// provider asked for: 1 parkers whose plate starts with the text (AdditionalData = XML ArrayOfParkerVO),
        /// 2 the scofflaw listed for the plate (AdditionalData = "ActionID|TotalAmountOwed|TotalNotices"),
        /// 4 payments of the plate at the location still running, 8 synced inventory of the plate not expired.
        /// </summary>
        private void CheckPlate(Exchange x)
        {
            var location = InventoryServices.ParseGuid(x["locationID"]);
            string plate = (x["plate"] ?? "").Trim().ToUpperInvariant();
            int flags;
            int.TryParse(x["flags"], out flags);
            var now = DateTime.UtcNow;
            var answer = new JArray();
            lock (_server.DataLock)
            {
                if ((flags & 1) != 0)
                {
                    var parkers = XElement.Load(_server.DataPath("parker", "parkers.xml")).Elements("Parker")
                        .Where(p => plate.Length > 0 && ((string)p.Attribute("VehicleTag")).StartsWith(plate, StringComparison.OrdinalIgnoreCase)).ToList();
                    answer.Add(Response(1, parkers.Count > 0 ? Found : NotFound, plate, location, parkers.Count > 0 ? ParkersXml(parkers) : null));
                }
                if ((flags & 2) != 0)
                {
                    var s = XElement.Load(_server.DataPath("parker", "scofflaws.xml")).Elements("Scofflaw")
                        .FirstOrDefault(e => string.Equals((string)e.Attribute("PrimaryTag"), plate, StringComparison.OrdinalIgnoreCase));
                    answer.Add(Response(2, s != null ? Found : NotFound, plate, location, s == null ? null :
                        (string)s.Attribute("ActionID") + "|" + (string)s.Attribute("TotalAmountOwed") + "|" + (string)s.Attribute("TotalNotices")));
                }
                if ((flags & 4) != 0)
                {
                    var paid = InventoryServices.LoadPayments(_server).Where(p => p.LocationID == location && p.ExpiresOn > now &&
                        string.Equals(p.Plate, plate, StringComparison.OrdinalIgnoreCase)).ToList();
                    foreach (var p in paid)
                    {
                        var r = Response(4, Found, plate, location, null);
                        r["PaymentValidFrom"] = InventoryServices.FormatOffset(p.PaymentTime);
                        r["PaymentValidUntil"] = InventoryServices.FormatOffset(p.ExpiresOn);
                        r["Stall"] = p.Stall;
                        answer.Add(r);
                    }
                    if (paid.Count == 0)
                        answer.Add(Response(4, NotFound, plate, location, null));
                }
                if ((flags & 8) != 0)
                {
                    var seen = InventoryServices.StoredRecords(_server, location).Where(e =>
                        string.Equals((string)e.Element("Plate"), plate, StringComparison.OrdinalIgnoreCase) &&
                        (InventoryServices.ParseOffset((string)e.Element("ParkingExpiresOn")) ?? DateTime.MinValue) > now).ToList();
                    foreach (var e in seen)
                    {
                        var r = Response(8, Found, plate, location, null);
                        r["PaymentValidUntil"] = (string)e.Element("ParkingExpiresOn");
                        r["Stall"] = (string)e.Element("Stall");
                        answer.Add(r);
                    }
                    if (seen.Count == 0)
                        answer.Add(Response(8, NotFound, plate, location, null));
                }
            }
            x.Json(answer.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>Location: the lot's name, from its Locations package.</summary>
        private JObject Response(int provider, int status, string plate, Guid location, string additionalData)
        {
            var package = _server.DataPath("Locations", location + ".xml");
            return new JObject
            {
                { "PlateCheckProvider", provider },
                { "PlateCheckStatus", status },
                { "Plate", plate },
                { "Location", File.Exists(package) ? (string)XElement.Load(package).Element("Location").Element("Name") : null },
                { "AdditionalData", additionalData },
                { "PaymentValidUntil", null },
                { "PaymentValidFrom", null },
                { "Stall", null }
            };
        }

        /// <summary>ParkerVO[] as XmlSerializer writes it (root ArrayOfParkerVO).</summary>
        private static string ParkersXml(IEnumerable<XElement> parkers)
        {
            return new XElement("ArrayOfParkerVO", parkers.Select(p => new XElement("ParkerVO",
                new XElement("ParkerID", (string)p.Attribute("ParkerID")),
                new XElement("VehicleTag", (string)p.Attribute("VehicleTag")),
                new XElement("DisplayName", (string)p.Attribute("DisplayName"))))).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// <c>locationID</c>, <c>permitNumber</c>, <c>plate</c>, <c>StringDate</c> → text/xml PermitCheckResult: valid when
        /// parker/permits.xml holds that number for the location, for that plate (if the permit names one), in force on that date.
        /// </summary>
        private void CheckPermit(Exchange x)
        {
            var location = InventoryServices.ParseGuid(x["locationID"]);
            DateTime when = InventoryServices.ParseDate(x["StringDate"]) ?? DateTime.UtcNow;
            bool valid;
            lock (_server.DataLock)
            {
                valid = XElement.Load(_server.DataPath("parker", "permits.xml")).Elements("Permit").Any(p =>
                    string.Equals((string)p.Attribute("PermitNumber"), x["permitNumber"], StringComparison.OrdinalIgnoreCase) &&
                    InventoryServices.ParseGuid((string)p.Attribute("LocationID")) == location &&
                    (string.IsNullOrEmpty((string)p.Attribute("Plate")) || string.Equals((string)p.Attribute("Plate"), x["plate"], StringComparison.OrdinalIgnoreCase)) &&
                    (InventoryServices.ParseDate((string)p.Attribute("ValidFrom")) ?? DateTime.MinValue) <= when &&
                    when <= (InventoryServices.ParseDate((string)p.Attribute("ValidUntil")) ?? DateTime.MaxValue));
            }
            x.Xml(new XElement("PermitCheckResult", new XElement("IsValid", valid ? "true" : "false")).ToString(SaveOptions.DisableFormatting));
        }
    }
}
