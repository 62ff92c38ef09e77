using System;
using System.Globalization;

namespace Cybelor.EvraRen.Utility
{
  public static class DateHelper
  {
    #region Constants
    /// <summary>
    /// The formatting string.
    /// </summary>
		public const string FORMAT = "yyyy/MM/dd HH:mm:ss tt K";
    #endregion // Constants

    #region Public Methods
    /// <summary>
    /// Converts value to null, if value is Zero.
    /// </summary>
    public static DateTime? NullIfZero(DateTime source)
    {
      // 0 1/1/0001 12:00:00 AM
      if (source.Ticks == 0)
      {
        return null;
      }
      else
      {
        return source;
      }
    }

    /// <summary>
    /// If date is null, stuff in a Zero date.
    /// </summary>
    public static DateTime ZeroIfNull(DateTime? source)
    {
      if (!source.HasValue)
      {
        return new DateTime(0);
      }
      return source.Value;
    }

    /// <summary>
    /// Finds the earliest non zero date.
    /// </summary>
    public static DateTime EarliestNonZero(params DateTime[] dates)
    {
      DateTime output = DateTime.MaxValue;

      foreach (DateTime ss in dates)
      {
        if ((ss.Ticks != 0) && (ss < output))
        {
          output = ss;
        }
      }

      return output;
    }

    /// <summary>
    /// Format this value as a String.
    /// </summary>
    public static string ToDateTimeOffsetString(this DateTime? dateTime)
    {
      if (dateTime != null)
      {
        return dateTime.Value.ToUniversalTime().ToLocalTime().ToString(FORMAT, CultureInfo.InvariantCulture);
      }
      return "";
    }

    /// <summary>
    /// Format this value as a String.
    /// </summary>
    public static string ToDateTimeOffsetString(this DateTime dateTime)
    {
      return dateTime.ToUniversalTime().ToLocalTime().ToString(FORMAT, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Formats this value AKA if date is new DateTime(0), return null
    /// </summary>
    public static string ToZeroDateTimeOffsetString(this DateTime dateTime)
    {
      if (dateTime.Ticks == 0)
        return null;
      return ToDateTimeOffsetString(dateTime);
    }

    /// <summary>
    /// Parses a date time with offset from a string format.
    /// </summary>
    public static DateTime ParseDateTimeOffset(string dateString)
    {
      try
      {
        if (string.IsNullOrEmpty(dateString))
        {
          return new DateTime(0);
        }
        return DateTime.ParseExact(dateString, FORMAT, CultureInfo.InvariantCulture);
      }
      catch (FormatException)
      {
        return new DateTime(0);
      }
    }

    /// <summary>
    /// Parses a datetime with an offset.
    /// </summary>
    /// <exception cref="FormatException">When string is not in the expected format</exception>
    public static DateTime? ParseOffsetNullable(string dateString)
    {
      if (string.IsNullOrEmpty(dateString))
      {
        return null;
      }
      return DateTime.ParseExact(dateString, FORMAT, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Parses a datetime with an offset.
    /// </summary>
    public static bool TryParseOffsetNullable(string dateString, out DateTime? result)
    {
      try
      {
        result = ParseOffsetNullable(dateString);
        return true;
      }
      catch (Exception)
      {
        result = null;
        return false;
      }
    }

    /// <summary>
    /// Tries to parse the string into a date time.
    /// </summary>
    public static DateTime? TryParseDateTimeToLocal(this string dateTime)
    {
      try
      {
        if (string.IsNullOrEmpty(dateTime))
        {
          return null;
        }
        return DateTime.Parse(dateTime).ToLocalTime();
      }
      catch (Exception)
      {
      }
      return null;
    }

    /// <summary>
    /// Tries to parse the string into a date time.
    /// </summary>
    public static bool TryParseDateTime(string dateTime, ref DateTime? result)
    {
      try
      {
        if (string.IsNullOrEmpty(dateTime))
        {
          result = null;
          return false;
        }
        result = DateTime.Parse(dateTime);
        return true;
      }
      catch (Exception)
      {
      }
      result = null;
      return false;
    }
    #endregion // Public Methods
  }
}
