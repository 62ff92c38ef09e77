/*
 * Turns a LocationPackage XML element into a location model. The XML constructor first checks the
 * root name and the required LocationSettings child. It then copies scalar fields from the
 * Location child and indexes stalls by area (BuildAStalls) and rate collections by zone
 * (BuildRules). The package element is kept in _xml, so GetSection, XPathQuery and GetAreas can
 * read any part of it later. The nested Settings class holds the key names used for SettingValues
 * lookups, and Current returns whatever location the registered LocationProxy holds.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using ParkingLib.Stalls;
using KioskCore;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
    public class Location
    {
        /// <summary>
        /// Root LocationPackage element, kept for the object's lifetime; all reads after
        /// construction go through it.
        /// </summary>
        private readonly XmlElement _xml;
        /// <summary>
        /// Built from the LocationSettings child; the XML constructor throws before parsing
        /// anything else if that child is absent.
        /// </summary>
        private SettingValues _settingValues;
        /// <summary>
        /// Cache for CheckPermit; null means the setting has not been read yet.
        /// </summary>
        private bool? _checkPermit;
        public string NoticeScreenSettings { get; set; }

        /// <summary>
        /// With this constructor _xml, SettingValues, AStalls and Rules stay null, so GetStalls,
        /// GetAreas, GetSection, XPathQuery and BuildRules throw NullReferenceException; only the
        /// plain properties are usable.
        /// </summary>
        public Location() // for serialization
        {
        }

        /// <summary>
        /// Returns the same Location child that the constructor reads its fields from, or null if
        /// the package has none.
        /// </summary>
        public XmlElement GetLocationXInfo()
        {
            return _xml["Location"];
        }

        public Location(XmlElement xPackage)
        {
            if (xPackage == null)
            {
                throw new ArgumentNullException("xPackage");
            }

            _xml = xPackage;

            // The element passed in must itself be the package; its Location, Areas and Zones
            // children are looked up by name below.
            if (_xml.Name != "LocationPackage")
            {
                throw new InvalidOperationException("<LocationPackage> element is incorrect or missing");
            }

            if (xPackage["LocationSettings"] != null)
            {
                _settingValues = new SettingValues(xPackage["LocationSettings"]);
            }
            else
            {
                throw new NoLocationSettingsException();
            }

            // A LocationID that is not a valid GUID makes new Guid throw FormatException and
            // aborts construction.
            XmlElement xLocation = xPackage["Location"];
            LocationID = new Guid(xLocation.SafeGet("LocationID"));
            Name = xLocation.SafeGet("Name");
            Code = xLocation.SafeGet("Code");
            NoticeNote = xLocation.SafeGet("NoticeNote");
            CheckerNote = xLocation.SafeGet("CheckerNote");
            OrgUnitID = xLocation.SafeGet("OrgUnitID");
            PermitRegex = xLocation.SafeGet("PermitRegex");
            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
            // FormatException on other text such as "1".
            EnableMultiplePayTypes = Convert.ToBoolean(xLocation.SafeGet("EnableMultiplePayTypes"));

            // The stored number is reduced by one, so "3" gives DefaultPayType 2; when the value
            // is empty, the property stays null.
            if (!string.IsNullOrEmpty(xLocation.SafeGet("DefaultPayType")))
            {
                DefaultPayType = Convert.ToInt32(xLocation.SafeGet("DefaultPayType")) - 1;
            }

            OptionsXml = xLocation.SafeGet("OptionsXml");
            CashButtonCaption = xLocation.SafeGet("CashButtonCaption");
            CreditButtonCaption = xLocation.SafeGet("CreditButtonCaption");
            ValidationButtonCaption = xLocation.SafeGet("ValidationButtonCaption");
            CustomPmt1ButtonCaption = xLocation.SafeGet("CustomPmt1ButtonCaption");
            CustomPmt2ButtonCaption = xLocation.SafeGet("CustomPmt2ButtonCaption");
            // SafeGuid turns empty text into null instead of letting new Guid throw; the event
            // template ID comes from the EventPrintTemplateID element.
            CollectionReportTemplateID = SafeGuid(xLocation.SafeGet("CollectionReportTemplateID"));
            InventoryReportTemplateID = SafeGuid(xLocation.SafeGet("InventoryReportTemplateID"));
            NoticeReportTemplateID = SafeGuid(xLocation.SafeGet("NoticeReportTemplateID"));
            EventReportTemplateID = SafeGuid(xLocation.SafeGet("EventPrintTemplateID"));
            GPSLatitude = Convert.ToDouble(xLocation.SafeGet("GPSLatitude"));
            GPSLongitude = Convert.ToDouble(xLocation.SafeGet("GPSLongitude"));
            // Both builders read _xml, so they must run after it is assigned; each replaces its
            // dictionary entirely.
            BuildAStalls();
            BuildRules();
        }

        /// <summary>
        /// Null or empty text gives null; any other text must be a valid GUID, or new Guid throws
        /// FormatException.
        /// </summary>
        private Guid? SafeGuid(string value)
        {
            return string.IsNullOrEmpty(value) ? (Guid?)null : new Guid(value);
        }

        public SettingValues SettingValues
        {
            get { return _settingValues; }
        }

        public Guid LocationID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string NoticeNote { get; set; }
        public string CheckerNote { get; set; }
        public string OrgUnitID { get; set; }
        public string PermitRegex { get; set; }
        public bool PermitGoodFor { get; set; }
        public bool EnableMultiplePayTypes { get; set; }
        public int? DefaultPayType { get; set; }
        public string OptionsXml { get; set; }
        public string CashButtonCaption { get; set; }
        public string CreditButtonCaption { get; set; }
        public string ValidationButtonCaption { get; set; }
        public string CustomPmt1ButtonCaption { get; set; }
        public string CustomPmt2ButtonCaption { get; set; }

        /// <summary>
        /// An unknown area gets a fresh empty collection rather than null; that collection is not
        /// stored in AStalls, so anything added to it is lost.
        /// </summary>
        public StallCollection GetStalls(Guid areaID)
        {
            if (!AStalls.ContainsKey(areaID))
            {
                return new StallCollection();
            }

            return AStalls[areaID];
        }

        public Dictionary<Guid, StallCollection> AStalls { get; set; }
        /// <summary>
        /// Keyed by zone ID, with one RateCollection per ZonePackage.
        /// </summary>
        public Dictionary<string, RateCollection> Rules { get; set; }
        public Guid? CollectionReportTemplateID { get; set; }
        public Guid? InventoryReportTemplateID { get; set; }
        public Guid? NoticeReportTemplateID { get; set; }
        public Guid? EventReportTemplateID { get; set; }
        public double? GPSLatitude { get; set; }
        public double? GPSLongitude { get; set; }

        /// <summary>
        /// Walks Areas/AreaPackage/Stalls/StallVO and groups stall ranges by the AreaID each
        /// StallVO carries, not by the package it sits in. StallVOs from different packages that
        /// name the same area are merged into one collection. Only the first Stalls element of each
        /// AreaPackage is read, and each entry pairs the StallRange text with its ZoneID.
        /// </summary>
        private void BuildAStalls()
        {
            AStalls = new Dictionary<Guid, StallCollection>();
            XmlElement xAreasContainer = _xml["Areas"];

            if (xAreasContainer != null)
            {
                XmlElement[] areasContainer = xAreasContainer.SafeGetAll("AreaPackage");

                if (areasContainer != null)
                {
                    foreach (XmlElement xArea in areasContainer)
                    {
                        XmlElement[] xStalls = xArea.SafeGetAll("Stalls");

                        if (xStalls != null && xStalls[0] != null)
                        {
                            XmlElement[] stallsRange = xStalls[0].SafeGetAll("StallVO");

                            if (stallsRange != null)
                            {
                                foreach (XmlElement xStall in stallsRange)
                                {
                                    string stallRange = xStall.SafeGet("StallRange");
                                    Guid areaId = new Guid(xStall.SafeGet("AreaID"));
                                    if (!AStalls.ContainsKey(areaId))
                                    {
                                        AStalls.Add(areaId, new StallCollection());
                                    }

                                    StallCollection sc = AStalls[areaId];
                                    sc.Add(stallRange, xStall.SafeGet("ZoneID"));
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds a new Area from every child element of Areas on each call, with no caching; a
        /// missing Areas element gives an empty list.
        /// </summary>
        public List<Area> GetAreas()
        {
            List<Area> areaList = new List<Area>();

            XmlElement xAreasContainer = _xml["Areas"];

            if (xAreasContainer != null)
            {
                foreach (XmlElement xArea in xAreasContainer)
                {
                    Area area = new Area(xArea);
                    areaList.Add(area);
                }
            }

            return areaList;
        }


        /// <summary>
        /// Builds one RateCollection for each ZonePackage whose first Rules element yields a RuleVO
        /// array. The key is the ZoneID of the package's first Zone child, and each Rate is tagged
        /// with that zone. Two packages with the same ZoneID make Dictionary.Add throw
        /// ArgumentException. Rules is assigned only after the loop, so a throw leaves the previous
        /// value in place.
        /// </summary>
        public void BuildRules()
        {
            Dictionary<string, RateCollection> rates = new Dictionary<string, RateCollection>();
            XmlElement xZonesContainer = _xml["Zones"];

            if (xZonesContainer != null)
            {
                XmlElement[] xZoneContainer = xZonesContainer.SafeGetAll("ZonePackage");

                if (xZoneContainer != null)
                {
                    foreach (XmlElement xZone in xZoneContainer)
                    {
                        XmlElement[] xRules = xZone.SafeGetAll("Rules");

                        if (xRules != null && xRules[0] != null)
                        {
                            XmlElement[] rulesCollection = xRules[0].SafeGetAll("RuleVO");

                            if (rulesCollection != null)
                            {
                                RateCollection rc = new RateCollection();
                                string zone = xZone.SafeGetAll("Zone")[0].SafeGet("ZoneID");

                                foreach (XmlElement rule in rulesCollection)
                                {
                                    Rate rate = new Rate(rule) { Zone = zone };
                                    rc.Add(rate);
                                }

                                rates.Add(zone, rc);
                            }
                        }
                    }
                }
            }
            Rules = rates;
        }

        /// <summary>
        /// Reads the checkPermit setting on first access, with false passed as the fallback, and
        /// caches the result; later changes to the settings are not picked up.
        /// </summary>
        public bool CheckPermit {
            get
            {
                if (_checkPermit == null)
                {
                    _checkPermit = SettingValues.GetBool(Settings.CHECK_PERMIT, false);
                }

                return _checkPermit.Value;
            }
        }

        /// <summary>
        /// Returns the first child of the package with this name, or null.
        /// </summary>
        public XmlElement GetSection(string sectionName)
        {
            return _xml[sectionName];
        }

        /// <summary>
        /// The path is evaluated with the package element as context node, so a relative path such
        /// as "Zones/ZonePackage" starts below LocationPackage.
        /// </summary>
        public XmlNodeList XPathQuery(string path)
        {
            return _xml.SelectNodes(path);
        }

        /// <summary>
        /// Looks up the LocationProxy through the facade singleton on every access instead of
        /// caching it.
        /// </summary>
        public static Location Current
        {
            get
            {
                LocationProxy proxy = Facade.Instance.RetrieveProxy<LocationProxy>();
                return proxy.CurrentLocation;
            }
        }

        public static class Settings
        {
            /// <summary>
            /// Hard-coded to true; it does not consult SettingValues.
            /// </summary>
            public static bool CheckOnlinePayments
            {
                get { return true; }
            }

            public static string REQUIRE_VALIDATION_FOR_EVENT_PAYMENT = "requireValidationForEventPayment";
            public static string EXPIRED_ENTRY_HANG_TIME = "expiredEntryHangTime";
            public static string RESET_ON_AREA_CHANGE = "ResetOnAreaChange";
            public static string INVENTORY_CARRY_FORWARD = "InventoryCarryForward";
            public static string PERMIT_GOOD_FOR = "permitGoodFor";
            public static string NO_PLATE_DEFAULT_FROM_INVENTORY = "noPlateDefaultFromInv";
            public static string EXTERNAL_PAYMENT_GRACE_PERIOD = "externalPaymentGracePeriod";
            public static string AUTOPROCESS_EVENT_ON_FULL_VALIDATION = "autoProcessEventOnFullValidation";
            public static string CHECK_PERMIT = "checkPermit";
            public static string ALLOW_EXIT_NO_COMMIT = "allowExitNoCommit";
            public static string AUTO_CLEAR_YESTERDAY_INVENTORY = "autoClearYesterdayInventory";
            public static string INVENTORY_RUN_NO_RULES = "runNoRules";
            public static string NOTICE_SCREEN_SETTINGS = "noticeFields";
            public static string GPS_STAMP_DISABLE = "disableGpsStampOnImages";
            public static string USE_LOCATION_GPS_COORDINATES = "useLocationGPSCoordinates";
            public static string PRINT_TWO_NOTICE_RECEIPTS = "printTwoNoticeReceipts";
        }
    }

    /// <summary>
    /// Thrown by the XML constructor when the package has no LocationSettings child.
    /// </summary>
    class NoLocationSettingsException : Exception{}
}
