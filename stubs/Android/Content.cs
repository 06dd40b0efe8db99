// Stand-in for Android.Content, Android.Content.PM, Android.Runtime and Android.OS as the app calls
// them: contexts, intents, receivers, shared preferences kept in the device's data folder, the
// device's SDK level, external storage and clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidDevice;
using Newtonsoft.Json;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string AlarmService = "alarm";
        public const string LocationService = "location";

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case AlarmService: return new Android.App.AlarmManager();
                case LocationService: return new Android.Locations.LocationManager();
                default: return null;
            }
        }

        public string GetString(int resId) => Device.Current.GetString(resId);

        /// <summary>
        /// Each call builds a new SharedPreferences that reads the file anew, so two callers using
        /// the same name do not see each other's uncommitted edits; Android hands back one shared
        /// instance per name.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        public void StartService(Intent service) => Device.Current.StartService(service);

        public void SendBroadcast(Intent intent) => Device.Current.SendBroadcast(intent);

        /// <summary>
        /// The permission argument is ignored, and one device-wide switch answers for every
        /// permission; Android checks each permission on its own.
        /// </summary>
        public Android.Content.PM.Permission CheckSelfPermission(string permission) =>
            Device.Current.PermissionsGranted ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
    }

    public class ContextWrapper : Context { }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();
        public string Action { get; set; }
        public Type ComponentType { get; internal set; }

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context context, Type type) { ComponentType = type; }

        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public int Which { get; }
        public DialogClickEventArgs(int which) { Which = which; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Clear();
        bool Commit();
    }

    /// <summary>A preference file per name, kept as JSON in the device's data folder.</summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file;
        readonly Dictionary<string, object> values;

        public SharedPreferences(string name)
        {
            file = Path.Combine(Device.Current.DataDir, "shared_prefs", name + ".json");
            values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
        }

        /// <summary>
        /// Any stored value that is not null comes back through ToString; Android's getString
        /// throws ClassCastException when the stored value is not a string.
        /// </summary>
        public string GetString(string key, string defValue) => values.TryGetValue(key, out var v) && v != null ? v.ToString() : defValue;
        public bool GetBoolean(string key, bool defValue) => values.TryGetValue(key, out var v) && v is bool b ? b : defValue;
        /// <summary>
        /// Edit returns the preferences object itself, so each Put or Clear changes what the
        /// getters read at once, before Commit; on Android, an editor's changes are seen only after
        /// commit or apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutString(string key, string value) { values[key] = value; return this; }
        public ISharedPreferencesEditor PutBoolean(string key, bool value) { values[key] = value; return this; }
        /// <summary>
        /// Clear empties the values the moment it is called, so puts made earlier on the same
        /// editor are lost; Android's editor applies clear first, whatever the order of calls.
        /// </summary>
        public ISharedPreferencesEditor Clear() { values.Clear(); return this; }
        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(values));
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public Exception Exception { get; }
        public bool Handled { get; set; }
        public RaiseThrowableEventArgs(Exception exception) { Exception = exception; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception that escapes work on the UI thread.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Reset() => UnhandledExceptionRaiser = null;

        internal static bool Raise(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Device.Current.SdkInt;
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = Path.Combine(Device.Current.DataDir, "sdcard");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => System.Environment.TickCount64 - Device.Current.BootTime;
    }
}

namespace Android.Net
{
    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>Wi-Fi while the device's network is on; null when it is off.</summary>
        public NetworkInfo ActiveNetworkInfo => Device.Current.NetworkOn ? new NetworkInfo { IsConnected = true } : null;

        public NetworkInfo GetNetworkInfo(ConnectivityType type) =>
            new NetworkInfo { IsConnected = Device.Current.NetworkOn && type == ConnectivityType.Wifi };
    }
}

namespace Android.Util
{
    public static class Log
    {
        static void Write(string level, string tag, string msg)
        {
            var line = level + "/" + tag + ": " + msg;
            var logs = Device.Current?.Logs;
            if (logs != null) lock (logs) logs.Add(line);
        }
        public static void Debug(string tag, string msg) => Write("D", tag, msg);
        public static void Info(string tag, string msg) => Write("I", tag, msg);
        public static void Error(string tag, string msg) => Write("E", tag, msg);
        public static void Error(string tag, string msg, Java.Lang.Throwable tr) => Write("E", tag, msg + " " + tr?.Message);
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }

    /// <summary>The framework's own resources that the app uses.</summary>
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
        public static class Id
        {
            public const int Text1 = 16908308;
        }
    }
}
