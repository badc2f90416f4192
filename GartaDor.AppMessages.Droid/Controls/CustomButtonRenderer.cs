/*
 * Android renderer for CustomButton that keeps the stock button drawing and only changes the
 * native button's gravity so its content is centered vertically.
 */
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Droid.Controls;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CustomButton), typeof(CustomButtonRenderer))]
namespace GartaDor.AppMessages.Droid.Controls
{
    public class CustomButtonRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            // Control is the native button created by the base call; the gravity change is skipped
            // when none exists.
            if (Control != null)
            {
                Control.Gravity = Android.Views.GravityFlags.CenterVertical;
            }
        }
    }
}
