/*
 * Swaps the native WebView's client for a TrustSsl client when the element's TrustSsl property is
 * true, on Android O or later. The swap happens in the Navigated handler after a navigation.
 * ActualizeTrustSsl then copies the current flag into the client and reloads the page. A later
 * change of the property also calls ActualizeTrustSsl, which only acts once the client is already
 * a TrustSsl.
 */
using System.ComponentModel;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using Xamarin.Forms;
using FormsEffects = XamarinFormsLibrary.Effects;
using DroidEffects = XamarinFormsLibrary.Droid.Effects;

[assembly: Xamarin.Forms.ExportEffect(typeof(DroidEffects.WebViewEffect), nameof(DroidEffects.WebViewEffect))]

namespace XamarinFormsLibrary.Droid.Effects
{
    [Preserve(AllMembers = true)]
    public class WebViewEffect : 
        global::Xamarin.Forms.Platform.Android.PlatformEffect
    {
        protected override void OnAttached()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            if (Element != null)
            {
                // The client is not replaced here; the first replacement waits for a completed
                // navigation.
                Element.Navigated += WebviewFormsNavigated;
            }
        }


        protected override void OnDetached()
        {
        }


        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);

            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            // Only TrustSsl changes lead to a refresh; all other properties are ignored.
            if (args.PropertyName.Equals(FormsEffects.WebViewEffect.TrustSslProperty.PropertyName))
            {
                ActualizeTrustSsl();
            }
        }


        public Android.Webkit.WebView Control => base.Control as Android.Webkit.WebView;


        public Xamarin.Forms.WebView Element => base.Element as Xamarin.Forms.WebView;


        void ActualizeTrustSsl()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            var toTrust = FormsEffects.WebViewEffect.GetTrustSsl(Element);
            // If the client is not yet a TrustSsl, nothing happens here; the swap waits for the
            // next Navigated event while the property is true.
            if (Control?.WebViewClient is TrustSsl trustSsl)
            {
                var webView = Element;
                if (webView != null)
                {
                    trustSsl.ToTrust = toTrust;
                    // The reload makes the page load again under the new ToTrust value.
                    webView.Reload();
                }
            }
        }


        void WebviewFormsNavigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }
            
            var toTrust = FormsEffects.WebViewEffect.GetTrustSsl(Element);

            // While the property is false the client is never replaced, so a false setting applied
            // before any swap keeps the default client.
            if (!toTrust)
                return;

            // The type check stops a second swap: the Reload in ActualizeTrustSsl raises Navigated
            // again, but by then the client is a TrustSsl, so the handler returns without another
            // reload.
            if (!(Control?.WebViewClient is TrustSsl))
            {
                Control.SetWebViewClient(new TrustSsl());
                ActualizeTrustSsl();
            }
        }
    }
}
