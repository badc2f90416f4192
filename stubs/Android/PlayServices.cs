// Stands in for Xamarin.Firebase (FirebaseApp, the instance-id token), Xamarin.GooglePlayServices.Maps (GoogleMap and
// its markers), Xamarin.Forms.Maps' Android Init and ZXing.Net.Mobile's scanner setup, as the Android head calls them.
// The Firebase token is made once and kept in the shared preferences "com.google.firebase.iid" (key "token").
using System;
using Android.Gms.Maps.Model;

namespace Firebase
{
    public class FirebaseOptions
    {
        public class Builder
        {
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
        GoogleMap map;
        public void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(map = map ?? new GoogleMap());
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

        // Raised when the user taps a marker's info window; nobody taps a map here.
#pragma warning disable CS0067
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
#pragma warning restore CS0067
        public UiSettings UiSettings { get; } = new UiSettings();

        public void Clear() { }
        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) { }
        public void AddPolyline(PolylineOptions options) { }

        public Marker AddMarker(MarkerOptions options) => new Marker(options.Position);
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
    }

    public class MarkerOptions
    {
        public LatLng Position { get; private set; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) => this;
        public MarkerOptions SetSnippet(string snippet) => this;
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
