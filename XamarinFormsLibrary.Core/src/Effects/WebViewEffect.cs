/*
 * Gives a web view an attached TrustSsl flag. When the value changes on a visual element, this
 * routing effect is attached to it once, and Xamarin.Forms resolves it to the platform effect
 * registered under the name given to the base constructor, which lets the page load past
 * certificate errors while the flag is true.
 */
using Xamarin.Forms;
using XamarinFormsLibrary.Controls;
using XamarinFormsLibrary.Extensions;

namespace XamarinFormsLibrary.Effects
{
    public class WebViewEffect : RoutingEffect
    {
        public static readonly BindableProperty TrustSslProperty =
            BindableProperty.CreateAttached("TrustSsl", typeof(bool), typeof(WebViewEffect), false, propertyChanged: OnTrustSslChanged);

        public static bool GetTrustSsl(BindableObject view)
        {
            return view.GetValue<bool>(TrustSslProperty);
        }

        private static void OnTrustSslChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as VisualElement)?.CreateEffectIfNotExists<WebViewEffect>();
        }

        public WebViewEffect() : base("XamarinFormsLibrary.WebViewEffect")
        {
        }
    }
}
