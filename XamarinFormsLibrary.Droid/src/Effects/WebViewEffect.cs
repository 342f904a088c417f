using System.ComponentModel;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using Xamarin.Forms;
using ResolutionGroupName = XamarinFormsLibrary.Effects;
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
            var OSVersion = (int)Build.VERSION.SdkInt;

            if (OSVersion < 26)
            {
                return;
            }

            if (Element != null)
            {
                Element.Navigated += WebviewFormsNavigated;
            }
        }


        protected override void OnDetached()
        {
        }


        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);

            var OSVersion = (int)Build.VERSION.SdkInt;

            if (OSVersion < 26)
            {
                return;
            }

            if (args.PropertyName.Equals(ResolutionGroupName.WebViewEffect.TrustSslProperty.PropertyName))
            {
                ActualizeTrustSsl();
            }
        }


        public Android.Webkit.WebView Control => base.Control as Android.Webkit.WebView;


        public Xamarin.Forms.WebView Element => base.Element as Xamarin.Forms.WebView;


        void ActualizeTrustSsl()
        {
            var OSVersion = (int)Build.VERSION.SdkInt;

            if (OSVersion < 26)
            {
                return;
            }

            var toTrust = ResolutionGroupName.WebViewEffect.GetTrustSsl(Element);
            if (Control?.WebViewClient is TrustSsl trustSsl)
            {
                var webView = Element;
                if (webView != null)
                {
                    trustSsl.ToTrust = toTrust;
                    webView.Reload();
                }
            }
        }


        void WebviewFormsNavigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            var OSVersion = (int)Build.VERSION.SdkInt;
            if (OSVersion < 26)
            {
                return;
            }
            
            var toTrust = ResolutionGroupName.WebViewEffect.GetTrustSsl(Element);

            if (!toTrust)
                return;

            if (!(Control?.WebViewClient is TrustSsl))
            {
                Control.SetWebViewClient(new Effects.TrustSsl());
                ActualizeTrustSsl();
            }
        }
    }
}
