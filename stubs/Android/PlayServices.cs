// Stand-in for Android.Locations and the Play-services location bindings (Android.Gms.*) as the
// app calls them: location providers follow the device's location switch; GoogleApiClient
// connects at once; a geofencing request needs at least one fence; AddGeofencesAsync records the
// fences on the device and reports success; a fence transition that the device driver makes is
// sent through the fence's PendingIntent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidDevice;

namespace Android.Locations
{
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class Location : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        /// <summary>
        /// The provider name is ignored, so every provider reports the device's one location
        /// switch. Android's LocationManager answers for each provider separately.
        /// </summary>
        public bool IsProviderEnabled(string provider) => Device.Current.LocationOn;
    }
}

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public int ErrorCode { get; set; }
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object { }

    public class Statuses : Java.Lang.Object
    {
        public int StatusCode { get; }
        public bool IsSuccess => StatusCode == 0;
        public Statuses(int statusCode) { StatusCode = statusCode; }
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(Android.Gms.Common.ConnectionResult result);
        }

        readonly List<IConnectionCallbacks> callbacks = new List<IConnectionCallbacks>();
        public bool IsConnected { get; private set; }

        /// <summary>Connects and calls OnConnected back on the UI thread.</summary>
        public void Connect()
        {
            // Connecting always succeeds, and IsConnected turns true before OnConnected runs. The
            // real client connects asynchronously and can fail.
            IsConnected = true;
            Device.Current.Post(() => callbacks.ForEach(c => c.OnConnected(null)));
        }

        public void Disconnect() => IsConnected = false;

        public class Builder : Java.Lang.Object
        {
            readonly GoogleApiClient client = new GoogleApiClient();
            public Builder(Context context) { }
            public Builder AddConnectionCallbacks(IConnectionCallbacks listener) { client.callbacks.Add(listener); return this; }
            /// <summary>
            /// The listener is dropped, so OnConnectionFailed is never called in this stub.
            /// </summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;
            public Builder AddApi(Api api) => this;
            public GoogleApiClient Build() => client;
        }
    }
}

namespace Android.Gms.Location
{
    using Android.Gms.Common.Apis;

    public interface IGeofence
    {
        string RequestId { get; }
    }

    public static class Geofence
    {
        public const int GeofenceTransitionEnter = 1;
        public const int GeofenceTransitionExit = 2;
    }

    public static class GeofenceStatusCodes
    {
        public const int GeofenceNotAvailable = 1000;
        public const int GeofenceTooManyGeofences = 1001;
        public const int GeofenceTooManyPendingIntents = 1002;
    }

    class GeofenceData : Java.Lang.Object, IGeofence
    {
        public string RequestId { get; set; }
        public double Latitude, Longitude;
        public float Radius;
        public long Expiration;
        public int Transitions;
    }

    public class GeofenceBuilder : Java.Lang.Object
    {
        readonly GeofenceData data = new GeofenceData();
        public GeofenceBuilder SetRequestId(string requestId) { data.RequestId = requestId; return this; }
        public GeofenceBuilder SetCircularRegion(double latitude, double longitude, float radius) { data.Latitude = latitude; data.Longitude = longitude; data.Radius = radius; return this; }
        public GeofenceBuilder SetExpirationDuration(long durationMillis) { data.Expiration = durationMillis; return this; }
        public GeofenceBuilder SetTransitionTypes(int transitionTypes) { data.Transitions = transitionTypes; return this; }
        public IGeofence Build() => data;
    }

    public class GeofencingRequest : Java.Lang.Object
    {
        public const int InitialTriggerEnter = 1;
        public IList<IGeofence> Geofences { get; } = new List<IGeofence>();
        public int InitialTrigger { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly GeofencingRequest request = new GeofencingRequest();
            public Builder SetInitialTrigger(int initialTrigger) { request.InitialTrigger = initialTrigger; return this; }
            public Builder AddGeofences(IList<IGeofence> geofences) { foreach (var g in geofences) request.Geofences.Add(g); return this; }
            public GeofencingRequest Build() => request.Geofences.Count > 0 ? request : throw new Java.Lang.IllegalArgumentException("No geofence has been added to this request.");
        }
    }

    public interface IGeofencingApi
    {
        Task<Statuses> AddGeofencesAsync(GoogleApiClient client, GeofencingRequest request, PendingIntent pendingIntent);
    }

    class GeofencingApi : IGeofencingApi
    {
        /// <summary>Records the fences on the device (a fence of the same id is replaced) and reports success.</summary>
        public Task<Statuses> AddGeofencesAsync(GoogleApiClient client, GeofencingRequest request, PendingIntent pendingIntent)
        {
            var device = Device.Current;
            foreach (GeofenceData g in request.Geofences.Cast<GeofenceData>())
            {
                device.Geofences.RemoveAll(f => f.RequestId == g.RequestId);
                // Expiration and transition types are not copied to the device fence, so they play
                // no part here, unlike Play services, which honours both.
                device.Geofences.Add(new Device.Fence { RequestId = g.RequestId, Latitude = g.Latitude, Longitude = g.Longitude, Radius = g.Radius, Operation = pendingIntent });
            }
            // Status 0 comes back every time: the client's connection, the location switch and the
            // fence count go unchecked. Play services can answer with the GeofenceStatusCodes
            // errors, such as GeofenceNotAvailable when location is off.
            return Task.FromResult(new Statuses(0));
        }
    }

    public static class LocationServices
    {
        public static readonly Api API = new Api();
        public static readonly IGeofencingApi GeofencingApi = new GeofencingApi();
    }

    /// <summary>The fence transition carried by the intent a fence's PendingIntent sends.</summary>
    public class GeofencingEvent : Java.Lang.Object
    {
        internal const string TransitionExtra = "gms.geofence.transition";
        internal const string FencesExtra = "gms.geofence.fences";

        public bool HasError => ErrorCode != 0;
        public int ErrorCode { get; private set; }
        public int GeofenceTransition { get; private set; } = -1;
        public IList<IGeofence> TriggeringGeofences { get; private set; } = new List<IGeofence>();

        public static GeofencingEvent FromIntent(Intent intent)
        {
            var e = new GeofencingEvent();
            if (intent.Extras.TryGetValue(TransitionExtra, out var t)) e.GeofenceTransition = (int)t;
            else e.ErrorCode = GeofenceStatusCodes.GeofenceNotAvailable;
            if (intent.Extras.TryGetValue(FencesExtra, out var f))
                e.TriggeringGeofences = ((IEnumerable<string>)f).Select(id => (IGeofence)new GeofenceData { RequestId = id }).ToList();
            return e;
        }
    }
}
