using System;
using System.IO;
using Android.Locations;
using Cybelor.EvraRen.Gps;
using Cybelor.EvraRen.Utility;
using Xunit;

namespace PriroDor.Tests
{
    public class GpsAndUtilityTests
    {
        // The ping sends gps-lat/gps-lon only for valid coordinates, and the GPS log stores them (NetworkProxy, GpsProxy).
        [Fact]
        public void AFixGivesValidCoordinatesAndNoFixGivesNone()
        {
            var fix = new GpsPosition(new Location("gps") { Latitude = 45.8, Longitude = 15.97 });
            Assert.True(fix.LatitudeValid && fix.LongitudeValid);
            Assert.Equal(45.8, fix.Latitude);
            Assert.Equal(15.97, fix.Longitude);

            var none = new GpsPosition(null);
            Assert.False(none.LatitudeValid || none.LongitudeValid);
        }

        // NetworkProxy sets the clock to the server's time, then logs a clock failure if GetSystemTime is a minute off.
        [Fact]
        public void TheClockReadsWhatWasSet()
        {
            var serverTime = DateTime.Now.AddHours(-3);
            try
            {
                APIHelper.SetSystemTime(serverTime);
                Assert.True(Math.Abs((serverTime - APIHelper.GetSystemTime()).TotalSeconds) < 5);
            }
            finally
            {
                APIHelper.SetSystemTime(DateTime.Now);
            }
        }

        // EnterIssueNoticeCommand refuses a notice when the data folder's volume has under 1 MB free.
        [Fact]
        public void FreeSpaceIsThatOfTheDataFoldersVolume()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                Assert.True(MemoryUtils.GetDiskFreeSpace(folder).FreeBytesAvailable > 1048576L);
            }
            finally
            {
                Directory.Delete(folder);
            }
        }
    }
}
