// Stand-in for Xamarin's Mono.Android: the headless device that runs the app (activities, one UI thread, dialogs, devices).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Host
{
    /// <summary>
    /// A headless Android device: one UI thread with a queue, an activity back stack, open dialogs, services,
    /// and the text driver (<see cref="Run"/>). Used by AndroidHost.exe and in-process by tests.
    /// </summary>
    public sealed partial class Device : IDisposable
    {
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly Thread _uiThread;
        readonly List<string> _lines = new List<string>();
        readonly List<Activity> _activities = new List<Activity>();
        readonly List<Dialog> _dialogs = new List<Dialog>();
        readonly Dictionary<Type, Service> _services = new Dictionary<Type, Service>();
        readonly Dictionary<string, SharedPreferences> _preferences = new Dictionary<string, SharedPreferences>();
        StringBuilder _capture;
        bool _busy;
        bool _stopped;
        int _background;
        DateTime _lastWork = DateTime.UtcNow;
        byte[] _photo;

        Device(Assembly app, Type launcher)
        {
            App = app;
            Current = this;
            MainLooper = new Looper(this);
            Resources = new ResourceTable(app, launcher);
            Application = new Application();
            LocationManager = new LocationManager();
            _uiThread = new Thread(Loop) { IsBackground = true, Name = "android-ui" };
            _uiThread.Start();
        }

        /// <summary>The device started last.</summary>
        public static Device Current { get; private set; }

        public Assembly App { get; }

        /// <summary>Where printed lines go (they are also kept in <see cref="Lines"/>).</summary>
        public TextWriter Out { get; set; } = Console.Out;

        /// <summary>Longest wait for idle.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>How long the device must stay quiet to count as idle.</summary>
        public TimeSpan SettleTime { get; set; } = TimeSpan.FromMilliseconds(100);

        /// <summary>When set (AndroidHost.exe), JavaSystem.Exit ends the process.</summary>
        public bool ExitProcess { get; set; }

        /// <summary>The code passed to JavaSystem.Exit, once the app has exited.</summary>
        public int? ExitCode { get; private set; }

        public bool HasExited => _stopped;

        public string[] Lines
        {
            get { lock (_lines) return _lines.ToArray(); }
        }

        public Activity TopActivity
        {
            get { lock (_activities) return _activities.LastOrDefault(); }
        }

        public Activity[] Activities
        {
            get { lock (_activities) return _activities.ToArray(); }
        }

        public Dialog TopDialog
        {
            get { lock (_dialogs) return _dialogs.LastOrDefault(d => !(d is ProgressDialog)); }
        }

        internal Looper MainLooper { get; }
        internal ResourceTable Resources { get; }
        internal Application Application { get; }
        internal LocationManager LocationManager { get; }
        internal InputMethodManager InputMethodManager { get; } = new InputMethodManager();
        internal IWindowManager WindowManager { get; } = new WindowManagerImpl();
        internal List<Camera> Cameras { get; } = new List<Camera>();
        internal bool IsUiThread => Thread.CurrentThread == _uiThread;

        /// <summary>Starts the app's [Activity(MainLauncher = true)] activity and waits until the device is idle.</summary>
        public static Device Start(Assembly app)
        {
            var launcher = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                           ?? throw new InvalidOperationException("No [Activity(MainLauncher = true)] in " + app.GetName().Name);
            return Start(launcher);
        }

        public static Device Start(Type launcher)
        {
            Current?.Stop();
            var device = new Device(launcher.Assembly, launcher);
            device.Post(() =>
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
                device.StartActivity(new Intent(device.Application, launcher), null, 0);
            });
            device.WaitIdle();
            return device;
        }

        /// <summary>Runs one driver command on the UI thread, waits for idle and returns what was printed meanwhile.</summary>
        public string Run(string commandLine)
        {
            var capture = new StringBuilder();
            lock (_lines)
                _capture = capture;
            if (_stopped)
                Print("[error] the app has exited");
            else
            {
                Post(() => Execute(commandLine.Trim()));
                WaitIdle();
            }
            lock (_lines)
            {
                _capture = null;
                return capture.ToString();
            }
        }

        /// <summary>Waits until the UI queue is empty and no background task is in flight, for <see cref="SettleTime"/>.</summary>
        public void WaitIdle()
        {
            if (IsUiThread)
                return;
            var deadline = DateTime.UtcNow + Timeout;
            lock (_queue)
            {
                while (!_stopped)
                {
                    var now = DateTime.UtcNow;
                    if (_queue.Count == 0 && !_busy && _background == 0 && now - _lastWork >= SettleTime)
                        return;
                    if (now > deadline)
                    {
                        Monitor.Exit(_queue);
                        try { Print("[timeout] the device did not become idle"); }
                        finally { Monitor.Enter(_queue); }
                        return;
                    }
                    Monitor.Wait(_queue, 10);
                }
            }
        }

        public void Print(string line)
        {
            lock (_lines)
            {
                _lines.Add(line);
                _capture?.AppendLine(line);
                Out.WriteLine(line);
                Out.Flush();
            }
        }

        /// <summary>Queues work on the UI thread.</summary>
        public void Post(Action action)
        {
            lock (_queue)
            {
                _queue.Enqueue(action);
                _lastWork = DateTime.UtcNow;
                Monitor.PulseAll(_queue);
            }
        }

        internal void RunOnUi(Action action)
        {
            if (IsUiThread)
                action();
            else
                Post(action);
        }

        /// <summary>Runs work on a worker thread; the action it returns is then posted to the UI thread.</summary>
        internal void StartBackground(Func<Action> work)
        {
            lock (_queue)
                _background++;
            new Thread(() =>
            {
                Action after = null;
                try
                {
                    after = work();
                }
                catch (ThreadAbortException)
                {
                    Thread.ResetAbort();
                }
                catch (Exception ex)
                {
                    Crash(ex);
                }
                lock (_queue)
                {
                    if (after != null)
                        _queue.Enqueue(after);
                    _background--;
                    _lastWork = DateTime.UtcNow;
                    Monitor.PulseAll(_queue);
                }
            }) { IsBackground = true, Name = "android-async" }.Start();
        }

        void Loop()
        {
            while (true)
            {
                Action action;
                lock (_queue)
                {
                    while (_queue.Count == 0 && !_stopped)
                        Monitor.Wait(_queue);
                    if (_stopped)
                        return;
                    action = _queue.Dequeue();
                    _busy = true;
                }
                try
                {
                    action();
                }
                catch (ThreadAbortException)
                {
                    if (_stopped)
                        return;
                    Thread.ResetAbort();
                }
                catch (Exception ex)
                {
                    Crash(ex);
                }
                finally
                {
                    lock (_queue)
                    {
                        _busy = false;
                        _lastWork = DateTime.UtcNow;
                        Monitor.PulseAll(_queue);
                    }
                }
            }
        }

        void Crash(Exception ex)
        {
            Print("[crash] " + ex);
            try
            {
                Java.Lang.Thread.DefaultUncaughtExceptionHandler?.UncaughtException(new Java.Lang.Thread(), new Java.Lang.Throwable(ex.Message, ex));
            }
            catch (Exception handlerError)
            {
                Print("[crash] " + handlerError);
            }
        }

        /// <summary>JavaSystem.Exit: records the code, prints "[exit] code", stops the device; does not return on device threads.</summary>
        internal void Exit(int code)
        {
            ExitCode = code;
            Print("[exit] " + code);
            if (ExitProcess)
            {
                Out.Flush();
                System.Environment.Exit(code);
            }
            Stop();
            var name = Thread.CurrentThread.Name;
            if (name == "android-ui" || name == "android-async")
                Thread.CurrentThread.Abort();
        }

        /// <summary>Stops the UI thread; nothing more runs on this device.</summary>
        public void Stop()
        {
            lock (_queue)
            {
                _stopped = true;
                _queue.Clear();
                Monitor.PulseAll(_queue);
            }
        }

        public void Dispose() => Stop();

        /// <summary>&lt;data&gt;/sub (created): env ANDROID_HOST_DATA, default ./android-data.</summary>
        public static string DataPath(string sub)
        {
            var root = System.Environment.GetEnvironmentVariable("ANDROID_HOST_DATA");
            var path = Path.GetFullPath(Path.Combine(string.IsNullOrEmpty(root) ? "android-data" : root, sub));
            Directory.CreateDirectory(path);
            return path;
        }

        internal ISharedPreferences GetSharedPreferences(string name)
        {
            lock (_preferences)
            {
                if (!_preferences.TryGetValue(name, out var preferences))
                    _preferences[name] = preferences = new SharedPreferences(Path.Combine(DataPath("shared_prefs"), name + ".xml"));
                return preferences;
            }
        }

        // ---- activities and services ----

        internal void StartActivity(Intent intent, Activity caller, int requestCode)
        {
            Post(() =>
            {
                if (intent.Component == null)
                {
                    if (intent.Action == "android.media.action.IMAGE_CAPTURE" && caller != null)
                        CapturePicture(intent, caller, requestCode);
                    else
                        Print("[intent] " + intent.Action + " " + intent.Data + " " + intent.DataType);
                    return;
                }
                var activity = (Activity)Activator.CreateInstance(intent.Component, true);
                activity.Intent = intent;
                activity.Caller = caller;
                activity.RequestCode = requestCode;
                var below = TopActivity;
                below?.Pause();
                lock (_activities)
                    _activities.Add(activity);
                activity.Create(null);
                activity.Start();
                Resume(activity);
                below?.Stop();
            });
        }

        void Resume(Activity activity)
        {
            activity.Resume();
            if (TopActivity == activity)
                foreach (var surface in activity.Content.Descendants().OfType<SurfaceView>())
                    surface.SurfaceHolder.Create();
        }

        internal void FinishActivity(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            Post(() =>
            {
                bool wasTop;
                lock (_activities)
                {
                    wasTop = _activities.LastOrDefault() == activity;
                    _activities.Remove(activity);
                }
                if (wasTop)
                    activity.Pause();
                foreach (var surface in activity.Content.Descendants().OfType<SurfaceView>())
                    surface.SurfaceHolder.Destroy();
                lock (_dialogs)
                    _dialogs.RemoveAll(d => d.Context == activity);
                var top = TopActivity;
                if (wasTop && top != null)
                {
                    if (activity.Caller == top && activity.RequestCode > 0)
                        top.ActivityResult(activity.RequestCode, Result.Canceled, null);
                    top.Restart();
                    top.Start();
                    Resume(top);
                }
                activity.Stop();
                activity.Destroy();
            });
        }

        void CapturePicture(Intent intent, Activity caller, int requestCode)
        {
            var output = intent.Extras.Values.TryGetValue("output", out var value) ? value as Android.Net.Uri : null;
            if (output != null)
                File.WriteAllBytes(output.Path, Picture());
            Post(() => caller.ActivityResult(requestCode, Result.Ok, intent));
        }

        internal void StartService(Intent intent)
        {
            Post(() =>
            {
                if (_services.ContainsKey(intent.Component))
                    return;
                var service = (Service)Activator.CreateInstance(intent.Component, true);
                _services[intent.Component] = service;
                service.OnCreate();
            });
        }

        internal bool StopService(Intent intent)
        {
            Post(() =>
            {
                if (_services.TryGetValue(intent.Component, out var service))
                {
                    _services.Remove(intent.Component);
                    service.OnDestroy();
                }
            });
            return true;
        }

        // ---- dialogs ----

        internal void ShowDialog(Dialog dialog)
        {
            lock (_dialogs)
                _dialogs.Add(dialog);
            Print(dialog.Describe());
        }

        internal void HideDialog(Dialog dialog)
        {
            lock (_dialogs)
                _dialogs.Remove(dialog);
            if (dialog is ProgressDialog)
                Print(dialog.Describe());
        }

        // ---- devices ----

        /// <summary>The JPEG the camera sees: the last <c>photo</c>, else a plain grey picture.</summary>
        internal byte[] Picture()
        {
            if (_photo != null)
                return _photo;
            using (var image = new System.Drawing.Bitmap(640, 480))
            using (var graphics = System.Drawing.Graphics.FromImage(image))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(System.Drawing.Color.Gray);
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
        {
            public Display DefaultDisplay { get; } = new Display();
        }
    }
}
