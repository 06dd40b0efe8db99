// Stand-in for Android.Widget and the support library's Snackbar as the app calls them: text
// views, buttons, check boxes, layouts, lists and spinners that take their rows from an adapter,
// date and time pickers, toasts and snackbars (kept in order on the device).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Text;
using Android.Views;
using AndroidDevice;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
            }
        }

        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public int MaxLines { get; private set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        /// <summary>
        /// The call has no effect in this stub, whereas Android shows or hides the text cursor.
        /// </summary>
        public void SetCursorVisible(bool visible) { }
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class CompoundButton : Button
    {
        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        bool isChecked;
        IOnCheckedChangeListener listener;
        public CompoundButton(Context context) : base(context) { }

        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; listener?.OnCheckedChanged(this, value); }
        }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;
        public override bool PerformClick() { Checked = !Checked; return base.PerformClick(); }
    }

    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }
    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }
    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class ScrollView : FrameLayout { public ScrollView(Context context) : base(context) { } }
    public class HorizontalScrollView : FrameLayout { public HorizontalScrollView(Context context) : base(context) { } }

    public class DatePicker : FrameLayout
    {
        public DateTime Date { get; private set; } = DateTime.Today;
        public DateTime? MinDate { get; private set; }
        public DateTime? MaxDate { get; private set; }
        public DatePicker(Context context) : base(context) { }
        // A month outside 0..11 rolls over into the next or previous year, as Android's lenient Calendar does.
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            var m = new DateTime(year, 1, 1).AddMonths(month);
            // A day past the month's end is cut to the month's last day, so month 1 with day 31
            // gives the 28th or 29th of February. Android's lenient Calendar rolls that day into
            // March. MinDate and MaxDate are not applied either, though Android's DatePicker
            // clamps to them.
            Date = new DateTime(m.Year, m.Month, Math.Min(dayOfMonth, DateTime.DaysInMonth(m.Year, m.Month)));
        }
        public void SetMinDate(DateTime date) => MinDate = date;
        public void SetMaxDate(DateTime date) => MaxDate = date;
    }

    public class TimePicker : FrameLayout
    {
        public int Hour { get; set; }
        public int Minute { get; set; }
        public TimePicker(Context context) : base(context) { }
    }

    /// <summary>A list whose rows are the views its adapter returns, drawn when the adapter is set or notifies.</summary>
    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
        }

        BaseAdapter adapter;
        public AdapterView(Context context) : base(context) { }

        public BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.Observers.Remove(this);
                adapter = value;
                adapter?.Observers.Add(this);
                Render();
            }
        }

        internal void Render()
        {
            var old = new List<View>(Children);
            RemoveAllViews();
            if (adapter == null) return;
            // Every row is built at once and kept as a child, and the old row at the same position
            // is passed back as convertView. A real ListView builds only the rows on screen and
            // recycles them.
            for (int i = 0; i < adapter.Count; i++) AddView(adapter.GetView(i, i < old.Count ? old[i] : null, this));
        }
    }

    public class ListView : AdapterView
    {
        public ChoiceMode ChoiceMode { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public ListView(Context context) : base(context) { }

        internal void PerformItemClick(int position) =>
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, GetChildAt(position), position, Adapter.GetItemId(position)));
    }

    public class Spinner : AdapterView
    {
        public int SelectedItemPosition { get; private set; }
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public Spinner(Context context) : base(context) { }

        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            // ItemSelected fires at once, even for the position already selected, and its id is
            // the position, not the adapter's item id. Android reports the selection later and
            // skips an unchanged one.
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, position));
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        internal readonly List<AdapterView> Observers = new List<AdapterView>();
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual void NotifyDataSetChanged() => new List<AdapterView>(Observers).ForEach(o => o.Render());
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly Context context;
        readonly int resource;
        readonly IList<T> objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            resource = textViewResourceId;
            this.objects = objects;
        }

        public override int Count => objects.Count;
        public override T this[int position] => objects[position];
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(resource, null, false);
            // A layout whose root is not a TextView falls back to the Text1 child. Android's
            // ArrayAdapter, built without a field id, throws IllegalStateException for such a
            // layout.
            var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            text.Text = objects[position]?.ToString();
            return view;
        }
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() { lock (Device.Current.Toasts) Device.Current.Toasts.Add(text); }
    }
}

namespace Android.Support.Design.Widget
{
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        readonly string text;
        Snackbar(string text) { this.text = text; }
        public static Snackbar Make(Android.Views.View view, string text, int duration) => new Snackbar(text);
        public void Show() => Device.Current.Snackbars.Add(text);
    }
}

// Namespaces of the support and Play-services libraries that the app imports without using a type.
namespace Android.Support.V7.Widget { class Namespace { } }
namespace Android.Support.V4.Widget { class Namespace { } }
namespace Android.Provider { class Namespace { } }
namespace Android.Graphics { class Namespace { } }
namespace Android.Graphics.Drawables { class Namespace { } }
namespace Android.Gms.Maps { class Namespace { } }
namespace Android.Gms.Maps.Model { class Namespace { } }
