/*
 * Holds the device ID and password that NetworkManager sends as Basic credentials, plus a
 * timestamp rebuilt from a tick count.
 */
using System;

// ReSharper disable InconsistentNaming

namespace Cybelor.PriroDor.Mobile.Shell.View.Loader
{
    public class PriroDorLicense
    {
        public string DeviceID { get; set; }
        public string Password { get; set; }
        public DateTime TimeStampUTC { get; set; }


        /// <summary>
        /// long.Parse throws on a non-numeric or out-of-range string before the other constructor
        /// runs.
        /// </summary>
        public PriroDorLicense(string deviceId, string password, string ticks)
            : this(deviceId, password, long.Parse(ticks))
        {
        }

        public PriroDorLicense(string deviceId, string password, long ticks)
        {
            DeviceID = deviceId;
            Password = password;
            // Ticks are 100-nanosecond units, and the resulting DateTime has Kind Unspecified.
            TimeStampUTC = new DateTime(ticks);
        }
    }
}
