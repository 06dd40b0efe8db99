using System;
using System.IO;
using System.Linq;
using Android.Widget;
using AndroidDevice;
using Microsoft.AspNetCore.Builder;
using SmartAndroidSln;
using SmartAndroidSln.SmartMISAPI;
using SmartMISApiStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartAndroidSln.Tests
{
    /// <summary>
    /// The app on a fresh device, launched as the launcher does, against the web API stand-in
    /// started in-process on a free loopback port.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        readonly WebApplication server;
        readonly string dataDir = Path.Combine(Path.GetTempPath(), "smartmis-test-" + Guid.NewGuid().ToString("N"));
        public ApiStore Store { get; } = ApiStore.LoadDefault();
        public Device Device { get; }

        public TestApp()
        {
            server = ApiServer.Create("http://127.0.0.1:0", Store);
            server.Use(async (context, next) =>
            {
                await System.Threading.Tasks.Task.Delay(delay);
                if (unavailable) context.Response.StatusCode = 503; else await next();
            });
            server.StartAsync().Wait();
            SmartMISAPIClient.BaseAddress = server.Urls.First() + "/";
            Device = new Device(dataDir);
            Device.Launch(typeof(Login).Assembly);
        }

        /// <summary>A fresh app, signed in through Login (on the dashboard).</summary>
        public static TestApp SignedIn(string user, string password)
        {
            var app = new TestApp();
            app.SignIn(user, password);
            return app;
        }

        public void SignIn(string user, string password)
        {
            Device.Type("ETUserName", user);
            Device.Type("ETPassword", password);
            Device.Click("btnLogin");
        }

        /// <summary>
        /// The app has no sign-out: the user clears the app's data, starts it again and signs in
        /// as another user (against the same server).
        /// </summary>
        public void SwitchUser(string user, string password)
        {
            Directory.Delete(Path.Combine(Device.DataDir, "shared_prefs"), true);
            Device.Restart();
            SignIn(user, password);
        }

        public string Text(string id) => Device.Find<TextView>(id).Text;

        /// <summary>Whether a view with this id (or a button with this caption) is shown.</summary>
        public bool Shown(string idOrCaption)
        {
            try { Device.Find(idOrCaption); return true; }
            catch (InvalidOperationException) { return false; }
        }

        public int Rows(string listId) => Device.Find<ListView>(listId).ChildCount;

        public string RowText(string listId, int row, string id) =>
            ((TextView)Device.Row(listId, row).FindViewById(Device.IdOf(id))).Text;

        /// <summary>This view's text in every row of the list.</summary>
        public string[] Column(string listId, string id) => Enumerable.Range(0, Rows(listId)).Select(i => RowText(listId, i, id)).ToArray();

        /// <summary>The top dialog's title and message; it is closed with OK.</summary>
        public (string title, string message) Answer()
        {
            var dialog = Device.TopDialog();
            Device.DialogButton("OK");
            return (dialog.TitleText, dialog.MessageText);
        }

        /// <summary>In the open month/year picker: picks the month and year of date and asks for the view.</summary>
        public void PickMonth(DateTime date)
        {
            Device.Item("lvFragmenthMonthSelection", date.Month - 1);
            Device.Item("lvFragmenthYearSelection", Array.IndexOf(Column("lvFragmenthYearSelection", "textviewsecltor"), date.Year.ToString()));
            Device.Click("btnGetConsolidatedView");
        }

        volatile bool unavailable;

        /// <summary>The web API is down: every later call of the app gets 503 Service Unavailable.</summary>
        public void ServerUnavailable() => unavailable = true;

        volatile int delay;

        /// <summary>Every later reply of the web API comes this much later.</summary>
        public void ServerSlow(int milliseconds) => delay = milliseconds;

        public void Dispose()
        {
            Device.Dispose();
            server.StopAsync().Wait();
            Directory.Delete(dataDir, true);
        }
    }
}
