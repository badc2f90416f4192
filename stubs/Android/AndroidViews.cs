// Stands in for part of Mono.Android: the views, colours and web view the Android head's renderers call. Nothing draws
// here (the host shows the Forms pages as text), so these keep no pixels, only what the renderers give them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags { CenterVertical = 0x10, Center = 0x11 }

    public enum ViewStates { Visible = 0 }

    public class View
    {
        /// <summary>
        /// Android views take their Context as a constructor argument; here every view takes
        /// whatever Forms.Init last stored, which is null until then.
        /// </summary>
        public View() => Context = Xamarin.Forms.Forms.Context;

        public global::Android.Content.Context Context { get; }
        public int Id { get; set; }

        /// <summary>
        /// Neither background setter keeps anything here, while Android replaces the view's
        /// background drawable.
        /// </summary>
        public void SetBackgroundColor(global::Android.Graphics.Color color) { }
        public void SetBackgroundResource(int resid) { }
        public View FindViewById(int id) => Id == id ? this : (this as ViewGroup)?.Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        protected virtual void OnDraw(global::Android.Graphics.Canvas canvas) { }
        protected virtual void OnWindowVisibilityChanged(ViewStates visibility) { }
    }

    public class ViewGroup : View
    {
        internal List<View> Children { get; } = new List<View>();
        protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public class LayoutInflater
    {
        /// <summary>Builds the app's layout: a view per element, a widget of that name (TextView, ImageView) or else a
        /// ViewGroup, with the id its android:id names.</summary>
        public View Inflate(int resource, ViewGroup root) => Build(global::Android.App.Application.Context.Resources.GetLayout(resource));

        static View Build(XElement element)
        {
            // An element name with no widget class here becomes a plain ViewGroup, where Android's
            // inflater would fail to inflate an unknown class.
            var view = (View)Activator.CreateInstance(Type.GetType("Android.Widget." + element.Name.LocalName) ?? typeof(ViewGroup));
            var id = (string)element.Attribute(XName.Get("id", "http://schemas.android.com/apk/res/android"));
            if (id != null)
                view.Id = view.Context.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", view.Context.PackageName);
            foreach (var child in element.Elements())
                ((ViewGroup)view).Children.Add(Build(child));
            return view;
        }
    }
}

namespace Android.Widget
{
    public class TextView : global::Android.Views.View
    {
        public sealed class BufferType { }

        public global::Android.Views.GravityFlags Gravity { get; set; }
        public string Text { get; private set; }
        public global::Android.Content.Res.ColorStateList TextColors { get; private set; }
        public float TextSize { get; private set; }
        public void SetText(string text, BufferType type) => Text = text;
        public void SetTextColor(global::Android.Content.Res.ColorStateList colors) => TextColors = colors;
        /// <summary>
        /// The unit is ignored and the size is kept as given, while Android converts it to pixels
        /// by that unit.
        /// </summary>
        public void SetTextSize(global::Android.Util.ComplexUnitType unit, float size) => TextSize = size;
        public void SetHintTextColor(global::Android.Graphics.Color color) { }
    }

    public class EditText : TextView { }

    public class Button : TextView { }

    public class ImageView : global::Android.Views.View
    {
        internal int ImageResource { get; private set; }
        public void SetImageResource(int resId) => ImageResource = resId;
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
            // Only hex strings are read here; Android also accepts colour names such as red, which
            // make Convert throw in this stub.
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
        /// <summary>
        /// The colour is dropped, unlike Android's ColorDrawable, which keeps and draws it.
        /// </summary>
        public ColorDrawable(global::Android.Graphics.Color color) { }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList
    {
        public int DefaultColor { get; private set; }
        public static ColorStateList ValueOf(global::Android.Graphics.Color color) => new ColorStateList { DefaultColor = color.ToArgb() };
    }
}

namespace Android.Webkit
{
    public class WebView : global::Android.Views.ViewGroup
    {
        WebViewClient client;
        public int ContentHeight { get; private set; }
        public void SetWebViewClient(WebViewClient client) => this.client = client;

        /// <summary>"Loads" the HTML: its height is 20 a line of its text (a block tag or 40 characters end a line); then,
        /// as on Android, the client hears on the main thread that the page finished.</summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            var text = Regex.Replace(Regex.Replace(data, @"<(br|/p|/div|/li|/h\d)\b[^>]*>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", "");
            ContentHeight = 20 * text.Split('\n').Sum(line => 1 + line.Length / 40);
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => client?.OnPageFinished(this, baseUrl));
        }
    }

    public class WebViewClient
    {
        public virtual void OnPageFinished(WebView view, string url) { }
    }
}
