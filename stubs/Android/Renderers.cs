// Stands in for the renderer part of Xamarin.Forms.Platform.Android and Xamarin.Forms.Maps.Android: the base classes
// the Android head's renderers derive from. The platform (Phone.Layout) makes the exported renderer of each element on
// the screen; these bases then do what Android and Forms do to it: the tabs in the action bar, the map's layout and
// region, the web view's loading. Nothing is drawn.
using System;
using System.ComponentModel;
using System.Linq;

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

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public TElement Element { get; private set; }
        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        /// <summary>The element is shown: the renderer gets it and its native view, hears its changes, and is put on the window.</summary>
        public void SetElement(VisualElement element)
        {
            Element = (TElement)element;
            MakeControl();
            OnElementChanged(new ElementChangedEventArgs<TElement>(null, Element));
            element.PropertyChanged += OnElementPropertyChanged;
            OnShown();
        }

        internal virtual void MakeControl() { }
        internal virtual void OnShown() { }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        public TNativeView Control { get; private set; }
        internal override void MakeControl() => Control = Activator.CreateInstance<TNativeView>();
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button> { }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText> { }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView> { }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        internal override void OnShown() => Load();

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                Load();
        }

        void Load()
        {
            if (Element.Source is HtmlWebViewSource source)
                Control.LoadDataWithBaseURL("file:///android_asset/", source.Html, "text/html", "UTF-8", null);
        }
    }

    /// <summary>Puts a tab per page in the activity's action bar; the window shows it, then draws it again on each
    /// change of the current page.</summary>
    public class TabbedRenderer : VisualElementRenderer<TabbedPage>
    {
        internal override void OnShown()
        {
            var tabs = ((global::Android.App.Activity)Context).ActionBar.Tabs;
            tabs.Clear();
            tabs.AddRange(Element.Children.Select(_ => new global::Android.App.ActionBar.Tab()));
            OnWindowVisibilityChanged(global::Android.Views.ViewStates.Visible);
            OnDraw(new global::Android.Graphics.Canvas());
            Element.CurrentPageChanged += (s, e) => OnDraw(new global::Android.Graphics.Canvas());
        }
    }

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

        /// <summary>Laid out on the screen; then the camera settles on the region MoveToRegion asked for, and the map
        /// reports it as its VisibleRegion.</summary>
        internal override void OnShown()
        {
            OnLayout(true, 0, 0, 1080, 1920);
            if (Element.VisibleRegion != null)
                Element.MoveToRegion(Element.VisibleRegion);
        }
    }
}
