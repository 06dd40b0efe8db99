/*
 * Maps a geofence status code to a localized string resource for logging or display.
 */
using Android.Content;
using Android.Gms.Location;

namespace SmartAndroidSln
{
    /// <summary>
    /// Gives a readable message for a geofence status code.
    /// </summary>
    public static class GeofenceErrorMessages
    {
        /// <summary>
        /// The context is needed only to look up the string resources.
        /// </summary>
        public static string GetErrorString(Context context, int errorCode)
        {
            switch (errorCode)
            {
                case GeofenceStatusCodes.GeofenceNotAvailable:
                    return context.GetString(Resource.String.geofence_not_available);
                case GeofenceStatusCodes.GeofenceTooManyGeofences:
                    return context.GetString(Resource.String.geofence_too_many_geofences);
                case GeofenceStatusCodes.GeofenceTooManyPendingIntents:
                    return context.GetString(Resource.String.geofence_too_many_pending_intents);
                // Any other code, including a success code, gets the generic unknown-error
                // message.
                default:
                    return context.GetString(Resource.String.unknown_geofence_error);
            }
        }
    }
}
