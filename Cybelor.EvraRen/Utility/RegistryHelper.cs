using System;
using Android.Content;

namespace Cybelor.EvraRen.Utility
{
  /// <summary>
  /// A key/value store per group, kept in the app's private files as SharedPreferences.
  /// </summary>
  public static class RegistryHelper
  {
    private const string LICENSE_GROUP = "PriroDor";

    public enum LicenseKey
    {
      DeviceID,
      Password,
      TimeStamp
    }

    private static ISharedPreferences Group(Context context, string group)
    {
      return context.GetSharedPreferences(group, FileCreationMode.Private);
    }

    public static T GetRegistryKey<T>(Context context, string group, LicenseKey key)
    {
      var prefs = Group(context, group);
      if (!prefs.Contains(key.ToString()))
      {
        return default(T);
      }

      if (typeof(T) == typeof(long))
      {
        return (T)(object)prefs.GetLong(key.ToString(), 0);
      }

      return (T)Convert.ChangeType(prefs.GetString(key.ToString(), null), typeof(T));
    }

    public static bool SetRegistryValue<T>(Context context, string group, LicenseKey key, T value)
    {
      return SetRegistryValue(context, group, key.ToString(), value);
    }

    public static bool SetRegistryValue<T>(Context context, string group, string key, T value)
    {
      var editor = Group(context, group).Edit();
      if (value is long)
      {
        editor.PutLong(key, (long)(object)value);
      }
      else
      {
        editor.PutString(key, Convert.ToString(value));
      }

      return editor.Commit();
    }

    public static bool TryGetRegistryValue(Context context, string group, string key, out string value)
    {
      var prefs = Group(context, group);
      value = prefs.Contains(key) ? prefs.GetString(key, null) : null;
      return value != null;
    }

    public static bool DeleteRegistryKey(Context context, string group, string key)
    {
      return Group(context, group).Edit().Remove(key).Commit();
    }

    public static bool DeleteAllRegistryValues(Context context, string group)
    {
      return Group(context, group).Edit().Clear().Commit();
    }

    /// <summary>
    /// The stored licence as { device id, password }.
    /// </summary>
    public static string[] GetLicense()
    {
      return new[]
        {
          GetRegistryKey<string>(StaticContext.Context, LICENSE_GROUP, LicenseKey.DeviceID),
          GetRegistryKey<string>(StaticContext.Context, LICENSE_GROUP, LicenseKey.Password)
        };
    }

    public static string GetDeviceID()
    {
      return GetRegistryKey<string>(StaticContext.Context, LICENSE_GROUP, LicenseKey.DeviceID);
    }
  }
}
