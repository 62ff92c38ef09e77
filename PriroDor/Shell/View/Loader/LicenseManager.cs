/*
 * Stores, reads and checks the device license, kept as three values (device ID, password, time
 * stamp) under the "PriroDor" registry key through RegistryHelper. GetLicense returns a license
 * only when all three are present and otherwise wipes the key and returns null. VerifyLicense and
 * UpdateLicense call SOAP services under NetworkManager.ServerUri: the first trades a device ID
 * and code for a password, and the second uses the stored credentials to obtain a new one. Reading
 * or verifying a device ID also copies it, upper-cased, into a "devicename" value that
 * SetMobiDeviceName maintains.
 */
using System;
using System.Net;
using System.Web.Services.Protocols;
using Android.Content;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Shell.Loader;
using Cybelor.PriroDor.Mobile.Shell.License;

namespace Cybelor.PriroDor.Mobile.Shell.View.Loader
{
    static class LicenseManager
    {
        /// <summary>
        /// An extension on Context that also syncs the "devicename" value as a side effect of
        /// reading.
        /// </summary>
        public static string GetDeviceID(this Context context)
        {
            var deviceId = RegistryHelper.GetRegistryKey<string>(context, "PriroDor", RegistryHelper.LicenseKey.DeviceID);
            SetMobiDeviceName(context, deviceId);
            return deviceId;
        }

        public static PriroDorLicense GetLicense()
        {
            DebugLog.WriteInfo("Retrieving License from Registry");

            var deviceId = RegistryHelper.GetRegistryKey<string>(StaticContext.Context, "PriroDor", RegistryHelper.LicenseKey.DeviceID);
            var password = RegistryHelper.GetRegistryKey<string>(StaticContext.Context, "PriroDor", RegistryHelper.LicenseKey.Password);
            var timeStamp = RegistryHelper.GetRegistryKey<long>(StaticContext.Context, "PriroDor", RegistryHelper.LicenseKey.TimeStamp);

            // A partial license counts as none: a missing ID or password, or a time stamp of 0,
            // wipes the whole key and the method returns null.
            if (string.IsNullOrEmpty(deviceId) || string.IsNullOrEmpty(password) || timeStamp == 0)
            {
                // The password is logged only as present or missing, never as its value.
                DebugLog.WriteInfo("License is not complete - DeviceID: {0}, Password: {1}, TimeStamp: {2}", deviceId, string.IsNullOrEmpty(password) ? "<missing>" : "<set>", timeStamp);
                return ClearLicense();
            }

            SetMobiDeviceName(StaticContext.Context, deviceId);
            return new PriroDorLicense(deviceId, password, timeStamp);
        }

        public static PriroDorLicense ClearLicense()
        {
            DebugLog.WriteInfo("Clearing license");
            // Every value under "PriroDor" is deleted, not just the three license values.
            RegistryHelper.DeleteAllRegistryValues(StaticContext.Context, "PriroDor");
            DebugLog.WriteInfo("License cleared");
            return null;
        }

        public static PriroDorLicense SetLicense(string deviceId, string password)
        {
           return SetLicense(StaticContext.Context, deviceId, password, DateTime.UtcNow.Ticks);
        }

        public static PriroDorLicense SetLicense(Context context, string deviceId, string password, long timeStamp)
        {
            DebugLog.WriteInfo("Setting license");
            DebugLog.WriteInfo("DeviceID: {0}", deviceId);
            DebugLog.WriteInfo("TimeStamp: {0}", timeStamp);

            // Each write call sits to the left of && ret, so all three writes run even after an
            // earlier one fails; ret ends true only if every write succeeded.
            bool ret = RegistryHelper.SetRegistryValue(context, "PriroDor", RegistryHelper.LicenseKey.DeviceID, deviceId);
            ret = RegistryHelper.SetRegistryValue(context, "PriroDor", RegistryHelper.LicenseKey.Password, password) && ret;
            ret = RegistryHelper.SetRegistryValue(context, "PriroDor", RegistryHelper.LicenseKey.TimeStamp, timeStamp) && ret;

            DebugLog.WriteInfo("License set");

            PriroDorLicense license = null;
            
            // On any failed write this returns null, but the writes that did succeed stay in the
            // registry.
            if (ret)
            {
                license = new PriroDorLicense(deviceId, password, timeStamp);
            }

            return license;
        }

        public static void SetMobiDeviceName(Context context, string deviceid)
        {
            if (string.IsNullOrEmpty(deviceid)) return;
            // The ID is upper-cased, so "ab12" and "AB12" compare equal here and "AB12" is what
            // gets stored.
            deviceid = deviceid.ToUpper();

            String currentDeviceName;

            // The value is only updated when it already exists; a missing value is taken to mean
            // the remote support software is absent, and nothing is written.
            if (RegistryHelper.TryGetRegistryValue(context, "PriroDor", "devicename", out currentDeviceName))
            {
                if (!currentDeviceName.Equals(deviceid))
                {
                    try
                    {
                        Cybelor.EvraRen.Utility.RegistryHelper.SetRegistryValue(context, "PriroDor", "devicename", deviceid);
                        DebugLog.WriteInfo("Remote support software device name changed from {0} to {1}", currentDeviceName, deviceid);
                    }
                    catch (Exception)
                    {
                        // A failed write is logged and swallowed, so reading a license never fails
                        // because of this step.
                        DebugLog.WriteInfo("Error saving remote support software device name of {0}", deviceid);
                    }
                }
            }
            else
            {
                DebugLog.WriteInfo("Remote support software not installed");
            }
        }

        public static string VerifyLicense(string deviceId, string validationCode)
        {
            try
            {
                DebugLog.WriteInfo("Verifying License");
                // Empty input returns null without contacting the server.
                if (string.IsNullOrEmpty(deviceId) || string.IsNullOrEmpty(validationCode)) return null;
                var uri = NetworkManager.ServerUri;
                // No separator is added between ServerUri and "OpenServices", so ServerUri needs
                // to end with one for the path to be well formed.
                string url = string.Format("{0}{1}/LicenseService.asmx", uri, "OpenServices");
                var webService = new LicenseService() { Url = url };
                string password = webService.VerifyDeviceAndCode(deviceId, validationCode);

                // A null result means the service rejected the pair; any non-null string is the
                // password to store.
                if (password == null)
                {
                    DebugLog.WriteInfo("License verification failed!");
                }
                else
                {
                    DebugLog.WriteInfo("License verified!");
                }

                return password;
            }
            catch (Exception ex)
            {
                // Every exception, including network and SOAP faults, is logged and turned into
                // null, so callers cannot tell a failure from a rejection.
                DebugLog.WriteException(ex);
                return null;
            }
        }

        public static string UpdateLicense(PriroDorLicense license)
        {
            if (license == null)
            {
                // Unlike VerifyLicense, this method catches nothing, so service and network
                // exceptions reach the caller.
                throw new ArgumentNullException("license", "License is required");
            }

            DebugLog.WriteInfo("Updating License");
            var uri = NetworkManager.ServerUri;

            string url = string.Format("{0}{1}/LoaderService.asmx", uri, "Services");
            var webService = new LoaderService() { Url = url };
            var cache = new CredentialCache();
            // The stored device ID and password are sent as Basic credentials for this URL only.
            cache.Add(new Uri(url), "Basic", new NetworkCredential(license.DeviceID, license.Password));
            webService.Credentials = cache;
            // The new password is returned but not written to the registry here.
            string password = webService.UpdatePassword();

            if (password == null)
            {
                DebugLog.WriteInfo("Failed to locate license to update");
            }
            else
            {
                DebugLog.WriteInfo("License updated!");
            }

            return password;
        }
    }
}
