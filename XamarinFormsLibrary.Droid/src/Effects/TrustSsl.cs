/*
 * The web client that WebViewEffect puts on a web view whose TrustSsl is set: while ToTrust is
 * true a page with a certificate error still loads; otherwise the load is cancelled, as Android
 * does by default.
 */
using Android.Net.Http;
using Android.Webkit;

namespace XamarinFormsLibrary.Droid.Effects
{
    public class TrustSsl : WebViewClient
    {
        public bool ToTrust { get; set; } = true;

        public override void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error)
        {
            if (ToTrust)
                handler.Proceed();
            else
                handler.Cancel();
        }
    }
}
