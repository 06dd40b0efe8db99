// Stand-in for Android.Views, Android.Views.InputMethods and Android.Text as the app calls them:
// the view tree, the layout inflater (reading the app's layout XML), menus and the window.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidDevice;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    [Flags] public enum WindowManagerFlags { Fullscreen = 0x400 }
    [Flags] public enum SystemUiFlags { Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, Immersive = 0x800, ImmersiveSticky = 0x1000 }
    [Flags] public enum StatusBarVisibility { Visible = 0, Hidden = 1 }
    [Flags] public enum SoftInput { StateUnspecified = 0, StateAlwaysHidden = 3 }

    public class View : Java.Lang.Object
    {
        public Context Context { get; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; } = ViewStates.Visible;
        public bool Enabled { get; set; } = true;
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public Java.Lang.Object WindowToken => this;
        public int BackgroundResource { get; private set; }

        public event EventHandler Click;

        public View(Context context) { Context = context; }

        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        /// <summary>
        /// Focus moves and true comes back even when the view is not focusable or not shown.
        /// Android's RequestFocus returns false in that case and leaves focus where it was.
        /// </summary>
        public bool RequestFocus() { if (Context is Android.App.Activity a) a.CurrentFocus = this; return true; }
        public void SetBackgroundResource(int resid) => BackgroundResource = resid;

        /// <summary>True when this view and all its parents are visible.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public IReadOnlyList<View> Children => children;
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];

        public void AddView(View child) { child.Parent = this; children.Add(child); }
        public void RemoveAllViews() { children.ForEach(c => c.Parent = null); children.Clear(); }

        public override View FindViewById(int id) => base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Device.Current.Inflate(context, resource);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }
    }

    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new View(null);
        public WindowManagerFlags Flags { get; private set; }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
        IReadOnlyList<IMenuItem> Items { get; }
    }

    class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string TitleFormatted { get; set; }
        public override string ToString() => TitleFormatted;
    }

    class Menu : Java.Lang.Object, IMenu
    {
        readonly List<IMenuItem> items = new List<IMenuItem>();
        public IReadOnlyList<IMenuItem> Items => items;
        public IMenuItem Add(string title)
        {
            var item = new MenuItem { TitleFormatted = title };
            items.Add(item);
            return item;
        }
    }

    public class MenuInflater : Java.Lang.Object { }
}

namespace Android.Views.InputMethods
{
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Java.Lang.Object windowToken, HideSoftInputFlags flags) => true;
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object { }
}

namespace Android.Text
{
    [Flags] public enum InputTypes { ClassText = 1, TextVariationPassword = 0x80 }

    public class TextChangedEventArgs : EventArgs
    {
        public IEnumerable<char> Text { get; }
        public TextChangedEventArgs(string text) { Text = text; }
    }
}
