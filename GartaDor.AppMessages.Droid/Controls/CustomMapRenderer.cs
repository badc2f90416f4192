/*
 * Android renderer for CustomMap that draws its pins as Google Maps markers, opens a pin's URL
 * when its info window is tapped, and hands the shared CustomMap a DrawDirection action that draws
 * its route. OnElementChanged takes the pin list and route collection from the Forms map and asks
 * for the native map; OnMapReady then wires events and settings. Markers are drawn on a
 * VisibleRegion change only while isDrawn is false, and a layout change resets that flag so the
 * next region change redraws them.
 */
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Droid.Controls;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CustomMap), typeof(CustomMapRenderer))]
namespace GartaDor.AppMessages.Droid.Controls
{
    public class CustomMapRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter, IOnMapReadyCallback
    {
        GoogleMap map;
        System.Collections.ObjectModel.ObservableCollection<Xamarin.Forms.Maps.Position> routeCoordinates;
        List<CustomPin> customPins;
        /// <summary>
        /// True once the markers are on the map; OnLayout sets it back to false when the view's
        /// bounds change.
        /// </summary>
        bool isDrawn;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var formsMap = (CustomMap)e.NewElement;
                customPins = formsMap.CustomPins;
                routeCoordinates = formsMap.RouteCoordinates;
                // GetMapAsync calls OnMapReady on this renderer once the native map is ready,
                // because the class implements IOnMapReadyCallback.
                Control.GetMapAsync(this);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // VisibleRegion is the trigger for drawing markers, so nothing is drawn until the
            // Forms map reports its first visible region.
            if (e.PropertyName.Equals("VisibleRegion"))
            {
                if (!isDrawn)
                {
                    // Clear removes everything from the native map, including polylines drawn by
                    // DrawDirection, before the markers are added again from customPins.
                    NativeMap.Clear();

                    foreach (CustomPin customPin in customPins)
                    {
                        MarkerOptions marker = new MarkerOptions();
                        marker.SetPosition(new LatLng(customPin.Pin.Position.Latitude, customPin.Pin.Position.Longitude));
                        marker.SetTitle(customPin.Pin.Label);
                        marker.SetSnippet(customPin.Pin.Address);
                        NativeMap.AddMarker(marker);
                    }
                    isDrawn = true;
                }
            }
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            this.NativeMap = googleMap;
            NativeMap.InfoWindowClick += NativeMap_InfoWindowClick;
            // Registering this renderer as the info window adapter makes Google Maps call
            // GetInfoWindow and GetInfoContents; both return null, so the default info window is
            // shown.
            NativeMap.SetInfoWindowAdapter(this);
            NativeMap.UiSettings.ZoomControlsEnabled = Map.HasZoomEnabled;
            NativeMap.UiSettings.ZoomGesturesEnabled = Map.HasZoomEnabled;
            NativeMap.UiSettings.ScrollGesturesEnabled = Map.HasScrollEnabled;
            map = googleMap;

            ((CustomMap)Element).DrawDirection = new Action(() =>
            {
                var polylineOptions = new PolylineOptions();
                // ARGB value: alpha 0x66 is 102 of 255, so the line is red at about 40% opacity.
                polylineOptions.InvokeColor(0x66FF0000);
                // routeCoordinates is read when DrawDirection runs, not now. Each run draws a new
                // polyline with the points it holds then.
                foreach (var position in routeCoordinates)
                {
                    polylineOptions.Add(new LatLng(position.Latitude, position.Longitude));
                }
                map.AddPolyline(polylineOptions);
            });
        }

        void NativeMap_InfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            // The pin is found by matching the marker's coordinates to a CustomPin position; a tap
            // on a marker with no matching pin throws.
            var customPin = GetCustomPin(e.Marker);
            if (customPin == null)
            {
                throw new Exception("Custom pin not found");
            }

            if (!string.IsNullOrWhiteSpace(customPin.Url))
            {
                var url = Android.Net.Uri.Parse(customPin.Url);
                var intent = new Intent(Intent.ActionView, url);
                // NewTask is needed because the activity is started from the application context,
                // not from an activity.
                intent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
        }

        CustomPin GetCustomPin(Marker marker)
        {
            var position = new Xamarin.Forms.Maps.Position(marker.Position.Latitude, marker.Position.Longitude);
            foreach (CustomPin pin in customPins)
            {
                // Exact equality of latitude and longitude; the first pin at that position wins,
                // and null is returned if none match.
                if (pin.Pin.Position == position)
                {
                    return pin;
                }
            }
            return null;
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            return null;
        }

        public View GetInfoWindow(Marker marker)
        {
            return null;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            if (changed)
            {
                // Only a real change in bounds clears the flag; a layout pass with the same bounds
                // keeps the markers already drawn.
                isDrawn = false;
            }
        }
    }
}
