// Stand-in for Xamarin's Mono.Android: Android.App.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }

        public string DataScheme { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }

    public class Application : Context
    {
        public static Context Context => Device.Current?.Application;
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public abstract IBinder OnBind(Intent intent);
    }

    public class Activity : Context
    {
        internal readonly LinearLayout Content;
        internal Menu OptionsMenu;
        internal int RequestCode;
        internal Activity Caller;

        public Activity()
        {
            Content = new LinearLayout(this);
            FragmentManager = new FragmentManager(this);
        }

        public Intent Intent { get; set; }

        public Window Window { get; } = new Window();

        public IWindowManager WindowManager => Device.WindowManager;

        public MenuInflater MenuInflater => new MenuInflater(this);

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public FragmentManager FragmentManager { get; }

        public ActionBar ActionBar { get; } = new ActionBar();

        public string Title { get; set; }

        public bool IsFinishing { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual bool DispatchTouchEvent(MotionEvent ev) => false;

        public virtual bool DispatchKeyEvent(KeyEvent e) => false;

        internal void Create(Bundle state) => OnCreate(state);
        internal void Start() => OnStart();
        internal void Restart() => OnRestart();
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
        internal void Stop() => OnStop();
        internal void Destroy() => OnDestroy();
        internal void ActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void SetContentView(int layoutResID)
        {
            Content.Children.Clear();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public void SetContentView(View view)
        {
            Content.Children.Clear();
            Content.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);

        public View FindViewById(int id) => Content.FindViewById(id);

        public void RunOnUiThread(Action action) => Device.RunOnUi(action);

        public virtual void Finish() => Device.FinishActivity(this);

        public void InvalidateOptionsMenu() => OptionsMenu = null;

        public void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(intent, this, requestCode);
    }

    public class ActionBar : Java.Lang.Object
    {
        public void Hide()
        {
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(Activity activity)
        {
            Activity = activity;
        }

        internal Activity Activity { get; }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }

        public bool RetainInstance { get; set; }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnDestroyView()
        {
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public void Show(FragmentManager manager, string tag)
        {
            if (Dialog?.IsShowing == true)
                return;
            Activity = manager.Activity;
            Dialog = OnCreateDialog(null);
            Dialog.Fragment = this;
            Dialog.Show();
        }

        public virtual void Dismiss() => Dialog?.Dismiss();
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly LinearLayout Content;
        internal DialogFragment Fragment;
        internal IDialogInterfaceOnKeyListener KeyListener;

        public Dialog(Context context)
        {
            Context = context;
            Content = new LinearLayout(context);
        }

        internal Context Context { get; }

        public void SetDismissMessage(Android.OS.Message msg)
        {
        }

        public bool IsShowing { get; private set; }

        internal virtual string Describe() => "[dialog]";

        public void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            Device.Current.ShowDialog(this);
        }

        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            Device.Current.HideDialog(this);
        }

        public void Cancel()
        {
            Fragment?.OnCancel(this);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        internal string TitleText;
        internal string MessageText;
        internal readonly List<(int Which, Button Button, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new List<(int, Button, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context)
        {
        }

        public Button GetButton(int whichButton) => Buttons.FirstOrDefault(b => b.Which == whichButton).Button;

        internal override string Describe()
        {
            var text = "[dialog] " + (TitleText != null ? TitleText + ": " : "") + MessageText;
            return Buttons.Aggregate(text.TrimEnd(), (line, b) => line + " [" + b.Button.Text + "]");
        }

        internal void Press(int which, Button button, EventHandler<DialogClickEventArgs> handler)
        {
            if (button.HasClickHandlers)
            {
                button.PerformClick();
                return;
            }
            handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                _dialog.TitleText = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.MessageText = message;
                return this;
            }

            public Builder SetView(View view)
            {
                _dialog.Content.AddView(view);
                return this;
            }

            public Builder SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener)
            {
                _dialog.KeyListener = onKeyListener;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Neutral, text, handler);

            Builder SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Buttons.RemoveAll(b => b.Which == (int)which);
                _dialog.Buttons.Add(((int)which, new Button(_dialog.Context) { Text = text }, handler));
                return this;
            }

            public AlertDialog Create() => _dialog;

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        ProgressDialog(Context context) : base(context)
        {
        }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context) { TitleText = title, MessageText = message };
            dialog.Show();
            return dialog;
        }

        public void SetMessage(string message)
        {
            MessageText = message;
            if (IsShowing)
                Device.Current.Print(Describe());
        }

        internal override string Describe() => IsShowing ? "[progress] " + MessageText : "[progress] dismissed";
    }
}
