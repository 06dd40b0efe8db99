/*
 * Runs as an IntentService that decides whether to register geofences for the signed-in user. On
 * each intent it checks for a stored login, an active network and an enabled location provider. If
 * the network or location check fails, it sets a repeating alarm that re-sends the start action.
 * When all checks pass, it fetches fence parameters, stores the flags, builds a circular geofence
 * for each returned site and connects a GoogleApiClient. OnConnected then registers the fences,
 * and HandleResult cancels the retry alarm on success. mGeofenceList, mGeofencesAdded and
 * mGeofencePendingIntent are reset at the start of each handled intent and read later by the
 * connection callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

using Android.Gms.Common.Apis;
using Android.Gms.Location;
using SmartMISDAL.jsonobjects;
using SmartAndroidSln.Activities;
using SmartAndroidSln.AppBAL;
using Android.Net;
using Android.Content.PM;
using Android;

namespace SmartAndroidSln
{
	/// <summary>
	/// Exported = false means only this app can start the service by component name; the intent
	/// filter declares the same action string that ScheduleNextUpdate, IsAlarmSet and HandleResult
	/// use.
	/// </summary>
	[Service(Exported = false)]
    [IntentFilter(new[] { "com.company.ACTION_START_SERVICE" })]
    public class AutoFence : IntentService, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, ILocationListener
    {
        // Server access object; GetParams supplies the fence flags and GetGeoParams supplies the
        // sites that become geofences.
        AppComLogic apl = new AppComLogic();
        private List<objGetEmployeeReturn> _objGetEmployeeReturn;
        // Replaced by the GetGeoParams result each time PopulateGeofenceList runs.
        private List<objGeoParamsReturn> _objGeoParamsReturn = new List<objGeoParamsReturn>();
        // Assigned by GetFenceParams; OnHandleIntent reads the returned list through a local of
        // the same name rather than this field.
        private List<objParamsReturn> _objParamsReturn = new List<objParamsReturn>();

        // LoginId gates all work, SetFParams stores the fence flags and IsAutoFence is read back
        // before fences are registered.
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();

        readonly string[] PermissionsLocation =
        {
      Android.Manifest.Permission.AccessFineLocation,
        };
        // Rebuilt empty for each handled intent, filled by PopulateGeofenceList and handed whole
        // to GetGeofencingRequest.
        protected IList<IGeofence> mGeofenceList;
        // Set to true before the client connects; OnConnected registers fences only while it is
        // true.
        private bool mGeofencesAdded;

        protected const string TAG = "AFence";
        protected GoogleApiClient mGoogleApiClient;
        // Set to null for each intent, so GetGeofencePendingIntent builds a PendingIntent when the
        // fences are added.
        private PendingIntent mGeofencePendingIntent;
        private Location _currentLocation;
        private LocationManager _locationManager;
        private string _locationProvider;
        private const int RequestLocationId = 0;

        // The name given to the base class names the worker thread that runs OnHandleIntent.
        public AutoFence() : base("AutoFence") { }

        // The base call queues the intent for OnHandleIntent. Returning Sticky replaces the
        // IntentService default and asks the system to recreate the service if it is killed.
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            base.OnStartCommand(intent, flags, startId);
            Log.Debug(TAG, "Starting service.");
            Toast.MakeText(this, "AFenceStarting service.", ToastLength.Long).Show();
            return StartCommandResult.Sticky;
        }
        public override void OnCreate()
        {
            base.OnCreate();
            Log.Debug(TAG, "OnCreate service.");
        }

        // This runs on the IntentService's worker thread, which stops the service when it returns,
        // so the parameter and site fetches are waited for here and their exceptions reach the
        // catch below.
        protected override void OnHandleIntent(Intent intent)
        {
            Log.Debug(TAG, "Inside OnHandleIntent");
            // Without a stored login id nothing is fetched and no retry alarm is set, so the
            // service stays idle until it is started again.
            if (string.IsNullOrEmpty(sharedPref.LoginId))
            {
                Log.Debug(TAG, "Please Login to SmartMIS Application to Activate Geofence");
                Toast.MakeText(this, "AFencePlease Login to SmartMIS Application to Activate Geofence", ToastLength.Long).Show();
            }
            else
            {
                // A null ActiveNetworkInfo means there is no network at all. Both no network and a
                // network that is not connected lead to the retry alarm.
                if (((ConnectivityManager)GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo == null || !((ConnectivityManager)GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo.IsConnected)
                {
                    Log.Debug(TAG, "No Network Connection");
                    ScheduleNextUpdate();
                }
                else
                {
                    // IsGPS passes when either the GPS or the network location provider is
                    // enabled.
                    if (IsGPS())
                    {
                        Log.Debug(TAG, "ISGPS2");
                        try
                        {
                            // Per-run state is reset before fetching, so fences from an earlier
                            // intent are never sent again.
                            mGeofenceList = new List<IGeofence>();
                            mGeofencePendingIntent = null;
                            mGeofencesAdded = true;
                            List<objParamsReturn> _objParamsReturn = GetFenceParams().GetAwaiter().GetResult();
                            bool IsAutoFence = false, IsFenceCheckIn = false, IsRegularCheckIn = false;
                            //Save Params to Shared Preferences

                            foreach (objParamsReturn _objParams in _objParamsReturn)
                            {
                                // Convert.ToBoolean on a string accepts only "True" or "False" in
                                // any letter case; any other text throws a FormatException that
                                // ends in the catch below. Each row overwrites the stored flags,
                                // so the last row wins; an empty list leaves the earlier stored
                                // flags in place.
                                IsAutoFence = Convert.ToBoolean(_objParams.AutoFence.ToString());
                                IsFenceCheckIn = Convert.ToBoolean(_objParams.FenceCheckIn.ToString());
                                IsRegularCheckIn = Convert.ToBoolean(_objParams.RegularCheckIn.ToString());
                                sharedPref.SetFParams(IsAutoFence, IsFenceCheckIn, IsRegularCheckIn);

                                Log.Debug(TAG, "InsideforeachFparamData");
                            }
                            Log.Debug(TAG, "AfterforeachFparamData");

                            // Fences are registered only when the site list was built without
                            // error, holds at least one site (a request with no geofences is
                            // refused) and the stored AutoFence flag is on.
                            if (PopulateGeofenceList().GetAwaiter().GetResult() && sharedPref.IsAutoFence && mGeofenceList.Count > 0)
                            {
                                Log.Debug(TAG, "InsidebGPS");
                                // Kick off the request to build GoogleApiClient.
                                BuildGoogleApiClient();
                                // Connect returns at once. Registration continues on a callback in
                                // OnConnected, or stops in OnConnectionFailed.
                                mGoogleApiClient = new GoogleApiClient.Builder(this).AddConnectionCallbacks(this).AddOnConnectionFailedListener(this).AddApi(LocationServices.API).Build();
                                Log.Debug(TAG, "InsideBuildGoogleApiClient()");
                                mGoogleApiClient.Connect();
                                Log.Debug(TAG, "AftermGoogleApiClient");
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // Failures from either fetch or from the flag conversion are only
                            // logged; this path sets no retry alarm.
                            Log.Debug(TAG, ex.Message);
                        }
                    }
                    else
                    {
                        Log.Debug(TAG, "Location Not Enabled");
                        // With location off, the same retry alarm as the offline case is used.
                        ScheduleNextUpdate();
                    }
                }
            }
           
        }

        protected void BuildGoogleApiClient(){ }

        // Runs after Connect succeeds. For SdkInt above M, the fine-location runtime permission
        // must be granted before adding the fences. On older versions only the provider check in
        // IsGPS is repeated. The client is disconnected after the attempt whether it succeeded or
        // failed.
        public async void OnConnected(Bundle connectionHint)
        {
            Log.Info(TAG, "Connected to GoogleApiClient");
            // It is possible that connection to the Google API client may be lost before the
            // geofences can be added.
            if (mGeofencesAdded && mGoogleApiClient.IsConnected)
            {
                try
                {
                    Statuses status;
                    if (Android.OS.Build.VERSION.SdkInt > BuildVersionCodes.M)
                    {
                        if (CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Permission.Granted)
                        {
                            status = await LocationServices.GeofencingApi.AddGeofencesAsync(mGoogleApiClient, GetGeofencingRequest(), GetGeofencePendingIntent());
                            HandleResult(status);
                        }
                        else
                        {
                            Log.Debug(TAG, ">23 Permission Not Granted");
                        }
                    }
                    else
                    {
                        if (IsGPS())
                        {
                            status = await LocationServices.GeofencingApi.AddGeofencesAsync(mGoogleApiClient, GetGeofencingRequest(), GetGeofencePendingIntent());
                            HandleResult(status);
                        }
                    }
                }
                catch (Java.Lang.SecurityException securityException)
                {
                    // Catch exception generated if the app does not use ACCESS_FINE_LOCATION permission.
                    LogSecurityException(securityException);
                }

                // Disconnecting here happens only after the awaited add has finished, because it
                // follows the await in the same branch.
                mGoogleApiClient.Disconnect();
            }
        }

        // Only logged; no reconnect or retry alarm follows.
        public void OnConnectionSuspended(int cause)
        {
            // The connection to Google Play services was lost for some reason.
            Log.Info(TAG, "Connection suspended");
        }

        // Only logged; fences stay unregistered until the service handles another intent.
        public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
            // Refer to the javadoc for ConnectionResult to see what error codes might be returned in
            // OnConnectionFailed.
            Log.Info(TAG, "Connection failed: ConnectionResult.getErrorCode() = " + result.ErrorCode);
        }

        // mGeofenceList must hold at least one geofence; OnHandleIntent connects only when Count >
        // 0.
        GeofencingRequest GetGeofencingRequest()
        {
            GeofencingRequest.Builder builder = new GeofencingRequest.Builder();

            // The INITIAL_TRIGGER_ENTER flag indicates that geofencing service should trigger a
            // GEOFENCE_TRANSITION_ENTER notification when the geofence is added and if the device
            // is already inside that geofence.
            builder.SetInitialTrigger(GeofencingRequest.InitialTriggerEnter);

            // Add the geofences to be monitored by geofencing service.
            builder.AddGeofences(mGeofenceList);

            // Return a GeofencingRequest.
            return builder.Build();
        }

        void LogSecurityException(Java.Lang.SecurityException securityException)
        {
            Log.Error(TAG, "Invalid location permission. " + "You need to use ACCESS_FINE_LOCATION with geofences", securityException);
        }
        public void HandleResult(Statuses status)
        {
            // On success the retry alarm and its PendingIntent are cancelled so the service is no
            // longer restarted every interval and IsAlarmSet lets a later offline start schedule
            // the alarm again. The PendingIntent has to match the one made in ScheduleNextUpdate
            // (same action and request code 0) for Cancel to find it.
            if (status.IsSuccess)
            {
                // Update state.
                 
                if (!mGeofencesAdded)
                {
                    mGeofencesAdded = true;
                }
                // mGeofencesAdded is always true at this point, so the toast always shows the
                // geofences_added string.
                Toast.MakeText(this, GetString(mGeofencesAdded ? Resource.String.geofences_added : Resource.String.geofences_removed), ToastLength.Short).Show();
                AlarmManager alarmManager = (AlarmManager)GetSystemService(Context.AlarmService);
                Intent i = new Intent("com.company.ACTION_START_SERVICE");
                PendingIntent pi = PendingIntent.GetBroadcast(this, 0, i, PendingIntentFlags.UpdateCurrent);
                Log.Debug(TAG, "Stopping Alarm BroadCast");
                alarmManager.Cancel(pi);
                pi.Cancel();
            }
            else
            {
                // Get the status code for the error and log it using a user-friendly message.
                String errorMessage = GeofenceErrorMessages.GetErrorString(this, status.StatusCode);
                Log.Error(TAG, errorMessage);
                Log.Debug(TAG, "HandleResult status not Success");
            }
        }

        // Request code 0 with the same explicit intent and UpdateCurrent returns the same
        // PendingIntent token on every call. This matches the existing intent for both adding and
        // removing fences.
        PendingIntent GetGeofencePendingIntent()
        {
            // Reuse the PendingIntent if we already have it.
            if (mGeofencePendingIntent != null)
            {
                return mGeofencePendingIntent;
            }
            Intent intent = new Intent(this, typeof(GeofenceTransitionsIntentService));
            // We use FLAG_UPDATE_CURRENT so that we get the same pending intent back when
            // calling addGeofences() and removeGeofences().
            return PendingIntent.GetService(this, 0, intent, PendingIntentFlags.UpdateCurrent);
        }

        // GetGeoParams is awaited outside the try, so its exceptions reach OnHandleIntent's catch.
        // Errors while building fences instead return false. Fences built before such an error
        // stay in the list, but the false result blocks registration.
        public async Task<bool> PopulateGeofenceList()
        {
            _objGeoParamsReturn = await apl.GetGeoParams();
            try
            {
                foreach (objGeoParamsReturn _objGeoParams in _objGeoParamsReturn)
                {
                    // Instantiate a new Geofence object.
                    mGeofenceList.Add(new GeofenceBuilder().SetRequestId(_objGeoParams.Name).SetCircularRegion(Convert.ToDouble(_objGeoParams.Lat), Convert.ToDouble(_objGeoParams.Lng), 100).SetExpirationDuration(-1).SetTransitionTypes(Geofence.GeofenceTransitionEnter | Geofence.GeofenceTransitionExit).Build());
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Debug(TAG, ex.Message);
                return false;
            }
            
        }
        // An exception from either provider query counts as that provider being disabled. The
        // result is true if at least one provider is on; for example, GPS off with network
        // location on returns true.
        public bool IsGPS()
        {
            {
                Log.Debug(TAG, "InsideISGPS");
                
                bool gps_enabled = false;
                LocationManager lm = (LocationManager)GetSystemService(LocationService);
                bool network_enabled = false;
                try
                {
                    gps_enabled = lm.IsProviderEnabled(LocationManager.GpsProvider);
                }
                catch (Exception ex) { }
                try
                {
                    network_enabled = lm.IsProviderEnabled(LocationManager.NetworkProvider);
                }
                catch (Exception ex) { }

                if (!gps_enabled && !network_enabled)
                {
                    Log.Debug(TAG, "Please check GPS  and Network Connectivity");
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        // Stores the server result in the field and returns it; failures from GetParams reach the
        // caller.
        public async Task<List<objParamsReturn>> GetFenceParams()
        {
            try
            {
                _objParamsReturn = await apl.GetParams();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _objParamsReturn;
        }

        // The ILocationListener members have empty bodies, and nothing in this class requests
        // location updates.
        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        public void OnLocationChanged(Location location)
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        // NoCreate returns null when no PendingIntent matches. Matching uses the action and
        // request code 0, the same values used by ScheduleNextUpdate and HandleResult.
        private bool IsAlarmSet()
        {
            Log.Debug(TAG, "Checking if Alarm Set");
            return PendingIntent.GetBroadcast(this, 0, new Intent("com.company.ACTION_START_SERVICE"), PendingIntentFlags.NoCreate) != null;
        }
        private void ScheduleNextUpdate()
        {
            Log.Debug(TAG, "ScheduleNextUpdate");
            Toast.MakeText(this, "AFenceScheduleNextUpdate", ToastLength.Long).Show();
            // Returning early keeps an existing alarm's timing rather than resetting it on every
            // failed start.
            if (IsAlarmSet())
            {
                Log.Debug(TAG, "Alarm already set");
                Toast.MakeText(this, "AFenceAlarm already set", ToastLength.Long).Show();

                return;
            }
            AlarmManager alarmManager = (AlarmManager)GetSystemService(Context.AlarmService);
            Intent i = new Intent("com.company.ACTION_START_SERVICE");
            PendingIntent pi = PendingIntent.GetBroadcast(this, 0, i, PendingIntentFlags.UpdateCurrent);
            // The interval is 10,000 ms, that is, 10 seconds.
            long SCAN_INTERVAL = 1000 * 10; //triggers every 10 sec
            long currenttimealarm = SystemClock.ElapsedRealtime() + SCAN_INTERVAL;
            // The first trigger is 10 s from now on the elapsed-realtime clock and wakes the
            // device. Because the alarm is inexact, the system may shift or batch later triggers.
            alarmManager.SetInexactRepeating(AlarmType.ElapsedRealtimeWakeup, currenttimealarm, SCAN_INTERVAL, pi);
            return;
        }
    }
}
