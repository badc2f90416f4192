/*
 * Android renderer for DownloadLabel that sets the native text size in device-independent pixels
 * from the Forms font size, ignoring the system font scale.
 */
using System.ComponentModel;
using Android.Widget;
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DownloadLabel), typeof(DpLabelRenderer))]
namespace GartaDor.AppMessages.Droid.Renderers
{
    public class DpLabelRenderer : LabelRenderer
    {
        protected void SetFontSizeAgain()
        {
            TextView textView = Control;
            var view = Element;
            if (textView != null && view != null)
            {
                textView.SetTextSize(Android.Util.ComplexUnitType.Dip, view.Font.ToScaledPixel());
            }

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            SetFontSizeAgain();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Runs on every property change, not only Font, so base handling of any property
            // cannot leave a scaled size in place.
            SetFontSizeAgain();
        }
    }
}
