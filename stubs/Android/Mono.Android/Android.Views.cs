// Stand-in for Xamarin's Mono.Android: Android.Views and Android.Views.InputMethods.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        EventHandler _click;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyle) : this(context)
        {
        }

        public Context Context { get; }

        public virtual int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Clickable { get; set; }

        public bool LongClickable { get; set; }

        public bool Focusable { get; set; }

        public bool Selected { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Drawable Background { get; set; } = new Drawable();

        public event EventHandler Click
        {
            add => _click += value;
            remove => _click -= value;
        }

        public event EventHandler<LongClickEventArgs> LongClick;

        internal bool HasClickHandlers => _click != null;

        public virtual bool PerformClick()
        {
            _click?.Invoke(this, EventArgs.Empty);
            return _click != null;
        }

        internal void PerformLongClick() => LongClick?.Invoke(this, new LongClickEventArgs(true));

        public bool RequestFocus() => true;

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public void SetBackgroundColor(Color color)
        {
        }

        public void SetBackgroundResource(int resid)
        {
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id) => id == 0 ? null : Descendants().FirstOrDefault(v => v.Id == id);

        internal IEnumerable<View> Descendants()
        {
            yield return this;
            if (this is ViewGroup group)
                foreach (var child in group.Children.ToList())
                    foreach (var view in child.Descendants())
                        yield return view;
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
            {
                Handled = handled;
                KeyCode = keyCode;
                Event = e;
            }

            public bool Handled { get; set; }

            public Keycode KeyCode { get; }

            public KeyEvent Event { get; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context)
        {
        }

        public void AddView(View child) => Children.Add(child);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        Center = 17
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);

        IMenuItem Add(int groupId, int itemId, int order, string title);

        void RemoveGroup(int groupId);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        int GroupId { get; }

        IMenuItem SetVisible(bool visible);

        IMenuItem SetTitle(string title);

        IMenuItem SetIcon(int iconRes);
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem { GroupId = groupId, ItemId = itemId, Title = title };
            Items.Add(item);
            return item;
        }

        public void RemoveGroup(int groupId) => Items.RemoveAll(i => i.GroupId == groupId);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }

        public int GroupId { get; set; }

        public string Title { get; set; }

        public bool Visible { get; set; } = true;

        public IMenuItem SetVisible(bool visible)
        {
            Visible = visible;
            return this;
        }

        public IMenuItem SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public IMenuItem SetIcon(int iconRes) => this;
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context _context;

        internal MenuInflater(Context context)
        {
            _context = context;
        }

        public void Inflate(int menuRes, IMenu menu) => _context.Device.Resources.InflateMenu(menuRes, (Menu)menu);
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot) =>
            _context.Device.Resources.InflateLayout(_context, resource, root, attachToRoot);
    }

    public class Window : Java.Lang.Object
    {
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
        }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 1024
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        public int Width => 480;

        public int Height => 800;

        public int Orientation => (int)SurfaceOrientation.Rotation0;
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3
    }

    public class Surface : Java.Lang.Object
    {
    }

    public interface ISurfaceHolder
    {
        Surface Surface { get; }

        void AddCallback(ISurfaceHolderCallback callback);

        void SetType(SurfaceType type);
    }

    public interface ISurfaceHolderCallback
    {
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);

        void SurfaceCreated(ISurfaceHolder holder);

        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public enum SurfaceType
    {
        Normal = 0,
        PushBuffers = 3
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context)
        {
            Holder = new SurfaceHolder();
        }

        public SurfaceView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public ISurfaceHolder Holder { get; }

        internal SurfaceHolder SurfaceHolder => (SurfaceHolder)Holder;
    }

    /// <summary>The surface exists while the activity holding it is resumed.</summary>
    internal sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
    {
        readonly List<ISurfaceHolderCallback> _callbacks = new List<ISurfaceHolderCallback>();

        public Surface Surface { get; private set; }

        public void AddCallback(ISurfaceHolderCallback callback) => _callbacks.Add(callback);

        public void SetType(SurfaceType type)
        {
        }

        internal void Create()
        {
            if (Surface != null)
                return;
            Surface = new Surface();
            foreach (var callback in _callbacks.ToList())
            {
                callback.SurfaceCreated(this);
                callback.SurfaceChanged(this, Format.Opaque, 480, 800);
            }
        }

        internal void Destroy()
        {
            if (Surface == null)
                return;
            foreach (var callback in _callbacks.ToList())
                callback.SurfaceDestroyed(this);
            Surface = null;
        }
    }

    public enum Keycode
    {
        Back = 4
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        /// <summary>A key that types a character (the host's <c>key</c> command).</summary>
        internal KeyEvent(KeyEventActions action, char c) : this(action, 0)
        {
            UnicodeChar = c;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }

        public int UnicodeChar { get; }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly float _x;
        readonly float _y;

        internal MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            _x = x;
            _y = y;
        }

        public MotionEventActions Action { get; }

        public float GetX() => _x;

        public float GetY() => _y;
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object
    {
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
        }
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1
    }

    public enum ImeAction
    {
        None = 1
    }
}
