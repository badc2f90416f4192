/*
 * Android renderer for DownloadButton that sets the native text size in device-independent pixels
 * from the Forms font size, on first attach and whenever the Font property changes.
 */
using System.ComponentModel;
using Android.Widget;
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DownloadButton), typeof(DpButtonRenderer))]
namespace GartaDor.AppMessages.Droid.Renderers
{
    public class DpButtonRenderer : ButtonRenderer
    {
        protected void SetFontSizeAgain()
        {
            Android.Widget.Button button = Control;
            var view = Element;

            if (button != null && view != null)
            {
                // Dip, unlike Sp, ignores the user's system font scale, so the button text stays
                // the same size whatever that setting is.
                button.SetTextSize(Android.Util.ComplexUnitType.Dip, view.Font.ToScaledPixel());
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            SetFontSizeAgain();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Other property changes may go through base rendering, which can set the size again,
            // but only a Font change reapplies the dip size here.
            if (e.PropertyName == Xamarin.Forms.Button.FontProperty.PropertyName)
            {
                SetFontSizeAgain();
            }
        }
    }
}
