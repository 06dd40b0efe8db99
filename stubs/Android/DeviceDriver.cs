// Stand-in for the user's hands and eyes on the device: the actions a test or the device console
// performs on the running app (type, click, pick rows, press dialog buttons, pick dates and times,
// menus, back, device switches, alarms, boot, fence transitions) and a text dump of the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
    public partial class Device
    {
        /// <summary>Runs on the UI thread and returns the result, or throws here.</summary>
        T OnMain<T>(Func<T> func)
        {
            T result = default;
            Main.Send(_ => result = func(), null);
            return result;
        }

        /// <summary>Does a user action on the UI thread and waits until the app is idle.</summary>
        void Act(Action action)
        {
            Post(action);
            WaitIdle();
        }

        IEnumerable<View> Roots()
        {
            for (int i = Dialogs.Count - 1; i >= 0; i--)
            {
                if (Dialogs[i].ContentView != null) yield return Dialogs[i].ContentView;
                if (Dialogs[i] is DatePickerDialog || Dialogs[i] is TimePickerDialog) yield break;
            }
            if (CurrentActivity?.ContentView != null) yield return CurrentActivity.ContentView;
        }

        static IEnumerable<View> Tree(View view) =>
            new[] { view }.Concat(view is ViewGroup g ? g.Children.SelectMany(Tree) : Enumerable.Empty<View>());

        /// <summary>The shown view with this id name (dialogs first), or the shown button with this caption.</summary>
        public View Find(string idOrCaption) => OnMain(() =>
        {
            int? id = ids.TryGetValue(idOrCaption, out var i) ? i : null;
            var view = Roots().SelectMany(Tree).FirstOrDefault(v => v.IsShown && (id != null ? v.Id == id : v is Button b && b.Text == idOrCaption));
            return view ?? throw new InvalidOperationException("nothing shown is called " + idOrCaption);
        });

        public T Find<T>(string id) where T : View => (T)Find(id);

        public void Type(string id, string text)
        {
            var view = Find<TextView>(id);
            Act(() => view.Text = text);
        }

        public void Click(string idOrCaption) => Click(Find(idOrCaption));

        void Click(View view)
        {
            // A disabled view makes this throw, while a tap on a disabled view on Android is
            // simply ignored.
            if (!view.Enabled) throw new InvalidOperationException((IdName(view.Id) ?? "view") + " is disabled");
            Act(() => view.PerformClick());
        }

        public void Item(string listId, int row)
        {
            var list = Find<ListView>(listId);
            if (row >= list.ChildCount) throw new InvalidOperationException(listId + " has no row " + row);
            Act(() => list.PerformItemClick(row));
        }

        public void Select(string spinnerId, int row)
        {
            var spinner = Find<Spinner>(spinnerId);
            Act(() => spinner.SetSelection(row));
        }

        public View Row(string listId, int row)
        {
            var list = Find<ListView>(listId);
            return row < list.ChildCount ? list.GetChildAt(row) : throw new InvalidOperationException(listId + " has no row " + row);
        }

        public void RowClick(string listId, int row, string id) => Click(Row(listId, row).FindViewById(IdOf(id)));

        public void RowType(string listId, int row, string id, string text)
        {
            var view = (TextView)Row(listId, row).FindViewById(IdOf(id));
            Act(() => view.Text = text);
        }

        T TopDialog<T>(Func<T, bool> match = null) where T : Dialog =>
            OnMain(() => Dialogs.OfType<T>().LastOrDefault(d => match == null || match(d)))
            ?? throw new InvalidOperationException("no such dialog is open");

        public Dialog TopDialog() => OnMain(() => Dialogs.LastOrDefault());

        public void DialogButton(string caption)
        {
            var dialog = TopDialog<AlertDialog>(d => d.Buttons.Any(b => b.caption == caption));
            Act(() => dialog.Press(caption));
        }

        public void DialogType(string text)
        {
            var dialog = TopDialog<AlertDialog>(d => d.ContentView is EditText);
            Act(() => ((EditText)dialog.ContentView).Text = text);
        }

        public void Date(DateTime date)
        {
            var dialog = TopDialog<DatePickerDialog>();
            Act(() => dialog.Pick(date));
        }

        public void Time(TimeSpan time)
        {
            var dialog = TopDialog<TimePickerDialog>();
            Act(() => dialog.Pick(time));
        }

        public IReadOnlyList<string> MenuItems() => OnMain(() =>
        {
            var activity = CurrentActivity;
            // Each call builds a fresh Menu and runs OnCreateOptionsMenu again; Android creates
            // the options menu once and calls OnPrepareOptionsMenu before showing it.
            activity.OptionsMenu = new Menu();
            activity.OnCreateOptionsMenu(activity.OptionsMenu);
            return activity.OptionsMenu.Items.Select(i => i.TitleFormatted).ToList();
        });

        public void Menu(string title)
        {
            if (!MenuItems().Contains(title)) throw new InvalidOperationException("no menu item " + title);
            Act(() => CurrentActivity.OnOptionsItemSelected(CurrentActivity.OptionsMenu.Items.First(i => i.TitleFormatted == title)));
        }

        public void Back() => Act(() =>
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null) { if (dialog.Cancelable) dialog.Cancel(); }
            else CurrentActivity?.OnBackPressed();
        });

        /// <summary>
        /// The device is rotated: the current activity is destroyed (its dialogs close) and created
        /// again with a saved state, and each fragment it showed goes back in its container, as
        /// Android does. A retained fragment (RetainInstance) comes back as the same instance and
        /// only gets OnCreateView; any other is made anew and gets OnCreate too.
        /// </summary>
        public void Rotate() => Act(() =>
        {
            var old = CurrentActivity;
            var activity = (Activity)Activator.CreateInstance(old.GetType());
            activity.Intent = old.Intent;
            Activities[Activities.IndexOf(old)] = activity;
            Dialogs.RemoveAll(d => d.Context == old);
            // This Bundle has no content, so nothing is carried from the old activity to the new
            // one; Android fills the bundle from the old activity's OnSaveInstanceState.
            var state = new Android.OS.Bundle();
            activity.PerformCreate(state);
            foreach (var (id, f) in old.FragmentManager.Shown)
                activity.FragmentManager.Show(id, f.RetainInstance ? f : (Fragment)Activator.CreateInstance(f.GetType()), state, !f.RetainInstance);
        });

        public void Network(bool on) => NetworkOn = on;
        public void Location(bool on) => LocationOn = on;

        /// <summary>Fires every alarm that is set.</summary>
        public void FireAlarms() => Act(() => Alarms.ToList().ForEach(a => a.Operation.Send()));

        public void Boot() => Act(() => SendBroadcast(new Intent(Intent.ActionBootCompleted)));

        /// <summary>The device enters or leaves a registered fence: its PendingIntent is sent.</summary>
        public void FenceTransition(bool enter, string name)
        {
            var fence = Geofences.FirstOrDefault(f => f.RequestId == name) ?? throw new InvalidOperationException("no geofence " + name);
            // The transition is sent whatever the LocationOn switch says; Android delivers
            // geofence transitions only while location is on.
            Act(() => fence.Operation.Send(new Dictionary<string, object>
            {
                [GeofencingEvent.TransitionExtra] = enter ? Geofence.GeofenceTransitionEnter : Geofence.GeofenceTransitionExit,
                [GeofencingEvent.FencesExtra] = new[] { name },
            }));
        }

        /// <summary>The current activity and the open dialogs, a view a line.</summary>
        public string Screen() => OnMain(() =>
        {
            var sb = new StringBuilder();
            var activity = CurrentActivity;
            sb.AppendLine(activity == null ? "(no activity: the app is closed)" : "[" + activity.GetType().Name + "]");
            if (activity?.ContentView != null) Dump(sb, activity.ContentView, 1);
            foreach (var d in Dialogs)
            {
                sb.Append("dialog " + d.GetType().Name);
                if (d.TitleText != null) sb.Append(" title=\"" + d.TitleText + "\"");
                if (d.MessageText != null) sb.Append(" message=\"" + d.MessageText + "\"");
                if (d is AlertDialog a) foreach (var b in a.Buttons) sb.Append(" [" + b.caption + "]");
                sb.AppendLine();
                if (d.ContentView != null) Dump(sb, d.ContentView, 1);
            }
            return sb.ToString();
        });

        void Dump(StringBuilder sb, View view, int depth)
        {
            string name = IdName(view.Id);
            string text = (view as TextView)?.Text;
            if (view.Visibility != ViewStates.Visible)
            {
                if (name != null) sb.AppendLine(new string(' ', depth * 2) + name + " (" + view.Visibility.ToString().ToLower() + ")");
                return;
            }
            if (view is ListView || view is Spinner)
            {
                var list = (ViewGroup)view;
                sb.AppendLine(new string(' ', depth * 2) + name + " " + view.GetType().Name + " rows=" + list.ChildCount);
                for (int i = 0; i < list.ChildCount; i++)
                    sb.AppendLine(new string(' ', depth * 2 + 2) + i + ": " + string.Join(" | ", Tree(list.GetChildAt(i))
                        .Where(v => v.IsShown && v is TextView t && !string.IsNullOrEmpty(t.Text)).Select(v => ((TextView)v).Text)));
                return;
            }
            if (name != null || !string.IsNullOrEmpty(text))
                sb.AppendLine(new string(' ', depth * 2) + (name ?? "-") + " " + view.GetType().Name
                    + (text != null ? " \"" + text + "\"" : "") + (view.Enabled ? "" : " (disabled)"));
            if (view is ViewGroup g) foreach (var c in g.Children) Dump(sb, c, depth + 1);
        }
    }
}
