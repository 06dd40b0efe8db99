/*
 * Runs for each geofencing intent as IntentService work, off the main thread, and only logs.
 * Errors are logged by their readable message. Enter and exit transitions are logged with the
 * request ids of the triggering fences, joined by commas.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Util;

namespace SmartAndroidSln
{
    /// <summary>
    /// Receives the geofence transitions sent through AutoFence's PendingIntent and logs each one
    /// with the names of the fences that triggered it.
    /// </summary>
    [Service(Exported = false)]
    public class GeofenceTransitionsIntentService : IntentService
    {
        const string TAG = "GeofenceTransitionsIS";

        public GeofenceTransitionsIntentService() : base(TAG) { }

        protected override void OnHandleIntent(Intent intent)
        {
            GeofencingEvent geofencingEvent = GeofencingEvent.FromIntent(intent);
            // An event with an error carries no usable transition, so the method stops after
            // logging.
            if (geofencingEvent.HasError)
            {
                Log.Error(TAG, GeofenceErrorMessages.GetErrorString(this, geofencingEvent.ErrorCode));
                return;
            }

            int transition = geofencingEvent.GeofenceTransition;
            // Only enter and exit are expected; any other kind, such as dwell, is logged as
            // invalid.
            if (transition == Geofence.GeofenceTransitionEnter || transition == Geofence.GeofenceTransitionExit)
            {
                string names = string.Join(", ", geofencingEvent.TriggeringGeofences.Select(g => g.RequestId));
                Log.Info(TAG, (transition == Geofence.GeofenceTransitionEnter ? "Entered: " : "Exited: ") + names);
            }
            else
            {
                Log.Error(TAG, "Invalid transition type: " + transition);
            }
        }
    }
}
