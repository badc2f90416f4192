// Stands in for the renderer part of Xamarin.Forms.Platform.Android and Xamarin.Forms.Maps.Android: the base classes
// the Android head's renderers derive from, enough for them to build. The host shows Forms elements as text, so no
// renderer is made here.
using System;
using System.ComponentModel;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup where TElement : VisualElement
    {
        public TElement Element { get; private set; }
        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        public TNativeView Control { get; private set; }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button> { }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText> { }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView> { }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView> { }

    public class TabbedRenderer : VisualElementRenderer<TabbedPage> { }

    public static class FontExtensions
    {
        /// <summary>The font size in scaled pixels (sp), which is Forms' unit.</summary>
        public static float ToScaledPixel(this Font self) => (float)self.FontSize;
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : Platform.Android.ViewRenderer<Map, global::Android.Gms.Maps.MapView>
    {
        protected global::Android.Gms.Maps.GoogleMap NativeMap { get; set; }
        protected Map Map => Element;
    }
}
