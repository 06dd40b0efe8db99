/*
 * Shows a username and password form and, on button press, checks the fields and connectivity. It
 * then calls ValidateLogin through AppComLogic behind a spinner dialog. If the reply contains
 * "true", it opens DashboardActivity and closes itself; otherwise it shows a Snackbar. The message
 * property holds the pending error between steps and is shown and cleared at the end of each
 * click. A static helper writes an exception message to a Serilog rolling file on external
 * storage.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Support.V7.Widget;
using Android.Net;
using SmartAndroidSln.AppBAL;
using SmartMISDAL;
using Android.Support.Design.Widget;
using Android.Provider;
using System; 
using Serilog;

namespace SmartAndroidSln
{
    /// <summary>
    /// StateAlwaysHidden keeps the soft keyboard closed when the screen opens.
    /// </summary>
    [Activity(Label = "Login", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class Login : Activity
    {
        /// <summary>
        /// One instance is reused; LoginId and PWord are overwritten on every attempt.
        /// </summary>
        UserManagement um = new UserManagement();

        #region Declaration
        private EditText ETUserName, ETPassword;
        private Button btnLogin;
        private AppComLogic apl = new AppComLogic();
        private LinearLayout linearlayout;
        private ProgressDialog pgd;
        #endregion

        #region Properties
        /// <summary>
        /// Empty means no error so far; the first check that fails sets it, and later checks skip
        /// when it is already set.
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// Reset to true at each click and cleared by a failed field check.
        /// </summary>
        public bool canconnect { get; set; }
        #endregion

        #region OnCreate
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Login);

            // Initializeobj must run before GetSettings, which needs linearlayout as the Snackbar
            // parent.
            Initializeobj();

            GetSettings();
            HideKeyboard();

            btnLogin.Click += async (sender, e) =>
            {
                canconnect = true;
                var view = CurrentFocus;
                if (view != null)
                {
                    InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
                }
                message = "";
                // Username is checked first, and password only when no message is set, so one
                // error shows at a time; with both fields empty the user sees "Please Enter
                // Username" with focus on that field.
                if (string.IsNullOrEmpty(ETUserName.Text)) { message = "Please Enter Username"; ETUserName.Focusable = true; ETUserName.FocusableInTouchMode = true; ETUserName.RequestFocus();ETUserName.SetCursorVisible(true); canconnect = false; }
                if (string.IsNullOrEmpty(ETPassword.Text) && string.IsNullOrEmpty(message)) { message = "Please Enter Password"; ETPassword.Focusable = true; ETPassword.FocusableInTouchMode = true; ETPassword.RequestFocus();ETPassword.SetCursorVisible(true); canconnect = false; }
                
                if (canconnect == true)
                {
                    if (((ConnectivityManager)GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo != null && ((ConnectivityManager)GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo.IsConnected)
                    {
                        // Disabling the button stops a second submission while the call is
                        // awaited; it is enabled again after the result is handled.
                        btnLogin.Enabled = false;
                        pgd = new ProgressDialog(this);
                        pgd.SetCancelable(false);
                        pgd.SetMessage("Connecting");
                        pgd.SetProgressStyle(ProgressDialogStyle.Spinner);
                        pgd.Max = 100;
                        pgd.Show();
                        um.LoginId = ETUserName.Text;
                        um.PWord = ETPassword.Text;
                        string val = "";
                        try
                        {
                            // If ValidateLogin throws, val stays empty and the error is shown
                            // instead of "Invalid Credentials".
                            val = await apl.ValidateLogin(um);
                        }
                        catch (Exception ex) {
                            Android.Util.Log.Debug("weltara", ex.Message);
                            message = ex.Message;
                        }
                        try
                        {
                            pgd.SetMessage("Authenticating");
                            // Dismissing the dialog right after setting the message means
                            // "Authenticating" is hardly ever seen. Errors here are logged so the
                            // result handling below still runs.
                            pgd.Dismiss();
                        }
                        catch (Exception ex) { Android.Util.Log.Debug("Weltara", ex.Message); }
                        
                        // Any reply containing the lowercase substring "true" counts as success;
                        // Finish removes the login screen from the back stack.
                        if (val.Contains("true"))
                        {
                            Intent intent = new Intent(this, typeof(Activities.DashboardActivity));
                            StartActivity(intent);
                            Finish();
                        }
                        else if (string.IsNullOrEmpty(message))
                        {
                            // Setting message here also makes the closing block show it again.
                            message = "Invalid Credentials";
                            Snackbar.Make(linearlayout, "Invalid Credentials :: " + val, Snackbar.LengthLong).Show();
                        }
                        btnLogin.Enabled = true;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(message)) { message = "Your are not connected to internet!!!"; Snackbar.Make(linearlayout, message, Snackbar.LengthShort).Show(); }
                    }
                }
                
                // The pending message is shown once and cleared, so the next click starts with an
                // empty message.
                if (!string.IsNullOrEmpty(message))
                {
                    Snackbar.Make(linearlayout, message, Snackbar.LengthLong).Show(); message = string.Empty;
                }
            };
        }
        /// <summary>
        /// When nothing has focus yet, as is usual during OnCreate, no call is made.
        /// </summary>
        private void HideKeyboard()
        {
            var view = CurrentFocus;
            if (view != null)
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.NotAlways);
            }
        }
        /// <summary>
        /// When both Wi-Fi and mobile report connected, the mobile message wins because it is
        /// checked last.
        /// </summary>
        private void GetSettings()
        {
            //Get Wifi or Mobile Data Settings
            var connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            var isOnline = (activeConnection != null) && activeConnection.IsConnected;
            string status = "Please check your internet Connection";
            if (isOnline)
            {
                // on WiFi
                NetworkInfo mWifi = connectivityManager.GetNetworkInfo(ConnectivityType.Wifi);
                // on 3G
                NetworkInfo mobile = connectivityManager.GetNetworkInfo(ConnectivityType.Mobile);
                if (mWifi != null && mWifi.IsConnected) { status = "Connected via Wifi"; }
                if (mobile != null && mobile.IsConnected) { status = "Connected via Mobile Data"; }
            }
            Snackbar.Make(linearlayout, status, Snackbar.LengthLong).Show();
        }
        #endregion

        #region Initializeobj
        private void Initializeobj()
        {
            ETUserName = FindViewById<EditText>(Resource.Id.ETUserName);
            ETPassword = FindViewById<EditText>(Resource.Id.ETPassword);
            btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
            linearlayout = (LinearLayout)FindViewById(Resource.Id.linearLayout);
        }

        #endregion 

        #region ExceptionLogger
        /// <summary>
        /// The file name's {Date} placeholder is filled by Serilog's RollingFile sink, giving one
        /// file per day. The folder is created if missing. The logger is disposed when the method
        /// ends, which flushes it. Only the exception message is written, and any failure is
        /// swallowed so the helper itself never throws.
        /// </summary>
        internal static void LogUnhandledException(Exception exception)
        {
            try
            {
                string pathToNewFile = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory + "/MyFolder", "PELSALIX_log-{Date}.txt");
                if (!System.IO.Directory.Exists(Android.OS.Environment.ExternalStorageDirectory + "/MyFolder"))
                { new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory + "/MyFolder").Mkdirs(); }
                /*
                 * Create Logger Object
                 */
                using var log = new Serilog.LoggerConfiguration().WriteTo.RollingFile(pathToNewFile).CreateLogger();
                log.Information(exception.Message);
            }
            catch { }
        }

        #endregion 
    }
}
