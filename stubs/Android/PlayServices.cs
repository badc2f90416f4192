// Stands in for Xamarin.Firebase (FirebaseApp, the instance-id token), Xamarin.GooglePlayServices.Maps (GoogleMap and
// its markers), Xamarin.Forms.Maps' Android Init and ZXing.Net.Mobile's scanner setup, as the Android head calls them.
// The Firebase token is made once and kept in the shared preferences "com.google.firebase.iid" (key "token").
using System;
using System.Collections.Generic;
using Android.Gms.Maps.Model;

namespace Firebase
{
    public class FirebaseOptions
    {
        public class Builder
        {
            /// <summary>
            /// Each setter here ignores its value, and Build gives options that hold none of them;
            /// the real builder keeps each value for the app it configures.
            /// </summary>
            public Builder SetApplicationId(string value) => this;
            public Builder SetApiKey(string value) => this;
            public Builder SetDatabaseUrl(string value) => this;
            public Builder SetGcmSenderId(string value) => this;
            public Builder SetStorageBucket(string value) => this;
            public FirebaseOptions Build() => new FirebaseOptions();
        }
    }

    public class FirebaseApp
    {
        public static FirebaseApp InitializeApp(global::Android.Content.Context context, FirebaseOptions options) => new FirebaseApp();
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The app's token: made on the first call, then the same one, also after a restart.</summary>
        public string GetToken(string authorizedEntity, string scope)
        {
            // The arguments are ignored and the token is a random GUID made on the device; the
            // real call asks Firebase's servers for a token and blocks while it waits.
            var preferences = global::Android.App.Application.Context.GetSharedPreferences("com.google.firebase.iid", global::Android.Content.FileCreationMode.Private);
            lock (Instance)
            {
                var token = preferences.GetString("token", null);
                if (token == null)
                    preferences.Edit().PutString("token", token = Guid.NewGuid().ToString("N")).Commit();
                return token;
            }
        }
    }

    /// <summary>The host delivers a token refresh (com.google.firebase.INSTANCE_ID_EVENT) by calling OnTokenRefresh.</summary>
    public class FirebaseInstanceIdService : global::Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : global::Android.Views.ViewGroup
    {
        internal GoogleMap Map { get; private set; }
        /// <summary>
        /// The callback runs at once on the caller's thread, unlike the real GetMapAsync, which
        /// calls it later on the main thread once the map is ready.
        /// </summary>
        public void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(Map = Map ?? new GoogleMap());
    }

    public class UiSettings
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool ZoomGesturesEnabled { get; set; }
        public bool ScrollGesturesEnabled { get; set; }
    }

    public class GoogleMap
    {
        public interface IInfoWindowAdapter
        {
            global::Android.Views.View GetInfoContents(Marker marker);
            global::Android.Views.View GetInfoWindow(Marker marker);
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) => Marker = marker;
            public Marker Marker { get; }
        }

        /// <summary>Raised when the user taps a marker's info window (the host's "info TITLE").</summary>
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public UiSettings UiSettings { get; } = new UiSettings();
        internal List<Marker> Markers { get; } = new List<Marker>();

        public void Clear() => Markers.Clear();
        /// <summary>
        /// The adapter is ignored, and AddPolyline draws nothing, unlike the real map.
        /// </summary>
        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) { }
        public void AddPolyline(PolylineOptions options) { }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options.Position) { Title = options.Title, Snippet = options.Snippet };
            Markers.Add(marker);
            return marker;
        }

        internal void ClickInfoWindow(Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public readonly double Latitude, Longitude;
    }

    public class Marker
    {
        public Marker(LatLng position) => Position = position;
        public LatLng Position { get; }
        public string Title { get; internal set; }
        public string Snippet { get; internal set; }
    }

    public class MarkerOptions
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
    }

    public class PolylineOptions
    {
        public PolylineOptions InvokeColor(int color) => this;
        public PolylineOptions Add(LatLng point) => this;
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public static void Initialize(global::Android.App.Application app) { }
    }
}
