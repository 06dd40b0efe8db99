/*
 * Checks sign-in and start-up through the Login and Dashboard activities, reading the saved
 * session back through AppBAL.SharedPreferenceHelperClass. LoginTests cover empty fields, a good
 * login that stores the session values, a wrong password and an offline sign-in. LaunchTests
 * restart the device to check that a saved login is checked with the server again. The app opens
 * the dashboard while the login is valid and clears the login once the password has changed. It
 * keeps the login when the server is down, and offline it shows a Network Connection alert whose
 * OK closes the app.
 */
using Xunit;

namespace SmartAndroidSln.Tests
{
    public class LoginTests
    {
        [Fact]
        public void EmptyFieldsAreNamedOneAtATimeAndLoginStays()
        {
            using var app = new TestApp();
            var device = app.Device;
            Assert.IsType<Login>(device.CurrentActivity);

            // The missing username is reported first, and the password is reported only once a
            // username is present.
            device.Click("btnLogin");
            Assert.Equal("Please Enter Username", device.Snackbars[^1]);

            device.Type("ETUserName", "emp1");
            device.Click("btnLogin");
            Assert.Equal("Please Enter Password", device.Snackbars[^1]);
            Assert.IsType<Login>(device.CurrentActivity);
            Assert.Empty(device.Errors);
        }

        [Fact]
        public void GoodLoginStoresTheSessionAndOpensTheDashboard()
        {
            using var app = new TestApp();
            app.SignIn("rec1", "rec@123");
            Assert.IsType<Activities.DashboardActivity>(app.Device.CurrentActivity);
            var session = new AppBAL.SharedPreferenceHelperClass();
            // A good login stores the login id, password, empid, user type and user id together,
            // along with the HR email and a non-empty Fyear.
            Assert.Equal(("rec1", "rec@123", "102", "RECOMMEND", "U502"), (session.LoginId, session.Password, session.empid, session.UserType, session.UserId));
            Assert.Equal("hr@smartmis.local", session.HREmailId);
            Assert.False(string.IsNullOrEmpty(session.Fyear));
        }

        [Fact]
        public void WrongPasswordShowsTheServersReplyAndStoresNothing()
        {
            using var app = new TestApp();
            app.SignIn("emp1", "wrong");
            // The server's reply is in the second-to-last snackbar, after the "Invalid Credentials
            // :: " prefix, because another snackbar follows it.
            Assert.StartsWith("Invalid Credentials :: ", app.Device.Snackbars[^2]);
            Assert.Contains("Invalid LoginId or Password", app.Device.Snackbars[^2]);
            Assert.IsType<Login>(app.Device.CurrentActivity);
            // An empty LoginId means that the failed login saved nothing.
            Assert.Equal("", new AppBAL.SharedPreferenceHelperClass().LoginId);
        }

        [Fact]
        public void OfflineLoginSaysSo()
        {
            using var app = new TestApp();
            app.Device.Network(false);
            app.SignIn("emp1", "emp@123");
            Assert.Equal("Your are not connected to internet!!!", app.Device.Snackbars[^1]);
            Assert.IsType<Login>(app.Device.CurrentActivity);
        }
    }

    public class LaunchTests
    {
        [Fact]
        public void FirstLaunchGoesFromTheSplashToLogin()
        {
            using var app = new TestApp();
            Assert.IsType<Login>(app.Device.CurrentActivity);
            Assert.Null(app.Device.TopDialog());
            Assert.Equal("", new AppBAL.SharedPreferenceHelperClass().LoginId);
            // Back on Login closes the app, leaving no current activity.
            app.Device.Back();
            Assert.Null(app.Device.CurrentActivity);
            Assert.Empty(app.Device.Errors);
        }

        [Fact]
        public void SavedLoginIsValidatedAgainOnRestart()
        {
            using var app = new TestApp();
            app.SignIn("emp1", "emp@123");
            app.Device.Restart();
            Assert.IsType<Activities.DashboardActivity>(app.Device.CurrentActivity);

            // Changing the password in the store makes the saved credentials fail the next
            // validation, which clears them.
            app.Store.Employees.Find(e => e.LoginId == "emp1").Password = "changed";
            app.Device.Restart();
            Assert.IsType<Login>(app.Device.CurrentActivity);
            Assert.Equal("", new AppBAL.SharedPreferenceHelperClass().LoginId);
        }

        [Fact]
        public void ServerDownKeepsTheSavedLoginAndOpensLogin()
        {
            using var app = new TestApp();
            app.SignIn("emp1", "emp@123");
            // With the server unavailable the saved login cannot be checked, so Login opens but
            // the saved login id stays.
            app.ServerUnavailable();
            app.Device.Restart();
            Assert.IsType<Login>(app.Device.CurrentActivity);
            Assert.Equal("emp1", new AppBAL.SharedPreferenceHelperClass().LoginId);
            Assert.Empty(app.Device.Errors);
        }

        [Fact]
        public void SavedLoginOfflineShowsTheNetworkAlertAndOkCloses()
        {
            using var app = new TestApp();
            app.SignIn("emp1", "emp@123");
            app.Device.Network(false);
            app.Device.Restart();
            Assert.Equal("Network Connection", app.Device.TopDialog().TitleText);
            // Pressing OK on the offline alert closes the app, leaving no activity.
            app.Device.DialogButton("OK");
            Assert.Null(app.Device.CurrentActivity);
        }
    }
}
