// Stands in for part of Mono.Android: the views, colours and web view the Android head's renderers call. Nothing draws
// here (the host shows the Forms pages as text), so these keep no pixels, only what the renderers read back.
using System;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags { CenterVertical = 0x10, Center = 0x11 }

    public enum ViewStates { Visible = 0 }

    public class View
    {
        public View() => Context = Xamarin.Forms.Forms.Context;

        public global::Android.Content.Context Context { get; }

        public void SetBackgroundColor(global::Android.Graphics.Color color) { }
        public void SetBackgroundResource(int resid) { }
        public View FindViewById(int id) => null;
        protected virtual void OnDraw(global::Android.Graphics.Canvas canvas) { }
        protected virtual void OnWindowVisibilityChanged(ViewStates visibility) { }
    }

    public class ViewGroup : View
    {
        protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public class LayoutInflater
    {
        public View Inflate(int resource, ViewGroup root) => new ViewGroup();
    }
}

namespace Android.Widget
{
    public class TextView : global::Android.Views.View
    {
        public sealed class BufferType { }

        public global::Android.Views.GravityFlags Gravity { get; set; }
        public void SetText(string text, BufferType type) { }
        public void SetTextColor(global::Android.Content.Res.ColorStateList colors) { }
        public void SetTextSize(global::Android.Util.ComplexUnitType unit, float size) { }
        public void SetHintTextColor(global::Android.Graphics.Color color) { }
    }

    public class EditText : TextView { }

    public class Button : TextView { }

    public class ImageView : global::Android.Views.View
    {
        public void SetImageResource(int resId) { }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Dip = 1 }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        Color(int argb) => this.argb = argb;

        public static Color Transparent => new Color(0);
        public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)0xFF000000) | red << 16 | green << 8 | blue);
        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            var value = Convert.ToUInt32(colorString.Substring(1), 16);
            return new Color(unchecked((int)(colorString.Length == 7 ? 0xFF000000 | value : value)));
        }
        public int ToArgb() => argb;
    }

    public class Canvas { }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(global::Android.Graphics.Color color) { }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList
    {
        public static ColorStateList ValueOf(global::Android.Graphics.Color color) => new ColorStateList();
    }
}

namespace Android.Webkit
{
    public class WebView : global::Android.Views.ViewGroup
    {
        public int ContentHeight { get; }
        public void SetWebViewClient(WebViewClient client) { }
    }

    public class WebViewClient
    {
        public virtual void OnPageFinished(WebView view, string url) { }
    }
}
