/*
 * Android renderer for CustomWebView that attaches a WebViewClient which, after a page loads, sets
 * the Forms element's HeightRequest to the page's content height, so the element grows to fit the
 * page.
 */
using GartaDor.AppMessages.Controls;
using GartaDor.AppMessages.Droid.Controls;
using System;
using System.Threading.Tasks;
using Android.Webkit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]

namespace GartaDor.AppMessages.Droid.Controls
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        internal class ExtendedWebViewClient : WebViewClient
        {
            readonly CustomWebViewRenderer _renderer;

            public ExtendedWebViewClient(CustomWebViewRenderer renderer) => _renderer = renderer;

            /// <summary>
            /// async void, so the waiting happens after this method has returned to WebView and
            /// base.OnPageFinished can run before the height is set.
            /// </summary>
            public override async void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                if (_renderer._xwebView != null)
                {
                    int delayMaxAttempts = 10;
                    // Post-decrement allows at most 10 waits of 100 ms, about one second; if the
                    // height is still 0 then, HeightRequest is set to 0.
                    while (view.ContentHeight == 0 && delayMaxAttempts-- > 0)
                    {
                        await Task.Delay(100);
                    }

                    _renderer._xwebView.HeightRequest = view.ContentHeight;
                }
                base.OnPageFinished(view, url);
            }
        }

        /// <summary>
        /// The element this renderer shows, the one its client resizes.
        /// </summary>
        private CustomWebView _xwebView;
        private Android.Webkit.WebView _webView;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            _xwebView = e.NewElement as CustomWebView;
            _webView = Control;
            // The client is set only on the first attach; a later element change reuses the client
            // already on the native view.
            if (e.OldElement == null)
            {
                _webView.SetWebViewClient(new ExtendedWebViewClient(this));
            }
        }
    }
}
