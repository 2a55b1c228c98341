/*
 * Renders every Xamarin.Forms WebView with a native WebView that has JavaScript, script-opened
 * windows and DOM storage enabled. It loads the element's HTML or URL source once, when the native
 * view is created. MyWebViewClient shows each SSL, HTTP and load error as a short toast, and hands
 * links outside the http prefix to other apps through a view intent. The property-change override
 * adds nothing to the base, so only the source present at creation is loaded here.
 */
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MobileTAv4;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.App;
using Android.Net.Http;
using MobileTAv4.Views;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(MobileTAv4.Droid.Renderers.CustomWebViewRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class CustomWebViewRenderer : ViewRenderer<Xamarin.Forms.WebView, Android.Webkit.WebView>
    {
        Context _context;

        public CustomWebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // The native view is built only once per renderer; later element changes reuse it
            // without loading anything.
            if (Control == null)
            {
                var webview = new Android.Webkit.WebView(_context);
                webview.Settings.JavaScriptEnabled = true;
                webview.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                webview.Settings.LoadWithOverviewMode = true;
                webview.Settings.DomStorageEnabled = true;
                webview.SetWebViewClient(new MyWebViewClient());

                // SetNativeControl makes Control non-null, so this block cannot run a second time
                // for this renderer.
                SetNativeControl(webview);

                if (e.NewElement.Source is HtmlWebViewSource)
                {
                    var source = (HtmlWebViewSource)(e.NewElement.Source);
                    if (source != null)
                    {
                        // Loads the HTML string itself as UTF-8 text/html rather than fetching a
                        // page.
                        webview.LoadDataWithBaseURL("", source.Html, "text/html", "utf-8", "");
                    }
                }
                else if (e.NewElement.Source is UrlWebViewSource)
                {
                    var source = (UrlWebViewSource)(e.NewElement.Source);
                    if (source != null)
                    {
                        // A URL source is fetched, and MyWebViewClient decides whether each later
                        // navigation stays in the view.
                        webview.LoadUrl(source.Url);
                    }
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }
    }

    public class MyWebViewClient : WebViewClient
    {
        /// <summary>
        /// The base call cancels the load, as Android's default handling does. The toast then shows
        /// the primary SSL error.
        /// </summary>
        public override void OnReceivedSslError(Android.Webkit.WebView view, SslErrorHandler handler, SslError error)
        {
            base.OnReceivedSslError(view, handler, error);

            Toast.MakeText(view.Context.GetActivity(), error.PrimaryError.ToString(), ToastLength.Short).Show();
        }

        public override void OnReceivedHttpError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
            base.OnReceivedHttpError(view, request, errorResponse);

            // ReasonPhrase is the response's HTTP status text, such as "Not Found" for a 404.
            Toast.MakeText(view.Context.GetActivity(), errorResponse.ReasonPhrase, ToastLength.Short).Show();
        }

        public override void OnReceivedError(Android.Webkit.WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {
            // Shows only the error description; the base is not called.
            Toast.MakeText(view.Context.GetActivity(), description, ToastLength.Short).Show();
        }

        /// <summary>
        /// Returning false lets the WebView load the URL itself. Because the test is a lowercase
        /// prefix check, both "http:" and "https:" stay inside. A "mailto:" or "tel:" URL goes to a
        /// view intent, and returning true stops the WebView loading it.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
        {
            var url = request.Url.ToString();
            if (url.ToLower().StartsWith("http"))
            {
                return false;
            }

            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            // If no installed app handles the URL, StartActivity throws ActivityNotFoundException.
            view.Context.StartActivity(intent);
            return true;
        }
    }
}
