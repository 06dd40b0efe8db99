// Stand-in for Android.App as the app calls it: activities, fragments and their manager, dialog
// fragments, alert / progress / date / time dialogs, services, the alarm manager and pending
// intents. Lifecycle calls run on the device's UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidDevice;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
    public enum DialogFragmentStyle { Normal = 0, NoTitle = 1, NoFrame = 2, NoInput = 3 }
    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }
    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { None = 0, Redelivery = 1, Retry = 2 }
    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }
    [Flags] public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    public class Application : ContextWrapper
    {
        public static Context Context => Device.Current.Application;
    }

    public class Activity : ContextWrapper
    {
        FragmentManager fragmentManager;
        internal IMenu OptionsMenu;

        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public View ContentView { get; private set; }
        public View CurrentFocus { get; internal set; }
        public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager(this);

        internal void PerformCreate(Bundle savedInstanceState = null) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        /// <summary>
        /// Returns false here, whereas Android's Activity returns true by default, which lets the
        /// menu be displayed.
        /// </summary>
        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        public void SetContentView(int layoutResID) => ContentView = Device.Current.Inflate(this, layoutResID);
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public void StartActivity(Intent intent) => Device.Current.StartActivity(this, intent);
        public void Finish() => Device.Current.Finish(this);
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public Bundle Arguments { get; set; }
        public bool RetainInstance { get; set; }
        public View View { get; internal set; }
        public FragmentManager FragmentManager => Activity?.FragmentManager;

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Activity;
        /// <summary>The fragment shown in each container, by the container's id.</summary>
        internal readonly Dictionary<int, Fragment> Shown = new Dictionary<int, Fragment>();
        internal FragmentManager(Activity activity) { Activity = activity; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(Activity);

        /// <summary>Runs OnCreate (unless create is false) then OnCreateView and puts the view in the container.</summary>
        internal void Show(int containerViewId, Fragment fragment, Bundle savedInstanceState = null, bool create = true)
        {
            var container = (ViewGroup)Activity.FindViewById(containerViewId);
            container.RemoveAllViews();
            fragment.Activity = Activity;
            if (create) fragment.OnCreate(savedInstanceState);
            fragment.View = fragment.OnCreateView(LayoutInflater.From(Activity), container, savedInstanceState);
            if (fragment.View != null) container.AddView(fragment.View);
            Shown[containerViewId] = fragment;
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly Activity activity;
        readonly List<Action> steps = new List<Action>();
        internal FragmentTransaction(Activity activity) { this.activity = activity; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        /// <summary>Runs OnCreate then OnCreateView and puts the view in the container.</summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            // The tag is ignored here, unlike Android, which records it so the fragment can later
            // be found by tag.
            steps.Add(() => activity.FragmentManager.Show(containerViewId, fragment));
            return this;
        }

        /// <summary>
        /// Runs the steps at once and returns 0. Android's commit schedules the transaction to run
        /// later on the main thread, and returns a negative number when nothing was added to the
        /// back stack.
        /// </summary>
        public int Commit() { steps.ForEach(s => s()); return 0; }
    }

    public class DialogFragment : Fragment, IDialogInterfaceOnDismissListener
    {
        public Dialog Dialog { get; private set; }

        /// <summary>
        /// Does nothing here, whereas Android applies the style and theme to the dialog.
        /// </summary>
        public void SetStyle(DialogFragmentStyle style, int theme) { }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => null;
        public virtual void OnDismiss(IDialogInterface dialog) { }

        /// <summary>Runs OnCreate, then OnCreateDialog or OnCreateView, and shows the dialog.</summary>
        public void Show(FragmentManager manager, string tag)
        {
            // The tag is dropped and the lifecycle runs at once. Android instead shows a dialog
            // fragment by committing a transaction that runs later.
            Activity = manager?.Activity ?? Device.Current.CurrentActivity;
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            if (Dialog == null)
            {
                Dialog = new Dialog(Activity);
                View = OnCreateView(LayoutInflater.From(Activity), null, null);
                Dialog.SetContentView(View);
            }
            Dialog.Fragment = this;
            Dialog.Show();
        }

        public void Dismiss() => Dialog?.Dismiss();
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal DialogFragment Fragment;
        public Context Context { get; }
        public bool Cancelable { get; private set; } = true;
        public string TitleText { get; protected set; }
        public string MessageText { get; protected set; }
        public View ContentView { get; protected set; }
        public bool IsShowing => Device.Current.Dialogs.Contains(this);

        public Dialog(Context context) { Context = context; }

        public void SetContentView(View view) => ContentView = view;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetTitle(string title) => TitleText = title;
        public void Show() => Device.Current.ShowDialog(this);
        public void Hide() => Device.Current.HideDialog(this);
        /// <summary>
        /// Only dismisses here. Android's cancel also runs the cancel listener, and so
        /// DialogFragment.OnCancel, before dismissing.
        /// </summary>
        public void Cancel() => Dismiss();

        public void Dismiss()
        {
            bool wasShowing = IsShowing;
            Device.Current.HideDialog(this);
            if (wasShowing) Fragment?.OnDismiss(this);
        }
    }

    public class AlertDialog : Dialog
    {
        internal readonly List<(string caption, EventHandler<DialogClickEventArgs> handler, int which)> Buttons = new List<(string, EventHandler<DialogClickEventArgs>, int)>();

        public AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => MessageText = message;
        public void SetView(View view) => ContentView = view;

        /// <summary>Presses a button: its handler runs and the dialog closes.</summary>
        internal void Press(string caption)
        {
            var button = Buttons.First(b => b.caption == caption);
            button.handler?.Invoke(this, new DialogClickEventArgs(button.which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }
            public Builder SetView(View view) { dialog.SetView(view); return this; }
            public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler, -1)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler, -2)); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler, -3)); return this; }
            /// <summary>
            /// Returns the same dialog on every call, unlike Android, whose builder creates a new
            /// dialog each time.
            /// </summary>
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public int Max { get; set; }
        public ProgressDialog(Context context) : base(context) { }
        /// <summary>
        /// Ignored here, whereas Android switches between a spinner and a bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
    }

    public class DatePickerDialog : AlertDialog
    {
        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        readonly IOnDateSetListener listener;
        public DatePicker DatePicker { get; }

        /// <summary>month is 0-based, as in Android.</summary>
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            this.listener = listener;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
        }

        public void UpdateDate(DateTime date) => DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day);

        /// <summary>The user picks a date: the listener gets it (0-based month) and the dialog closes.</summary>
        internal void Pick(DateTime date)
        {
            DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day);
            listener?.OnDateSet(DatePicker, date.Year, date.Month - 1, date.Day);
            Dismiss();
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        public interface IOnTimeSetListener
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }

        readonly IOnTimeSetListener listener;
        public TimePicker TimePicker { get; }

        /// <summary>
        /// is24HourView is ignored here, while Android uses it to choose the clock format.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            this.listener = listener;
            TimePicker = new TimePicker(context) { Hour = hourOfDay, Minute = minute };
        }

        internal void Pick(TimeSpan time)
        {
            TimePicker.Hour = time.Hours;
            TimePicker.Minute = time.Minutes;
            listener?.OnTimeSet(TimePicker, time.Hours, time.Minutes);
            Dismiss();
        }
    }

    public class Service : ContextWrapper
    {
        internal int StartId;
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
        public void StopSelf() => Device.Current.StopService(this);
    }

    /// <summary>
    /// Queues each started intent to OnHandleIntent, one at a time on a worker thread with no
    /// SynchronizationContext, as Android does, and stops when none is left. The device counts the
    /// queued work as outstanding until OnHandleIntent returns.
    /// </summary>
    public abstract class IntentService : Service
    {
        int queued;
        Task worker = Task.CompletedTask;
        /// <summary>
        /// The name is ignored here, whereas Android uses it to name the worker thread.
        /// </summary>
        protected IntentService(string name) { }
        protected abstract void OnHandleIntent(Intent intent);

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var device = Device.Current;
            queued++;
            device.Main.OperationStarted();
            worker = worker.ContinueWith(_ =>
            {
                try { OnHandleIntent(intent); }
                catch (Exception e) { device.Post(() => ExceptionDispatchInfo.Throw(e)); }
                device.Post(() => { if (--queued == 0) StopSelf(); });
                device.Main.OperationCompleted();
            }, TaskScheduler.Default);
            return StartCommandResult.NotSticky;
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        internal bool IsService;
        internal int RequestCode;
        public Intent Intent { get; private set; }

        static PendingIntent Get(bool service, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var all = Device.Current.PendingIntents;
            var found = all.FirstOrDefault(p => p.IsService == service && p.RequestCode == requestCode
                && p.Intent.Action == intent.Action && p.Intent.ComponentType == intent.ComponentType);
            // Only UpdateCurrent and NoCreate have any effect here, and UpdateCurrent swaps the
            // whole intent. Android also honours CancelCurrent and OneShot, and with UpdateCurrent
            // it replaces only the extras.
            if (found != null) { if (flags.HasFlag(PendingIntentFlags.UpdateCurrent)) found.Intent = intent; return found; }
            if (flags.HasFlag(PendingIntentFlags.NoCreate)) return null;
            var created = new PendingIntent { IsService = service, RequestCode = requestCode, Intent = intent };
            all.Add(created);
            return created;
        }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(false, requestCode, intent, flags);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(true, requestCode, intent, flags);

        /// <summary>Sends the intent (a broadcast or a service start), with the extras given.</summary>
        public void Send(IDictionary<string, object> extras = null)
        {
            var intent = new Intent(Intent.Action);
            intent.ComponentType = Intent.ComponentType;
            foreach (var e in Intent.Extras.Concat(extras ?? new Dictionary<string, object>())) intent.Extras[e.Key] = e.Value;
            if (IsService) Device.Current.StartService(intent); else Device.Current.SendBroadcast(intent);
        }

        public void Cancel() => Device.Current.PendingIntents.Remove(this);
    }

    public class AlarmManager : Java.Lang.Object
    {
        /// <summary>
        /// The alarm type is dropped here. Android uses that type to read triggerAtMillis as
        /// wall-clock or elapsed time and to decide whether the alarm wakes the device.
        /// </summary>
        public void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            Cancel(operation);
            if (!Device.Current.PendingIntents.Contains(operation)) Device.Current.PendingIntents.Add(operation);
            Device.Current.Alarms.Add(new Device.Alarm { TriggerAt = triggerAtMillis, Interval = intervalMillis, Operation = operation });
        }

        /// <summary>Removes the alarms of this PendingIntent; the PendingIntent itself stays until it is cancelled.</summary>
        public void Cancel(PendingIntent operation) => Device.Current.Alarms.RemoveAll(a => a.Operation == operation);
    }
}
