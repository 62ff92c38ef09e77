/*
 * Loads the system configuration XML once, when the proxy is registered. It answers section,
 * attribute and XPath lookups on that document, with typed defaults and two cached settings. Every
 * lookup reads ConfigDoc, so the proxy must be registered before use.
 */
using System.Xml;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class SystemConfigProxy : EvraRen.MVC.Patterns.Proxy
    {
        /// <summary>
        /// Loads the file only if it is not already loaded, and rejects a document that has no
        /// configuration root element. The device id comes from the testCreds section when present,
        /// otherwise from the registry.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            lock (this)
            {
                if (ConfigDoc == null)
                {
                    var fileSys = Facade.RetrieveProxy<FileSystemProxy>();

                    ConfigDoc = new XmlDocument();
                    ConfigDoc.Load(fileSys.SysConfigPath);

                    if (ConfigDoc["configuration"] == null)
                        throw new System.Exception(@"<configuration> root is missing");

                    var testCreds = GetConfigSection("testCreds");
                    DeviceID = testCreds == null ? RegistryHelper.GetDeviceID(): testCreds.GetAttribute("device-id");
                }
            }
        }

        public string DeviceID
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns null when the named section is absent; the indexer takes the first child element
        /// with that name.
        /// </summary>
        public XmlElement GetConfigSection(string sectionName)
        {
            var xConfig = ConfigDoc[@"configuration"];
            if (xConfig == null)
                return null;

            return xConfig[sectionName];
        }

        /// <summary>
        /// An attribute that is present but empty is returned as an empty string, not as the
        /// default.
        /// </summary>
        public string GetConfigAttribute(string sectionName, string attribName, string defaultValue)
        {
            var xConfig = ConfigDoc[@"configuration"];
            if (xConfig != null && xConfig[sectionName] != null
                && xConfig[sectionName].HasAttribute(attribName))
            {
                return xConfig[sectionName].GetAttribute(attribName);
            }

            return defaultValue;
        }

        /// <summary>
        /// The default goes in as text, so a missing attribute comes back as the same number.
        /// </summary>
        public int GetConfigAttribute(string sectionName, string attribName, int defaultValue)
        {
            var value = GetConfigAttribute(sectionName, attribName, defaultValue.ToString());
            return Parse.IfPossible(value, defaultValue);
        }

        public XmlNodeList QueryConfig(string path)
        {
            return ConfigDoc.SelectNodes(path);
        }

        private XmlDocument ConfigDoc
        {
            get;
            set;
        }

        /// <summary>
        /// Read once and cached. Only the exact lowercase "true" counts, so "True" gives false.
        /// </summary>
        private bool? _onlineScofflawOnly;
        public bool OnlineScofflawOnly
        {
            get
            {
                if (!_onlineScofflawOnly.HasValue)
                    _onlineScofflawOnly = (GetConfigAttribute("onlineScofflawOnly", "value", "false") == "true");

                return _onlineScofflawOnly.Value;
            }
        }

        /// <summary>
        /// Cached after the first read; falls back to 15000 when the attribute is missing or
        /// TryParse rejects it.
        /// </summary>
        private int? _plateCheckTimeout;
        public int PlateCheckTimeout
        {
            get
            {
                if (!_plateCheckTimeout.HasValue)
                {
                    int value;
                    if (!TypeHelper.TryParse(GetConfigAttribute("plateCheckTimeout", "value", "15000"), out value))
                        value = 15000;
                    _plateCheckTimeout = value;
                }

                return _plateCheckTimeout.Value;
            }
        }
    }
}
