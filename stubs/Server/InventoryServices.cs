// Stands in for the back end's inventory services (InventoryProxyService, ValidationProxyService, PPAccountProxyService):
// synced inventory kept per location under inventory/, external payments read from payments.xml, all computed from the data folder.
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
    internal sealed class InventoryServices
    {
        /// <summary>DateHelper.FORMAT, as the client parses PaymentTime, ParkingExpiresOn and PaymentValidUntil.</summary>
        public const string OffsetFormat = "yyyy/MM/dd HH:mm:ss tt K";

        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>InventoryVO's members, in declaration order, with the kind of value XmlSerializer expects.</summary>
        private static readonly string[][] InventoryFields =
        {
            new[] { "InventoryID", "guid" }, new[] { "RowCreated", "date" }, new[] { "RowModified", "date" },
            new[] { "RowStatus", "num" }, new[] { "LocationID", "guid" }, new[] { "ParkerVehicleID", "guid" },
            new[] { "PermitID", "guid" }, new[] { "AreaID", "guid" }, new[] { "Stall", "text" }, new[] { "Row", "text" },
            new[] { "Plate", "text" }, new[] { "State", "text" }, new[] { "PaymentSource", "num" },
            new[] { "PaymentTime", "text" }, new[] { "PaymentUserID", "guid" }, new[] { "RateID", "guid" },
            new[] { "Cash", "num" }, new[] { "Credit", "num" }, new[] { "Validation", "num" }, new[] { "Custom1", "num" },
            new[] { "Custom2", "num" }, new[] { "TotalPaid", "num" }, new[] { "VehicleFirstSeenOn", "text" },
            new[] { "VehicleLastSeenOn", "text" }, new[] { "InventoryDate", "date" }, new[] { "ParkingExpiresOn", "text" },
            new[] { "InvSummaryID", "guid" }, new[] { "PaymentTrxNum", "text" }, new[] { "InventoryStartedOn", "text" },
            new[] { "SecondaryTag", "text" }, new[] { "DeviceID", "text" }, new[] { "ReplacesRecordID", "guid" },
            new[] { "NeedsPayProcessing", "bool" }, new[] { "TransactionID", "guid" }, new[] { "NoticeID", "guid" },
            new[] { "Seq", "num" }
        };

        private readonly Server _server;

        public InventoryServices(Server server)
        {
            _server = server;
        }

        public void Register()
        {
            const string inv = "Services/InventoryProxyService.ashx/";
            _server.Route(inv + "GetInventory", GetInventory);
            _server.Route(inv + "SyncInventory", SyncInventory);
            _server.Route(inv + "SaveDetails", x => StoreXml(x, "uploads/inventory-details"));
            _server.Route(inv + "SaveAsOf", x => StoreXml(x, "uploads/inventory-asof"));
            _server.Route(inv + "PutInvSummary", PutInvSummary);
            _server.Route(inv + "GetExternalPaymentUpdates", GetExternalPaymentUpdates);
            _server.Route(inv + "GetLeftPayments", GetLeftPayments);
            _server.Route(inv + "GetValidInventoryItemsForLocation", GetValidInventoryItemsForLocation);
            _server.Route(inv + "GetChangedInventoryItemsSince", GetChangedInventoryItemsSince);
            _server.Route("Services/ValidationProxyService.ashx/VerifyValidation", VerifyValidation);
            _server.Route("Services/PPAccountProxyService.ashx/VerifyAccount", VerifyAccount);
        }

        // ---- inventory ----

        /// <summary><c>locationID</c>, <c>lastCommit</c> → InventorySyncPackage: the location's synced records, with
        /// HasData when the location's last commit (the store's CommittedOn, kept by PutInvSummary) is later than the
        /// client's, both to the second; an equal one is the client's own, and records only synced are no new inventory.</summary>
        private void GetInventory(Exchange x)
        {
            var location = ParseGuid(x["locationID"]);
            lock (_server.DataLock)
            {
                var store = LoadInventory(location);
                DateTime lastCommit = ParseDate(x["lastCommit"]) ?? DateTime.MinValue;
                DateTime committed = ParseDate((string)store.Attribute("CommittedOn")) ?? DateTime.MinValue;
                bool hasData = committed > lastCommit;
                var package = new XElement("InventorySyncPackage",
                    new XElement("InventoryRecords", hasData ? store.Elements("InventoryVO") : Enumerable.Empty<XElement>()),
                    new XElement("HasData", hasData ? "true" : "false"));
                x.Xml(package.ToString(SaveOptions.DisableFormatting));
            }
        }

        /// <summary>Multipart: <c>locationId</c>, <c>sync</c>, files <c>inventory</c> and <c>details</c> (gzip JSON
        /// ArrayOfInventoryVO / ArrayOfInventoryDetailVO). Records are merged into the location's store by InventoryID
        /// (a record replacing another drops it); answers the location's records as ArrayOfInventoryVO.</summary>
        private void SyncInventory(Exchange x)
        {
            var location = ParseGuid(x["locationId"]);
            lock (_server.DataLock)
            {
                var store = LoadInventory(location);
                var inventory = x.GetPart("inventory");
                if (inventory != null)
                {
                    foreach (var record in Items(inventory.Data))
                    {
                        var vo = ToInventoryVO((JObject)record);
                        foreach (var key in new[] { (string)vo.Element("InventoryID"), (string)vo.Element("ReplacesRecordID") })
                            if (!string.IsNullOrEmpty(key))
                                store.Elements("InventoryVO").Where(e => (string)e.Element("InventoryID") == key).Remove();
                        store.Add(vo);
                    }
                    SaveInventory(location, store);
                }
                var details = x.GetPart("details");
                if (details != null)
                    _server.Store("uploads/inventory-details", location + "-" + _server.UploadName(".json"), details.Data);
                x.Xml(ArrayOfInventoryVO(store.Elements("InventoryVO")));
            }
        }

        /// <summary>An InvSummaryVO (text/xml, gzip) is stored as sent, and its CommittedOn kept on its location's
        /// inventory store.</summary>
        private void PutInvSummary(Exchange x)
        {
            var summary = XElement.Load(new MemoryStream(x.Body));
            var location = ParseGuid((string)summary.Element("LocationID"));
            lock (_server.DataLock)
            {
                var store = LoadInventory(location);
                store.SetAttributeValue("CommittedOn", (string)summary.Element("CommittedOn"));
                SaveInventory(location, store);
            }
            StoreXml(x, "uploads/inventory-summary");
        }

        /// <summary>text/xml (gzip) bodies of SaveDetails, SaveAsOf and PutInvSummary are stored as sent.</summary>
        private void StoreXml(Exchange x, string folder)
        {
            lock (_server.DataLock)
                _server.Store(folder, x.DeviceId + "-" + _server.UploadName(".xml"), x.Body);
            x.Answer(200, "text/plain", "true");
        }

        /// <summary><c>locationID</c>, <c>lastReceivedSequence</c> → payments of that location with a higher Seq.</summary>
        private void GetExternalPaymentUpdates(Exchange x)
        {
            var location = ParseGuid(x["locationID"]);
            long last;
            long.TryParse(x["lastReceivedSequence"], out last);
            lock (_server.DataLock)
                x.Xml(ArrayOfInventoryVO(LoadPayments(_server).Where(p => p.LocationID == location && p.Seq > last).Select(p => p.ToInventoryVO())));
        }

        /// <summary><c>locationID</c>, <c>lastCheckedD</c> → payments of that location still running at that time and not
        /// handed out before; each is handed out once (payments-handed-out.txt keeps their Seq).</summary>
        private void GetLeftPayments(Exchange x)
        {
            var location = ParseGuid(x["locationID"]);
            DateTime since = ParseDate(x["lastCheckedD"]) ?? DateTime.MinValue;
            lock (_server.DataLock)
            {
                string givenPath = _server.DataPath("payments-handed-out.txt");
                var given = new HashSet<string>(File.Exists(givenPath) ? File.ReadAllLines(givenPath) : new string[0]);
                var left = LoadPayments(_server).Where(p => p.LocationID == location && p.ExpiresOn > since && !given.Contains(p.Seq.ToString())).ToList();
                File.AppendAllLines(givenPath, left.Select(p => p.Seq.ToString()));
                x.Xml(ArrayOfInventoryVO(left.Select(p => p.ToInventoryVO())));
            }
        }

        /// <summary><c>locationID</c> → synced records and payments whose parking has not expired.</summary>
        private void GetValidInventoryItemsForLocation(Exchange x)
        {
            var location = ParseGuid(x["locationID"]);
            var now = DateTime.UtcNow;
            lock (_server.DataLock)
            {
                var records = LoadInventory(location).Elements("InventoryVO").Where(e => (ParseOffset((string)e.Element("ParkingExpiresOn")) ?? DateTime.MinValue) > now);
                var payments = LoadPayments(_server).Where(p => p.LocationID == location && p.ExpiresOn > now).Select(p => p.ToInventoryVO());
                x.Xml(ArrayOfInventoryVO(records.Concat(payments)));
            }
        }

        /// <summary><c>lastCheckDateTime</c>, <c>locationID</c> → synced records modified and payments made since then.</summary>
        private void GetChangedInventoryItemsSince(Exchange x)
        {
            var location = ParseGuid(x["locationID"]);
            DateTime since = ParseDate(x["lastCheckDateTime"]) ?? DateTime.MinValue;
            lock (_server.DataLock)
            {
                var records = LoadInventory(location).Elements("InventoryVO").Where(e => (ParseDate((string)e.Element("RowModified")) ?? DateTime.MinValue) > since);
                var payments = LoadPayments(_server).Where(p => p.LocationID == location && p.PaymentTime > since).Select(p => p.ToInventoryVO());
                x.Xml(ArrayOfInventoryVO(records.Concat(payments)));
            }
        }

        // ---- validations and prepaid accounts ----

        /// <summary><c>validationNumber</c>, <c>locationid</c>, <c>parkingFee</c>, <c>checkDate</c> → TransactionResponse from
        /// validations.xml: approved for a known number of that location with uses left; the amount is its discount, at most the fee.</summary>
        private void VerifyValidation(Exchange x)
        {
            decimal fee = ParseDecimal(x["parkingFee"]);
            lock (_server.DataLock)
            {
                var path = _server.DataPath("validations.xml");
                var doc = XDocument.Load(path);
                var v = doc.Root.Elements("Validation").FirstOrDefault(e =>
                    string.Equals((string)e.Attribute("Number"), x["validationNumber"], StringComparison.OrdinalIgnoreCase) &&
                    ParseGuid((string)e.Attribute("LocationID")) == ParseGuid(x["locationid"]));
                if (v == null || (int)v.Attribute("UsesLeft") <= 0)
                {
                    x.Xml(TransactionResponse(false, 0, v == null ? "Unknown validation." : "Validation used up.", 1, null));
                    return;
                }
                int usesLeft = (int)v.Attribute("UsesLeft") - 1;
                v.SetAttributeValue("UsesLeft", usesLeft);
                doc.Save(path);
                x.Xml(TransactionResponse(true, Math.Min(fee, ParseDecimal((string)v.Attribute("Discount"))), null, 0, usesLeft.ToString()));
            }
        }

        /// <summary><c>accountNumber</c>, <c>locationid</c>, <c>parkingFee</c> → TransactionResponse from accounts.xml:
        /// approved when the balance covers the fee, which is then taken from it.</summary>
        private void VerifyAccount(Exchange x)
        {
            decimal fee = ParseDecimal(x["parkingFee"]);
            lock (_server.DataLock)
            {
                var path = _server.DataPath("accounts.xml");
                var doc = XDocument.Load(path);
                var a = doc.Root.Elements("Account").FirstOrDefault(e => string.Equals((string)e.Attribute("Number"), x["accountNumber"], StringComparison.OrdinalIgnoreCase));
                decimal balance = a == null ? 0 : ParseDecimal((string)a.Attribute("Balance"));
                if (a == null || balance < fee)
                {
                    x.Xml(TransactionResponse(false, 0, a == null ? "Unknown account." : "Insufficient balance.", a == null ? 1 : 2, null));
                    return;
                }
                balance -= fee;
                a.SetAttributeValue("Balance", balance.ToString("0.00", CultureInfo.InvariantCulture));
                doc.Save(path);
                x.Xml(TransactionResponse(true, fee, null, 0, balance.ToString("0.00", CultureInfo.InvariantCulture)));
            }
        }

        private static string TransactionResponse(bool approved, decimal amount, string error, int code, string extra)
        {
            return new XElement("TransactionResponse",
                new XElement("Approved", approved ? "true" : "false"),
                new XElement("ApprovalCode", approved ? Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant() : ""),
                new XElement("ErrorMessage", error ?? ""),
                new XElement("ErrorCode", code),
                new XElement("TransactionID", Guid.NewGuid()),
                new XElement("Amount", amount.ToString(CultureInfo.InvariantCulture)),
                new XElement("Extra", extra ?? "")).ToString(SaveOptions.DisableFormatting);
        }

        // ---- stored data ----

        private XElement LoadInventory(Guid location)
        {
            var path = _server.DataPath("inventory", location + ".xml");
            return File.Exists(path) ? XElement.Load(path) : new XElement("Inventory");
        }

        private void SaveInventory(Guid location, XElement store)
        {
            Directory.CreateDirectory(_server.DataPath("inventory"));
            store.Save(_server.DataPath("inventory", location + ".xml"));
        }

        /// <summary>Records the plate check's online-inventory provider reads.</summary>
        internal static IEnumerable<XElement> StoredRecords(Server server, Guid location)
        {
            var path = server.DataPath("inventory", location + ".xml");
            return File.Exists(path) ? XElement.Load(path).Elements("InventoryVO") : Enumerable.Empty<XElement>();
        }

        internal sealed class Payment
        {
            public long Seq;
            public Guid LocationID;
            public Guid AreaID;
            public string Plate;
            public string State;
            public string Stall;
            public DateTime PaymentTime;
            public DateTime ExpiresOn;
            public decimal Amount;
            public int PaymentSource;

            public XElement ToInventoryVO()
            {
                string time = XmlConvert.ToString(PaymentTime, XmlDateTimeSerializationMode.Utc);
                return new XElement("InventoryVO",
                    new XElement("InventoryID", new Guid((int)Seq, 0, 0, new byte[] { 0, 0, 0, 0, 0, 0, 0, 0x50 })),
                    new XElement("RowCreated", time), new XElement("RowModified", time), new XElement("RowStatus", 1),
                    new XElement("LocationID", LocationID), new XElement("AreaID", AreaID), new XElement("Stall", Stall),
                    new XElement("Plate", Plate), new XElement("State", State), new XElement("PaymentSource", PaymentSource),
                    new XElement("PaymentTime", FormatOffset(PaymentTime)),
                    new XElement("Credit", Amount.ToString(CultureInfo.InvariantCulture)),
                    new XElement("TotalPaid", Amount.ToString(CultureInfo.InvariantCulture)),
                    new XElement("InventoryDate", time), new XElement("ParkingExpiresOn", FormatOffset(ExpiresOn)),
                    new XElement("NeedsPayProcessing", "false"), new XElement("Seq", Seq));
            }
        }

        /// <summary>payments.xml: <c>&lt;Payment Seq LocationID AreaID Plate State Stall PaymentTime ExpiresOn Amount PaymentSource/&gt;</c>.</summary>
        internal static List<Payment> LoadPayments(Server server)
        {
            var path = server.DataPath("payments.xml");
            if (!File.Exists(path))
                return new List<Payment>();
            return XElement.Load(path).Elements("Payment").Select(e => new Payment
            {
                Seq = (long)e.Attribute("Seq"),
                LocationID = ParseGuid((string)e.Attribute("LocationID")),
                AreaID = ParseGuid((string)e.Attribute("AreaID")),
                Plate = (string)e.Attribute("Plate"),
                State = (string)e.Attribute("State"),
                Stall = (string)e.Attribute("Stall"),
                PaymentTime = ParseDate((string)e.Attribute("PaymentTime")) ?? DateTime.MinValue,
                ExpiresOn = ParseDate((string)e.Attribute("ExpiresOn")) ?? DateTime.MinValue,
                Amount = ParseDecimal((string)e.Attribute("Amount")),
                PaymentSource = (int?)e.Attribute("PaymentSource") ?? 0
            }).ToList();
        }

        private static string ArrayOfInventoryVO(IEnumerable<XElement> records)
        {
            return new XElement("ArrayOfInventoryVO", new XElement("Items", records)).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The Items of an uploaded JSON ArrayOf…VO.</summary>
        private static IEnumerable<JToken> Items(byte[] json)
        {
            var token = ParseJson(System.Text.Encoding.UTF8.GetString(json));
            var items = token.Type == JTokenType.Array ? token : token["Items"];
            return items == null || items.Type != JTokenType.Array ? Enumerable.Empty<JToken>() : items.Children();
        }

        /// <summary>JSON as sent, dates left as the strings the client wrote.</summary>
        internal static JToken ParseJson(string json)
        {
            using (var reader = new Newtonsoft.Json.JsonTextReader(new StringReader(json)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        /// <summary>An uploaded JSON InventoryVO as the XML element XmlSerializer reads back (nulls left out).</summary>
        private static XElement ToInventoryVO(JObject record)
        {
            var vo = new XElement("InventoryVO");
            foreach (var field in InventoryFields)
            {
                var token = record[field[0]];
                if (token == null || token.Type == JTokenType.Null)
                    continue;
                string value;
                switch (field[1])
                {
                    case "date":
                        DateTime? date = ParseDate((string)token);
                        if (date == null)
                            continue;
                        value = XmlConvert.ToString(date.Value, XmlDateTimeSerializationMode.RoundtripKind);
                        break;
                    case "bool":
                        value = ((bool)token) ? "true" : "false";
                        break;
                    case "num":
                        value = Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        value = (string)token;
                        break;
                }
                vo.Add(new XElement(field[0], value));
            }
            return vo;
        }

        // ---- parsing ----

        internal static Guid ParseGuid(string text)
        {
            Guid g;
            return Guid.TryParse(text ?? "", out g) ? g : Guid.Empty;
        }

        internal static decimal ParseDecimal(string text)
        {
            decimal d;
            return decimal.TryParse(text ?? "", NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : 0m;
        }

        /// <summary>A date as the client sends it (invariant, DateHelper or xs:dateTime), in UTC when it says so.</summary>
        internal static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            var offset = ParseOffset(text);
            if (offset != null)
                return offset;
            DateTime d;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d) ||
                DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d))
                return d;
            return null;
        }

        internal static DateTime? ParseOffset(string text)
        {
            DateTime d;
            if (!string.IsNullOrEmpty(text) && DateTime.TryParseExact(text, OffsetFormat, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out d))
                return d;
            return null;
        }

        internal static string FormatOffset(DateTime utc)
        {
            return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToString(OffsetFormat, CultureInfo.InvariantCulture);
        }
    }
}
