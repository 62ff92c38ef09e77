// Stand-in for Xamarin's Mono.Android: Android.OS, Android.Runtime, Android.Util, Android.Net, Android.Resource and empty namespaces.
using System;
using System.Collections.Generic;
using Android.Host;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public interface IBinder
    {
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public string GetString(string key) => Values.TryGetValue(key, out var value) ? value as string : null;

        public void PutString(string key, string value) => Values[key] = value;
    }

    public sealed class Message : Java.Lang.Object
    {
    }

    public sealed class Looper : Java.Lang.Object
    {
        internal Looper(Device device)
        {
            Device = device;
        }

        internal Device Device { get; }

        public static Looper MainLooper => Device.Current?.MainLooper;

        public static Looper MyLooper()
        {
            var device = Device.Current;
            return device != null && device.IsUiThread ? device.MainLooper : null;
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper;

        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action)
        {
            _looper.Device.Post(action);
            return true;
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.DataPath("sdcard"));
    }

    /// <summary>Xamarin's non-generic AsyncTask: DoInBackground on a worker thread, OnPostExecute on the UI thread.</summary>
    public abstract class AsyncTask : Java.Lang.Object
    {
        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms);

        protected virtual void OnPostExecute(Java.Lang.Object result)
        {
        }

        public AsyncTask Execute(params Java.Lang.Object[] varargs)
        {
            var device = Device.Current;
            device.StartBackground(() =>
            {
                var result = DoInBackground(varargs);
                return () => OnPostExecute(result);
            });
            return this;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Calls the running app's Resource.UpdateIdValues() once.</summary>
        public static void UpdateIdValues() => Device.Current?.Resources.UpdateIdValues();
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels => new Views.Display().Width;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        Uri(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public static Uri FromFile(Java.IO.File file) => new Uri(file.AbsolutePath);

        public override string ToString() => "file://" + Path;
    }
}

namespace Android
{
    public sealed class Resource
    {
        public sealed class Style
        {
            public const int TextAppearanceLarge = 16973890;
            public const int TextAppearanceSmallInverse = 16973897;
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        /// <summary>The system's resources: the metrics of the host's display.</summary>
        public static Resources System { get; } = new Resources();

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
    }
}
