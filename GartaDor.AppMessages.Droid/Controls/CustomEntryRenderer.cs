/*
 * Android renderer for CustomEntry that restyles the native text field: it clears the background,
 * sets a gray hint color, centers the text and applies a drawable background.
 */
using Android.Graphics;
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Droid.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CustomEntry), typeof(CustomEntryRenderer))]
namespace GartaDor.AppMessages.Droid.Controls
{
    public class CustomEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            if (Element != null)
            {
                Control?.SetBackgroundColor(Color.Transparent);
                Control?.SetHintTextColor(Color.Rgb(97, 92, 92));
                Control.Gravity = Android.Views.GravityFlags.Center;
                // Setting a background resource replaces the transparent background set above, so
                // this drawable decides the final look, while the hint color and gravity stay as
                // set.
                Control.SetBackgroundResource(Resource.Drawable.semborda);
            }
        }
    }
}
