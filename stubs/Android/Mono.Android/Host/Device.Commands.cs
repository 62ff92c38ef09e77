// Stand-in for Xamarin's Mono.Android: the device's text driver (tap, hold, text, item, menu, dialog, back, gps, photo, touch, key, screen, quit).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Locations;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public sealed partial class Device
    {
        void Execute(string line)
        {
            if (line.Length == 0)
                return;
            var parts = line.Split(new[] { ' ' }, 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            var args = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "tap":
                    FindView<View>(rest, typeof(Button))?.PerformClick();
                    break;
                case "hold":
                    FindView<View>(rest, typeof(Button))?.PerformLongClick();
                    break;
                case "text":
                    var textView = args.Length > 0 ? FindView<TextView>(args[0], typeof(EditText)) : null;
                    if (textView != null)
                        textView.Text = args.Length > 1 ? args[1] : "";
                    break;
                case "item":
                    Item(args);
                    break;
                case "menu":
                    Menu(rest);
                    break;
                case "dialog":
                    PressDialogButton(rest);
                    break;
                case "back":
                    Back();
                    break;
                case "gps":
                    Gps(args);
                    break;
                case "photo":
                    Photo(rest);
                    break;
                case "touch":
                    Touch(args);
                    break;
                case "key":
                    foreach (var c in rest)
                        foreach (var action in new[] { KeyEventActions.Down, KeyEventActions.Up })
                            TopActivity?.DispatchKeyEvent(new KeyEvent(action, c));
                    break;
                case "screen":
                    Screen();
                    break;
                case "quit":
                    Stop();
                    break;
                default:
                    Print("[error] unknown command: " + line);
                    break;
            }
        }

        /// <summary>The open dialog's views if one is open, else the top activity's.</summary>
        ViewGroup TopWindow => TopDialog?.Content ?? TopActivity?.Content;

        /// <summary>ID is a Resource.Id name, or #N: the N-th (0-based) view of type <paramref name="numbered"/> in the top window.</summary>
        T FindView<T>(string id, Type numbered) where T : View
        {
            var window = TopWindow;
            if (window == null)
            {
                Print("[error] no activity is showing");
                return null;
            }
            View view;
            if (id.StartsWith("#"))
            {
                var views = window.Descendants().Where(numbered.IsInstanceOfType).ToList();
                view = int.TryParse(id.Substring(1), out var n) && n >= 0 && n < views.Count ? views[n] : null;
                if (view == null)
                {
                    Print($"[error] no {numbered.Name} {id}: the top window has {views.Count}");
                    return null;
                }
            }
            else
            {
                if (!Resources.HasId(id))
                {
                    Print("[error] unknown id: " + id);
                    return null;
                }
                view = window.FindViewById(Resources.Id("Id", id));
                if (view == null)
                {
                    Print("[error] no view " + id + " in the top window");
                    return null;
                }
            }
            if (view.Visibility != ViewStates.Visible)
            {
                Print("[error] " + id + " is not visible");
                return null;
            }
            if (!(view is T))
            {
                Print($"[error] {id} is a {view.GetType().Name}, not a {typeof(T).Name}");
                return null;
            }
            return (T)view;
        }

        void Item(string[] args)
        {
            var list = args.Length > 1 ? FindView<AdapterView>(args[0], typeof(AdapterView)) : null;
            if (list == null)
            {
                if (args.Length < 2)
                    Print("[error] usage: item ID N");
                return;
            }
            var count = list.RawAdapter?.Count ?? 0;
            if (!int.TryParse(args[1], out var position) || position < 0 || position >= count)
            {
                Print($"[error] {args[0]} has no row {args[1]} (it has {count})");
                return;
            }
            list.PerformItemClick(position);
        }

        void Menu(string id)
        {
            var activity = TopActivity;
            if (activity == null || TopDialog != null)
            {
                Print("[error] no options menu: " + (activity == null ? "no activity" : "a dialog is open"));
                return;
            }
            if (activity.OptionsMenu == null)
            {
                var menu = new Android.Views.Menu();
                if (activity.OnCreateOptionsMenu(menu))
                    activity.OptionsMenu = menu;
            }
            if (activity.OptionsMenu == null || !activity.OnPrepareOptionsMenu(activity.OptionsMenu))
            {
                Print("[error] " + activity.GetType().Name + " shows no options menu");
                return;
            }
            var item = activity.OptionsMenu.Items.FirstOrDefault(i => i.GroupId == 0 && Resources.HasId(id) && i.ItemId == Resources.Id("Id", id) || i.GroupId != 0 && i.Title == id);
            if (item == null || !item.Visible)
            {
                Print("[error] no menu item " + id + "; the menu has: "
                      + string.Join(", ", activity.OptionsMenu.Items.Where(i => i.Visible).Select(i => i.GroupId == 0 ? Resources.Name("Id", i.ItemId) : i.Title)));
                return;
            }
            activity.OnOptionsItemSelected(item);
        }

        void PressDialogButton(string text)
        {
            if (!(TopDialog is AlertDialog dialog))
            {
                Print("[error] no dialog is open");
                return;
            }
            var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b.Button.Text, text, StringComparison.OrdinalIgnoreCase));
            if (button.Button == null)
            {
                Print("[error] the dialog has no button " + text);
                return;
            }
            dialog.Press(button.Which, button.Button, button.Handler);
        }

        void Back()
        {
            var dialog = TopDialog;
            if (dialog != null)
            {
                var listener = dialog.KeyListener;
                var handled = listener != null
                              && listener.OnKey(dialog, Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back))
                              | listener.OnKey(dialog, Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back));
                if (!handled)
                    dialog.Cancel();
                return;
            }
            lock (_dialogs)
                if (_dialogs.Any())
                    return;
            TopActivity?.OnBackPressed();
        }

        void Gps(string[] args)
        {
            var values = string.Join(" ", args).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 2 || !double.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                || !double.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
            {
                Print("[error] usage: gps LAT LON");
                return;
            }
            var location = new Location(LocationManager.GpsProvider)
            {
                Latitude = lat,
                Longitude = lon,
                Accuracy = 5,
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
            LocationManager.LastLocation = location;
            ILocationListener[] listeners;
            lock (LocationManager.Listeners)
                listeners = LocationManager.Listeners.ToArray();
            foreach (var listener in listeners)
                listener.OnLocationChanged(location);
        }

        void Photo(string file)
        {
            if (!File.Exists(file))
            {
                Print("[error] no such file: " + file);
                return;
            }
            _photo = File.ReadAllBytes(file);
            foreach (var camera in Cameras.ToList())
                camera.DeliverFrame(_photo);
        }

        void Touch(string[] args)
        {
            var values = string.Join(" ", args).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 2 || !float.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                || !float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
            {
                Print("[error] usage: touch X Y");
                return;
            }
            var activity = TopActivity;
            activity?.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x, y));
            activity?.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x, y));
        }

        void Screen()
        {
            var activity = TopActivity;
            Print("[screen] " + (activity?.GetType().FullName ?? "(no activity)"));
            lock (_dialogs)
                foreach (var progress in _dialogs.OfType<ProgressDialog>())
                    Print(progress.Describe());
            var dialog = TopDialog;
            if (dialog != null)
                Print(dialog.Describe());
            var window = TopWindow;
            if (window != null)
                foreach (var child in window.Children.ToList())
                    PrintView(child, 0);
            var drawn = activity?.ToString();
            if (dialog == null && drawn != null && drawn != activity.GetType().FullName)
                foreach (var line in drawn.Split('\n'))
                    Print(line);
        }

        void PrintView(View view, int depth)
        {
            var indent = new string(' ', depth * 2);
            var id = view.Id == 0 ? "-" : Resources.Name("Id", view.Id) ?? "-";
            var text = view is TextView textView ? " " + textView.Text + (textView.Error == null ? "" : " (error: " + textView.Error + ")") : "";
            var state = view.Visibility == ViewStates.Visible ? "" : " (" + view.Visibility.ToString().ToLowerInvariant() + ")";
            Print($"{indent}{id} {view.GetType().Name}{text}{state}".TrimEnd());
            if (view is AdapterView list && list.RawAdapter != null)
            {
                for (var i = 0; i < list.RawAdapter.Count; i++)
                    Print($"{indent}  [{i}] {RowText(list.RawAdapter.GetView(i, null, list))}");
            }
            else if (view is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                    PrintView(child, depth + 1);
            }
        }

        static string RowText(View row) =>
            row == null ? "" : string.Join(" | ", row.Descendants().OfType<TextView>().Select(t => t.Text).Where(t => t.Length > 0));
    }
}
