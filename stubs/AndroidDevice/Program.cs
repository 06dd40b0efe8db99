// Stand-in for the phone: loads the app, starts its MainLauncher activity and takes one command a
// line from stdin (so a file can be piped in), printing what each changes.
//   dotnet run --project stubs/AndroidDevice -- [--api http://127.0.0.1:5080/] [--data ./device-data]
using System;
using System.Linq;
using AndroidDevice;
using SmartAndroidSln.SmartMISAPI;

// Takes --api and --data as name-value pairs and adds a missing trailing slash to API address.
// Changes keeps four counters so that, after launch and after each command, only toasts,
// snackbars, logs and crash first lines added since the last report print, then the current
// activity and top dialog. A throwing command prints its error and reading goes on.
string api = null, data = "device-data";
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--api") api = args[i + 1];
    else if (args[i] == "--data") data = args[i + 1];
}
if (api != null) SmartMISAPIClient.BaseAddress = api.EndsWith("/") ? api : api + "/";

var device = new Device(data);
int toasts = 0, snackbars = 0, logs = 0, errors = 0;
void Changes()
{
    foreach (var t in device.Toasts.Skip(toasts)) Console.WriteLine("toast: " + t);
    foreach (var s in device.Snackbars.Skip(snackbars)) Console.WriteLine("snackbar: " + s);
    foreach (var l in device.Logs.Skip(logs)) Console.WriteLine("log " + l);
    foreach (var e in device.Errors.Skip(errors)) Console.WriteLine("crash: " + e.Split('\n')[0]);
    (toasts, snackbars, logs, errors) = (device.Toasts.Count, device.Snackbars.Count, device.Logs.Count, device.Errors.Count);
    var top = device.TopDialog();
    Console.WriteLine("now: " + (device.CurrentActivity?.GetType().Name ?? "(closed)")
        + (top != null ? ", dialog " + (top.TitleText ?? top.GetType().Name) : ""));
}

device.Launch(typeof(SmartAndroidSln.Login).Assembly);
Changes();
string line;
while ((line = Console.ReadLine()) != null)
{
    var w = line.Trim().Split(' ', 2);
    string rest = w.Length > 1 ? w[1] : "";
    string[] a = rest.Split(' ');
    if (w[0] == "" || w[0].StartsWith("#")) continue;
    Console.WriteLine("> " + line.Trim());
    try
    {
        switch (w[0])
        {
            case "screen": Console.Write(device.Screen()); break;
            case "type": device.Type(a[0], rest.Substring(a[0].Length).TrimStart()); break;
            case "click": device.Click(rest); break;
            case "item": device.Item(a[0], int.Parse(a[1])); break;
            case "select": device.Select(a[0], int.Parse(a[1])); break;
            case "row":
                if (a[2] == "click") device.RowClick(a[0], int.Parse(a[1]), a[3]);
                else device.RowType(a[0], int.Parse(a[1]), a[3], string.Join(' ', a.Skip(4)));
                break;
            case "dialog": device.DialogButton(rest); break;
            case "dialogtype": device.DialogType(rest); break;
            case "date": device.Date(DateTime.Parse(rest)); break;
            case "time": device.Time(TimeSpan.Parse(rest)); break;
            case "menu": if (rest == "") Console.WriteLine(string.Join(", ", device.MenuItems())); else device.Menu(rest); break;
            case "back": device.Back(); break;
            case "network": device.Network(rest == "on"); break;
            case "location": device.Location(rest == "on"); break;
            case "alarm": device.FireAlarms(); break;
            case "boot": device.Boot(); break;
            case "fence": device.FenceTransition(a[0] == "enter", rest.Substring(a[0].Length).Trim()); break;
            case "geofences":
                foreach (var f in device.Geofences) Console.WriteLine($"geofence {f.RequestId} {f.Latitude},{f.Longitude} r={f.Radius}");
                foreach (var al in device.Alarms) Console.WriteLine($"alarm every {al.Interval} ms -> {al.Operation.Intent.Action}");
                break;
            case "rotate": device.Rotate(); break;
            case "restart": device.Restart(); break;
            case "quit": device.Dispose(); return;
            default: Console.WriteLine("unknown command " + w[0]); break;
        }
    }
    catch (Exception e) { Console.WriteLine("error: " + e.Message); }
    Changes();
}
device.Dispose();
