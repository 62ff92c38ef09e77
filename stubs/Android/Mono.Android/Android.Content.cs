// Stand-in for Xamarin's Mono.Android: Android.Content and Android.Content.PM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";

        internal Device Device { get; set; } = Device.Current;

        public Context ApplicationContext => Device.Application;

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public Java.IO.File FilesDir => new Java.IO.File(Device.DataPath("files"));

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService: return new LayoutInflater(this);
                case InputMethodService: return Device.InputMethodManager;
                case LocationService: return Device.LocationManager;
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => Device.StartActivity(intent, null, 0);

        public virtual void StartService(Intent service) => Device.StartService(service);

        public virtual bool StopService(Intent service) => Device.StopService(service);

        public virtual void SendBroadcast(Intent intent)
        {
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Device.GetSharedPreferences(name);
    }

    public enum FileCreationMode
    {
        Private = 0,
        WorldReadable = 1,
        WorldWriteable = 2,
        Append = 32768
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        internal Type Component { get; private set; }

        internal Android.Net.Uri Data { get; private set; }

        internal string DataType { get; private set; }

        public string Action { get; set; }

        public Bundle Extras { get; } = new Bundle();

        public Intent PutExtra(string name, string value)
        {
            Extras.Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            Extras.Values[name] = value;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            DataType = type;
            return this;
        }

        public Intent SetClass(Context packageContext, Type type)
        {
            Component = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags) => this;
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 268435456
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Label { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public interface IDialogInterface
    {
        void Cancel();

        void Dismiss();
    }

    public interface IDialogInterfaceOnKeyListener
    {
        bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }

        bool Contains(string key);

        string GetString(string key, string defValue);

        long GetLong(string key, long defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutLong(string key, long value);

        ISharedPreferencesEditor Remove(string key);

        ISharedPreferencesEditor Clear();

        bool Commit();
    }

    /// <summary>One XML file per name under &lt;data&gt;/shared_prefs/, in Android's format.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string _path;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public SharedPreferences(string path)
        {
            _path = path;
            if (!File.Exists(path))
                return;
            foreach (var element in XDocument.Load(path).Root.Elements())
            {
                var key = (string)element.Attribute("name");
                if (element.Name == "long")
                    _values[key] = long.Parse((string)element.Attribute("value"));
                else
                    _values[key] = element.Value;
            }
        }

        public IDictionary<string, object> All
        {
            get { lock (_values) return new Dictionary<string, object>(_values); }
        }

        public bool Contains(string key)
        {
            lock (_values) return _values.ContainsKey(key);
        }

        public string GetString(string key, string defValue)
        {
            lock (_values) return _values.TryGetValue(key, out var value) ? (string)value : defValue;
        }

        public long GetLong(string key, long defValue)
        {
            lock (_values) return _values.TryGetValue(key, out var value) ? (long)value : defValue;
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _owner;
            readonly List<Action<Dictionary<string, object>>> _changes = new List<Action<Dictionary<string, object>>>();
            bool _clear;

            public Editor(SharedPreferences owner)
            {
                _owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Change(v => v[key] = value);

            public ISharedPreferencesEditor PutLong(string key, long value) => Change(v => v[key] = value);

            public ISharedPreferencesEditor Remove(string key) => Change(v => v.Remove(key));

            public ISharedPreferencesEditor Clear()
            {
                _clear = true;
                return this;
            }

            ISharedPreferencesEditor Change(Action<Dictionary<string, object>> change)
            {
                _changes.Add(change);
                return this;
            }

            public bool Commit()
            {
                lock (_owner._values)
                {
                    if (_clear)
                        _owner._values.Clear();
                    _changes.ForEach(change => change(_owner._values));
                    var map = new XElement("map", _owner._values.Select(pair => pair.Value is long number
                        ? new XElement("long", new XAttribute("name", pair.Key), new XAttribute("value", number))
                        : new XElement("string", new XAttribute("name", pair.Key), pair.Value)));
                    var settings = new System.Xml.XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false), Indent = true };
                    using (var writer = System.Xml.XmlWriter.Create(_owner._path, settings))
                        new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(writer);
                }
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Landscape = 0,
        Portrait = 1,
        SensorPortrait = 7
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128
    }

    public class PackageManager : Java.Lang.Object
    {
        public bool HasSystemFeature(string name) => true;
    }
}
