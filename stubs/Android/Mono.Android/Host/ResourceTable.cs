// Stand-in for Xamarin's Mono.Android: the app's resources (embedded Resources/layout, menu, values) and its Resource ids.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    /// <summary>
    /// Maps the app's Resource ids to names (through the nested Id/Layout/Menu/String classes of its Resource classes)
    /// and builds views and menus from the XML embedded as Resources/layout/NAME.axml, Resources/menu/NAME.xml.
    /// </summary>
    internal sealed class ResourceTable
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly Assembly _app;
        readonly Type _main;
        readonly Dictionary<string, Dictionary<string, int>> _ids = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<string, Dictionary<int, string>> _names = new Dictionary<string, Dictionary<int, string>>();
        Dictionary<string, string> _strings;
        int _nextId = 0x7f7f0000;
        bool _updating;
        bool _updated;

        public ResourceTable(Assembly app, Type launcher)
        {
            _app = app;
            var candidates = Types(app).Where(t => t.Name == "Resource" && t.IsClass).ToList();
            _main = candidates.Where(t => t.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static) != null)
                        .OrderByDescending(t => launcher.Namespace != null && launcher.Namespace.StartsWith(t.Namespace ?? "")).FirstOrDefault()
                    ?? candidates.FirstOrDefault(t => t.Namespace == launcher.Namespace) ?? candidates.FirstOrDefault();
        }

        /// <summary>Calls the app's Resource.UpdateIdValues() once (Resource static constructors call back here).</summary>
        public void UpdateIdValues()
        {
            lock (this)
            {
                if (_updating || _updated)
                    return;
                _updating = true;
            }
            try
            {
                _main?.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, null);
            }
            finally
            {
                lock (this)
                {
                    _updating = false;
                    _updated = true;
                }
            }
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        IEnumerable<Assembly> Assemblies() =>
            new[] { _app }.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != _app && !a.IsDynamic
                && !a.GetName().Name.StartsWith("System") && a.GetName().Name != "mscorlib" && a.GetName().Name != "Mono.Android"));

        void Load()
        {
            if (_strings != null)
                return;
            UpdateIdValues();
            var classes = new[] { _main }.Where(t => t != null)
                .Concat(Assemblies().SelectMany(Types).Where(t => t.Name == "Resource" && t.IsClass && t != _main));
            foreach (var resource in classes)
            foreach (var kind in resource.GetNestedTypes())
            {
                if (!_ids.ContainsKey(kind.Name))
                {
                    _ids[kind.Name] = new Dictionary<string, int>();
                    _names[kind.Name] = new Dictionary<int, string>();
                }
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var value = field.IsLiteral ? (int)field.GetRawConstantValue() : (int)field.GetValue(null);
                    if (!_ids[kind.Name].ContainsKey(field.Name))
                        _ids[kind.Name][field.Name] = value;
                    if (!_names[kind.Name].ContainsKey(value))
                        _names[kind.Name][value] = field.Name;
                }
            }
            _strings = new Dictionary<string, string>();
            foreach (var document in Assemblies().Select(a => Xml(a, "Resources/values/strings.xml")).Where(d => d != null))
            foreach (var element in document.Root.Elements("string"))
            {
                var name = (string)element.Attribute("name");
                if (!_strings.ContainsKey(name))
                    _strings[name] = element.Value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
            }
        }

        /// <summary>The name of resource <paramref name="id"/> of a kind (Id, Layout, Menu, String), or null.</summary>
        public string Name(string kind, int id)
        {
            lock (this)
            {
                Load();
                return _names.TryGetValue(kind, out var names) && names.TryGetValue(id, out var name) ? name : null;
            }
        }

        /// <summary>The id of a named resource; a name no Resource class has gets a new id.</summary>
        public int Id(string kind, string name)
        {
            lock (this)
            {
                Load();
                if (!_ids.ContainsKey(kind))
                {
                    _ids[kind] = new Dictionary<string, int>();
                    _names[kind] = new Dictionary<int, string>();
                }
                if (!_ids[kind].TryGetValue(name, out var id))
                {
                    _ids[kind][name] = id = _nextId++;
                    _names[kind][id] = name;
                }
                return id;
            }
        }

        public bool HasId(string name)
        {
            lock (this)
            {
                Load();
                return _ids.TryGetValue("Id", out var ids) && ids.ContainsKey(name);
            }
        }

        public string String(string value)
        {
            if (value == null || !value.StartsWith("@string/"))
                return value;
            lock (this)
            {
                Load();
                return _strings.TryGetValue(value.Substring(8), out var text) ? text : value;
            }
        }

        static XDocument Xml(Assembly assembly, params string[] names)
        {
            string[] resources;
            try
            {
                resources = assembly.GetManifestResourceNames();
            }
            catch (NotSupportedException)
            {
                return null;
            }
            var match = resources.FirstOrDefault(r => names.Any(n => string.Equals(r.Replace('\\', '/'), n, StringComparison.OrdinalIgnoreCase)));
            if (match == null)
                return null;
            using (var stream = assembly.GetManifestResourceStream(match))
                return XDocument.Load(stream);
        }

        XDocument Resource(string folder, int id, string kind, params string[] extensions)
        {
            var name = Name(kind, id) ?? throw new InvalidOperationException($"Resource ID #0x{id:x} is not a {kind.ToLowerInvariant()} of {_app.GetName().Name}");
            var paths = extensions.Select(e => $"Resources/{folder}/{name}.{e}").ToArray();
            return Assemblies().Select(a => Xml(a, paths)).FirstOrDefault(d => d != null)
                   ?? throw new InvalidOperationException($"{paths[0]} is not embedded in {_app.GetName().Name}");
        }

        public View InflateLayout(Context context, int layout, ViewGroup root, bool attachToRoot)
        {
            var document = Resource("layout", layout, "Layout", "axml", "xml");
            if (document.Root.Name.LocalName == "merge")
            {
                foreach (var child in document.Root.Elements())
                    root.AddView(Build(context, child));
                return root;
            }
            var view = Build(context, document.Root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        public void InflateMenu(int menu, Menu target)
        {
            foreach (var item in Resource("menu", menu, "Menu", "xml").Root.Descendants("item"))
            {
                target.Items.Add(new Android.Views.MenuItem
                {
                    ItemId = IdOf(item),
                    Title = String((string)item.Attribute(AndroidNs + "title")),
                    Visible = (string)item.Attribute(AndroidNs + "visible") != "false"
                });
            }
        }

        int IdOf(XElement element)
        {
            var value = (string)element.Attribute(AndroidNs + "id");
            return value == null ? 0 : Id("Id", value.Substring(value.IndexOf('/') + 1));
        }

        View Build(Context context, XElement element)
        {
            var tag = element.Name.LocalName;
            View view;
            if (tag == "include")
            {
                var layout = (string)element.Attribute("layout");
                view = InflateLayout(context, Id("Layout", layout.Substring(layout.IndexOf('/') + 1)), null, false);
            }
            else
            {
                var type = ViewType(tag, element.HasElements);
                var attributes = new XmlAttributeSet(element);
                view = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }) != null
                    ? (View)Activator.CreateInstance(type, context, attributes)
                    : (View)Activator.CreateInstance(type, context);
            }
            if (element.Attribute(AndroidNs + "id") != null)
                view.Id = IdOf(element);
            var text = (string)element.Attribute(AndroidNs + "text");
            if (text != null && view is TextView textView)
                textView.Text = String(text);
            switch ((string)element.Attribute(AndroidNs + "visibility"))
            {
                case "invisible": view.Visibility = ViewStates.Invisible; break;
                case "gone": view.Visibility = ViewStates.Gone; break;
            }
            if (view is LinearLayout linear && (string)element.Attribute(AndroidNs + "orientation") == "vertical")
                linear.Orientation = Orientation.Vertical;
            if (tag != "include" && view is ViewGroup group && !(view is AdapterView))
                foreach (var child in element.Elements().Where(e => e.Name.LocalName != "requestFocus"))
                    group.AddView(Build(context, child));
            return view;
        }

        Type ViewType(string tag, bool hasChildren)
        {
            if (tag.Contains('.'))
                return Assemblies().Concat(new[] { typeof(View).Assembly }).Select(a => a.GetType(tag)).FirstOrDefault(t => t != null)
                       ?? throw new InvalidOperationException("Unknown view type " + tag);
            var assembly = typeof(View).Assembly;
            var type = assembly.GetType("Android.Widget." + tag) ?? assembly.GetType("Android.Views." + tag);
            if (type != null && !type.IsAbstract)
                return type;
            switch (tag)
            {
                case "CheckBox":
                case "RadioButton":
                case "Switch":
                    return typeof(CompoundButton);
                default:
                    return hasChildren ? typeof(LinearLayout) : typeof(View);
            }
        }

        sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
        {
            public XmlAttributeSet(XElement element)
            {
                Element = element;
            }

            public XElement Element { get; }
        }
    }
}
