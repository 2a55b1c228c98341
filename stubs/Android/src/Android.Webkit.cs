// Stands in for Android.Webkit of Mono.Android as 003 calls it: WebView (keeps what it was told to
// load and the client it was handed; nothing is rendered), its settings, WebViewClient's callbacks and the download listener.
using Android.Content;
using Android.Net.Http;
using Android.Views;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool DomStorageEnabled { get; set; }
    }

    public class WebView : View
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public string Data { get; private set; }

        WebViewClient _client;

        public void SetWebViewClient(WebViewClient client) => _client = client;

        /// <summary>
        /// Only records the URL; Android fetches and renders the page and calls the WebViewClient,
        /// while here nothing loads and no callback runs.
        /// </summary>
        public void LoadUrl(string url) => Url = url;

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            Data = data;
        }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public bool Cancelled { get; private set; }

        public void Cancel() => Cancelled = true;

        public void Proceed() => Cancelled = false;
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public class WebResourceResponse : Java.Lang.Object
    {
        /// <summary>
        /// Keeps only the reason phrase; Android's class also exposes the MIME type, encoding and
        /// status code passed in.
        /// </summary>
        public WebResourceResponse(string mimeType, string encoding, int statusCode, string reasonPhrase)
        {
            ReasonPhrase = reasonPhrase;
        }

        public string ReasonPhrase { get; }
    }

    public enum ClientError
    {
        Unknown = -1,
        HostLookup = -2,
        Connect = -6,
        Timeout = -8,
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error) => handler.Cancel();

        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
        }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    public interface IDownloadListener
    {
        void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength);
    }
}
