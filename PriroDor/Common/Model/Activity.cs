/*
 * Records user activity. Add builds an ActivityDC from the activity type and at most one payload
 * value, adds the current location, the GPS position, the user and the local time, and appends the
 * record to the registered ActivityProxy. The shorter overloads each supply a single payload: an
 * int, a Guid or a string.
 */
using System;
using System.Collections.Generic;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;


namespace Cybelor.PriroDor.Mobile.Common.Model
{
  public class Activity
  {
    public static void Add(ActivityType actType, long? intData, Guid? guidData, string stringData) {
      ActivityDC dc = new ActivityDC();

      dc.ActivityTypeID = (int)actType;
      // Missing payloads are stored as 0 and Guid.Empty, because the record's fields are not
      // nullable.
      dc.Int64Data = intData == null ? 0 : intData.GetValueOrDefault();
      dc.GuidData = guidData == null ? Guid.Empty : guidData.GetValueOrDefault();
      dc.StringData = stringData;
      // For the three inventory activity types, guidData is the location id. Calling these without
      // a Guid makes .Value throw InvalidOperationException.
      if (actType == ActivityType.InventoryCommitted ||
          actType == ActivityType.InventoryStarted ||
          actType == ActivityType.InventoryEnded) {
          dc.LocationID = guidData.Value;
      } else if (Location.Current != null) {
        dc.LocationID = Location.Current.LocationID;
      }

      GpsProxy gpsProxy = Facade.Instance.RetrieveProxy<GpsProxy>();
      // Coordinates are filled only when a GPS proxy has a position; otherwise they stay 0.
      if (gpsProxy != null && gpsProxy.Position != null) {
        dc.GPSLatitude = (decimal)gpsProxy.Position.Latitude;
        dc.GPSLongitude = (decimal)gpsProxy.Position.Longitude;
      }
      // For UserLogon, guidData is the user id, so a Guid payload is required here as well.
      if (actType == ActivityType.UserLogon) {
        dc.UserID = guidData.Value;
      } else if (User.Current != null) {
        dc.UserID = User.Current.UserID;
      }
      dc.When = DateTime.Now;
      // If no ActivityProxy is registered, the record is built and then dropped.
      if (Current() != null) {
        Current().Add(dc);
      }
    }

    public static void Add(ActivityType actType) {
      Add(actType, null, null, null);
    }

    public static void Add(ActivityType actType, long data) {
      Add(actType, data, null, null);
    }

    public static void Add(ActivityType actType, Guid data) {
      Add(actType, null, data, null);
    }

    public static void Add(ActivityType actType, string data) {
      Add(actType, null, null, data);
    }

    /// <summary>
    /// Returns null when no ActivityProxy is registered with the facade.
    /// </summary>
    public static ActivityProxy Current() {
      return Facade.Instance.RetrieveProxy<ActivityProxy>();
    }
  }
}
