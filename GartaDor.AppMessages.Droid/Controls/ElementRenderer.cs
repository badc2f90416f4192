/*
 * Android renderer for ClinicCategoryId that gives the view a red button drawable as its
 * background and otherwise leaves rendering to the base VisualElementRenderer.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content.Res;
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Droid.Controls;

[assembly: ExportRenderer(typeof(ClinicCategoryId), typeof(ElementRenderer))]
namespace GartaDor.AppMessages.Droid.Controls
{
    public class ElementRenderer : Xamarin.Forms.Platform.Android.VisualElementRenderer<Xamarin.Forms.View>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            // The background is set before base.OnElementChanged runs.
            this.SetBackgroundResource(Resource.Drawable.redbutton_bg);
            base.OnElementChanged(e);
        }
    }
}
