/*
 * Launch screen that chooses where the user goes next from the saved login. With no saved LoginId
 * it waits and opens Login. Otherwise it checks for a connected network, validates the saved
 * LoginId and password with the server, and opens DashboardActivity on success or Login otherwise.
 * StartReceiver starts the AutoFence service when one of its broadcasts arrives.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using SmartAndroidSln.AppBAL;
using SmartAndroidSln.Activities;
using Android.Views;
using System.Threading;

namespace SmartAndroidSln
{
    /// <summary>
    /// NoHistory keeps this activity out of the back stack, so Back from the next screen does not
    /// return to the splash.
    /// </summary>
    [Activity(Label = "SmartMIS", Theme = "@style/Theme.Splash", LaunchMode = Android.Content.PM.LaunchMode.SingleTask, NoHistory = true, MainLauncher = true)]
    public class SplashActivity : Activity
    {
        ProgressDialog pgd;
        AppComLogic apl = new AppComLogic();
        SharedPreferenceHelperClass sharpf = new SharedPreferenceHelperClass();
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Registered on every OnCreate call. Unhandled exceptions raised through the Android
            // environment are passed to Login.LogUnhandledException.
            AndroidEnvironment.UnhandledExceptionRaiser += (sender, e) => Login.LogUnhandledException(e.Exception);
            string LoginId = sharpf.LoginId;
            string Password = sharpf.Password;

            //full screen, hide the system bars
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            // The flags hide both the status and navigation bars. ImmersiveSticky lets them
            // reappear briefly on a swipe and then hide again.
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.HideNavigation | SystemUiFlags.LowProfile
                                              | SystemUiFlags.Immersive | SystemUiFlags.ImmersiveSticky | SystemUiFlags.Fullscreen);
           
            if (LoginId == string.Empty)
            {
                // Sleeps 2,500 ms on the calling thread before Login is started.
                Thread.Sleep(2500);
                StartActivity(typeof(Login));
            }
            else
            {
                pgd = new ProgressDialog(this);
                pgd.SetCancelable(false);
                pgd.SetMessage("Connecting / Validating");
                pgd.SetProgressStyle(ProgressDialogStyle.Spinner);
                pgd.Max = 100;
                pgd.Show();
                var connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                var activeConnection = connectivityManager.ActiveNetworkInfo;

                // Validation is tried only when an active network exists and reports itself
                // connected.
                if ((activeConnection != null) && activeConnection.IsConnected)
                {
                    try
                    {
                        var LoginState = await apl.ValidateLogin(new SmartMISDAL.UserManagement { LoginId = LoginId, PWord = Password });
                        // Any response text containing "true" counts as a successful login.
                        if(LoginState.Contains("true"))
                        {
                            Intent dashboardActivity = new Intent(this, typeof(DashboardActivity));                  
                            StartActivity(dashboardActivity);
                        }
                        else
                        {
                            // A rejected login clears the stored preferences before Login opens.
                            sharpf.clearPreferences();
                            StartActivity(typeof(Login));
                        }
                    }
                    catch (Exception)
                    {
                        // A server that cannot be reached keeps the saved login and leads to login.
                        StartActivity(typeof(Login));
                    }
                }
                else
                {
                    AlertDialog.Builder adb = new AlertDialog.Builder(this);
                    adb.SetTitle("Network Connection").SetMessage("Please Check Your Internet Connection !!!").SetNeutralButton("OK", (a, e) =>
                    {
                        // OK finishes the splash without opening any other activity.
                        Finish();
                    });

                    adb.Create().Show();
                }

                // This runs after either branch, so the spinner is closed even when the network
                // alert is still showing.
                pgd.SetMessage("Authenticating");
                pgd.Dismiss();


            }
        }

       

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);            
            // Shows the "Welcome" extra from the returned intent as a long toast.
            Android.Widget.Toast.MakeText(this, data.GetStringExtra("Welcome") , Android.Widget.ToastLength.Long).Show();
        }


    }



    /// <summary>
    /// The receiver is exported and listens for boot and for the start action that AutoFence's
    /// retry alarm broadcasts; either one starts AutoFence.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = true, Name = "my.xamarin.bootcompletedreceiver")]
    [IntentFilter(new string[] { Intent.ActionBootCompleted, "android.intent.action.QUICKBOOT_POWERON" })]
    [IntentFilter(new[] { "com.company.ACTION_START_SERVICE" }, Categories = new[] { Intent.CategoryDefault })]
    public class StartReceiver : BroadcastReceiver
    {
        // Starts AutoFence for every intent it receives, without checking which action arrived.
        public override void OnReceive(Context context, Intent intent)
        {
            context.StartService(new Intent(context, typeof(AutoFence)));
        }
    }


}
