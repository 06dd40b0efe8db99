/*
 * Tests background geofencing and crash logging on the device model. GeofenceTests sign in and
 * expect one fence per server site, named after the site and with radius 100. When the network or
 * location is off, the app sets a single retry alarm instead. Firing that alarm once the network
 * is back registers the fences and clears the alarm. Not being signed in only produces a toast,
 * and fence transitions are logged with the fence's name. CrashLogTests throw on the UI thread and
 * read the log file the app writes under external storage.
 */
using System.IO;
using System.Linq;
using AndroidDevice;
using Xunit;

namespace SmartAndroidSln.Tests
{
    public class GeofenceTests
    {
        /// <summary>
        /// Request ids are sorted so that they can be compared with the sorted site names
        /// regardless of the order they were registered in.
        /// </summary>
        static string[] Fences(Device device) => device.Geofences.Select(f => f.RequestId).OrderBy(n => n).ToArray();

        [Fact]
        public void SigningInRegistersOneFencePerServerSite()
        {
            using var app = new TestApp();
            app.SignIn("emp1", "emp@123");
            Assert.Equal(app.Store.Sites.Select(s => s.Name).OrderBy(n => n), Fences(app.Device));
            Assert.All(app.Device.Geofences, f => Assert.Equal(100, f.Radius));
            Assert.Contains("Geofences Added", app.Device.Toasts);
            Assert.Empty(app.Device.Alarms);
        }

        [Fact]
        public void OfflineStartsSetOneRetryAlarmWhoseFiringRegistersTheFences()
        {
            using var app = new TestApp();
            app.SignIn("emp1", "emp@123");
            // Clearing the fences that sign-in registered means that any fences counted later come
            // only from the boots or the alarm.
            app.Device.Geofences.Clear();
            app.Device.Network(false);
            app.Device.Boot();
            // A second offline boot must still leave just one alarm, so repeated starts do not
            // stack retries.
            app.Device.Boot();
            Assert.Single(app.Device.Alarms);
            Assert.Empty(app.Device.Geofences);

            app.Device.Network(true);
            app.Device.FireAlarms();
            Assert.Equal(app.Store.Sites.Count, app.Device.Geofences.Count);
            Assert.Empty(app.Device.Alarms);
        }

        [Fact]
        public void ABootStartRegistersTheFencesBeforeTheServiceStopsEvenWithASlowServer()
        {
            using var app = new TestApp();
            app.SignIn("emp1", "emp@123");
            app.Device.Geofences.Clear();
            // The delayed server replies check that the boot start waits for the sites and adds
            // every fence before it returns.
            app.ServerSlow(300);
            app.Device.Boot();
            Assert.Equal(app.Store.Sites.Count, app.Device.Geofences.Count);
        }

        [Fact]
        public void NoServerSitesRegisterNothingAndDoNotCrash()
        {
            using var app = new TestApp();
            // The sites are emptied before sign-in, so the fence request receives an empty list.
            app.Store.Sites.Clear();
            app.SignIn("emp1", "emp@123");
            Assert.Empty(app.Device.Geofences);
            Assert.Empty(app.Device.Errors);
        }

        [Fact]
        public void LocationOffAlsoWaitsForTheRetryAlarm()
        {
            using var app = new TestApp();
            app.Device.Location(false);
            app.SignIn("emp1", "emp@123");
            Assert.Single(app.Device.Alarms);
            Assert.Empty(app.Device.Geofences);
        }

        [Fact]
        public void NotSignedInAutoFenceOnlyAsksToLogin()
        {
            using var app = new TestApp();
            app.Device.Boot();
            // The toast is matched against its whole text, including its leading characters.
            Assert.Contains("AFencePlease Login to SmartMIS Application to Activate Geofence", app.Device.Toasts);
            Assert.Empty(app.Device.Geofences);
            Assert.Empty(app.Device.Alarms);
        }

        [Fact]
        public void FenceTransitionsAreLoggedWithTheFenceName()
        {
            using var app = new TestApp();
            app.SignIn("emp1", "emp@123");
            string site = app.Store.Sites[0].Name;
            // true reports an entry and false an exit, and each appears in the log under the
            // GeofenceTransitionsIS tag with the site's name.
            app.Device.FenceTransition(true, site);
            app.Device.FenceTransition(false, site);
            Assert.Contains("I/GeofenceTransitionsIS: Entered: " + site, app.Device.Logs);
            Assert.Contains("I/GeofenceTransitionsIS: Exited: " + site, app.Device.Logs);
        }
    }

    public class CrashLogTests
    {
        [Fact]
        public void AnExceptionEscapingOnTheUiThreadIsWrittenToTheLogFile()
        {
            using var app = new TestApp();
            app.SignIn("hod1", "hod@123");
            // WaitIdle lets the posted action run and throw before the checks.
            app.Device.Post(() => throw new System.InvalidOperationException("The list went away"));
            app.Device.WaitIdle();

            Assert.Single(app.Device.Errors);
            string folder = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "MyFolder");
            // Assert.Single requires exactly one PELSALIX_log-*.txt file in MyFolder, and that
            // file must contain the exception's message.
            string log = File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "PELSALIX_log-*.txt")));
            Assert.Contains("The list went away", log);
        }
    }
}
