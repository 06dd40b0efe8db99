// Stand-in for the Android device and its runtime: the app's activity stack, open dialogs, toasts,
// snackbars and log, services, receivers, alarms, pending intents, geofences, device state
// (network, location, permissions, SDK level), a data folder for preferences and external
// storage, and the app's resources read from its Resource class and layout XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
    public partial class Device : IDisposable
    {
        public static Device Current { get; private set; }

        public string DataDir { get; }
        public Looper Main { get; private set; }
        public Assembly App { get; private set; }
        public Application Application { get; private set; }

        // Device state a driver can change.
        public bool NetworkOn { get; set; } = true;
        public bool LocationOn { get; set; } = true;
        public bool PermissionsGranted { get; set; } = true;
        public int SdkInt { get; set; } = 28;

        // What the app showed or wrote, in order.
        public List<string> Toasts { get; } = new List<string>();
        public List<string> Snackbars { get; } = new List<string>();
        public List<string> Logs { get; } = new List<string>();
        public List<string> Errors { get; } = new List<string>();
        public List<Fence> Geofences { get; } = new List<Fence>();
        public List<Alarm> Alarms { get; } = new List<Alarm>();

        internal readonly List<Activity> Activities = new List<Activity>();
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal readonly List<PendingIntent> PendingIntents = new List<PendingIntent>();
        internal readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        internal readonly long BootTime = Environment.TickCount64;

        Dictionary<string, int> ids = new Dictionary<string, int>();
        Dictionary<int, string> idNames = new Dictionary<int, string>();
        Dictionary<int, string> layoutNames = new Dictionary<int, string>();
        Dictionary<int, string> strings = new Dictionary<int, string>();
        Dictionary<string, string> stringValues = new Dictionary<string, string>();

        public Device(string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            Current = this;
        }

        public Activity CurrentActivity => Activities.LastOrDefault();

        /// <summary>Loads the app and starts its MainLauncher activity, as the launcher does.</summary>
        public void Launch(Assembly app)
        {
            App = app;
            Current = this;
            LoadResources();
            AndroidEnvironment.Reset();
            Main = new Looper(OnUncaught);
            Application = new Application();
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Post(() => StartActivity(Application, new Intent(Application, launcher)));
            WaitIdle();
        }

        /// <summary>Ends the app's process (its data folder is kept) and launches it again.</summary>
        public void Restart()
        {
            Stop();
            Launch(App);
        }

        void Stop()
        {
            WaitIdle();
            Main?.Quit();
            Activities.Clear();
            Dialogs.Clear();
            Services.Clear();
        }

        public void Dispose()
        {
            Stop();
            if (Current == this) Current = null;
        }

        void OnUncaught(Exception e)
        {
            if (!AndroidEnvironment.Raise(e)) Errors.Add(e.ToString());
            Console.Error.WriteLine("E/AndroidRuntime: " + e.GetType().Name + ": " + e.Message);
        }

        public void Post(Action action) => Main.Post(_ => action(), null);

        public void WaitIdle(int seconds = 30)
        {
            if (!Main.WaitIdle(TimeSpan.FromSeconds(seconds))) throw new TimeoutException("the app did not become idle");
        }

        // ---------------- activities, dialogs, services, broadcasts ----------------

        internal void StartActivity(Context from, Intent intent)
        {
            var top = CurrentActivity;
            if (top != null && top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Finish(top);
            // Every start creates and pushes a new instance, and no launch mode is consulted;
            // Android would reuse an existing instance for SingleTop, SingleTask or
            // SingleInstance.
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            Activities.Add(activity);
            activity.PerformCreate();
        }

        internal void Finish(Activity activity)
        {
            Activities.Remove(activity);
            Dialogs.RemoveAll(d => d.Context == activity);
        }

        internal void ShowDialog(Dialog dialog)
        {
            Dialogs.Remove(dialog);
            Dialogs.Add(dialog);
        }

        internal void HideDialog(Dialog dialog) => Dialogs.Remove(dialog);

        Type ResolveComponent(Intent intent, Type kind)
        {
            // An intent with no component is matched against intent filters here, and when nothing
            // matches, the start is dropped silently; from Lollipop on, Android throws
            // IllegalArgumentException for a service intent that is not explicit.
            if (intent.ComponentType != null) return intent.ComponentType;
            return App.GetTypes().FirstOrDefault(t => kind.IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
        }

        internal void StartService(Intent intent)
        {
            var type = ResolveComponent(intent, typeof(Service));
            if (type == null) return;
            Post(() =>
            {
                if (!Services.TryGetValue(type, out var service))
                {
                    service = (Service)Activator.CreateInstance(type);
                    Services[type] = service;
                    service.OnCreate();
                }
                service.OnStartCommand(intent, 0, ++service.StartId);
            });
        }

        internal void StopService(Service service)
        {
            if (Services.Remove(service.GetType())) service.OnDestroy();
        }

        internal void SendBroadcast(Intent intent)
        {
            // Receivers are matched by component or filter alone, and neither the
            // BroadcastReceiverAttribute values nor the SDK level are checked; so a receiver
            // marked not enabled still gets the broadcast, and implicit broadcasts reach manifest
            // receivers on any version, unlike Android.
            foreach (var type in App.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                && (t == intent.ComponentType || t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))))
                Post(() => ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application, intent));
        }

        // ---------------- resources ----------------

        void LoadResources()
        {
            ids.Clear(); idNames.Clear(); layoutNames.Clear(); strings.Clear(); stringValues.Clear();
            var resource = App.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
            IEnumerable<(string name, int value)> Fields(string kind) => resource?.GetNestedType(kind)?.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => (f.Name, Convert.ToInt32(f.GetValue(null)))) ?? Enumerable.Empty<(string, int)>();
            foreach (var (name, value) in Fields("Id")) { ids[name] = value; idNames[value] = name; }
            foreach (var (name, value) in Fields("Layout")) layoutNames[value] = name;
            var xml = ReadAppResource(".values.strings.xml");
            if (xml != null)
                foreach (var s in XDocument.Parse(xml).Root.Elements("string")) stringValues[(string)s.Attribute("name")] = s.Value;
            foreach (var (name, value) in Fields("String")) strings[value] = stringValues.TryGetValue(name, out var v) ? v : name;
        }

        string ReadAppResource(string suffix)
        {
            var name = App.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(suffix, StringComparison.Ordinal));
            if (name == null) return null;
            using var reader = new StreamReader(App.GetManifestResourceStream(name));
            return reader.ReadToEnd();
        }

        public int IdOf(string name) => ids.TryGetValue(name, out var id) ? id : throw new ArgumentException("no view id " + name);
        public string IdName(int id) => idNames.TryGetValue(id, out var name) ? name : id == Android.Resource.Id.Text1 ? "text1" : null;
        internal string GetString(int id) => strings.TryGetValue(id, out var s) ? s : throw new ArgumentException("no string resource " + id);

        string ResolveText(string value) =>
            value != null && value.StartsWith("@string/") ? (stringValues.TryGetValue(value.Substring(8), out var s) ? s : value) : value;

        internal View Inflate(Context context, int layout)
        {
            if (layout == Android.Resource.Layout.SimpleSpinnerDropDownItem) return new TextView(context) { Id = Android.Resource.Id.Text1 };
            if (!layoutNames.TryGetValue(layout, out var name)) throw new ArgumentException("no layout " + layout);
            var xml = ReadAppResource(".layout." + name + ".xml") ?? throw new ArgumentException("no layout file " + name);
            return Build(context, XDocument.Parse(xml).Root);
        }

        View Build(Context context, XElement element)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            string kind = element.Name.LocalName.Split('.').Last();
            var type = typeof(View).Assembly.GetType("Android.Widget." + kind) ?? typeof(View).Assembly.GetType("Android.Views." + kind);
            // An element that names no known concrete View type becomes a LinearLayout when it has
            // children and a plain View when it has none; Android's inflater throws
            // InflateException for an unknown class.
            if (type == null || !typeof(View).IsAssignableFrom(type) || type.IsAbstract) type = element.HasElements ? typeof(LinearLayout) : typeof(View);
            var view = (View)Activator.CreateInstance(type, context);
            // Only id, text, hint, visibility and enabled are read from a layout element, and
            // size, orientation and every other attribute are ignored.
            var id = (string)element.Attribute(android + "id");
            if (id != null) view.Id = IdOf(id.Substring(id.IndexOf('/') + 1));
            if (view is TextView text)
            {
                text.Text = ResolveText((string)element.Attribute(android + "text")) ?? "";
                text.Hint = ResolveText((string)element.Attribute(android + "hint"));
            }
            switch ((string)element.Attribute(android + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if ((string)element.Attribute(android + "enabled") == "false") view.Enabled = false;
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Build(context, child));
            return view;
        }

        // ---------------- alarms, pending intents, geofences ----------------

        public class Alarm
        {
            public long TriggerAt { get; internal set; }
            public long Interval { get; internal set; }
            public PendingIntent Operation { get; internal set; }
        }

        public class Fence
        {
            public string RequestId { get; internal set; }
            public double Latitude { get; internal set; }
            public double Longitude { get; internal set; }
            public float Radius { get; internal set; }
            public PendingIntent Operation { get; internal set; }
        }
    }
}
