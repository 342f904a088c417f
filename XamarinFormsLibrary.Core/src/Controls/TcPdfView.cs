/*
 * Extends the platform web view with a bindable, one-way string Uri property, null by default, for
 * holding a document address; this class never reads the value itself.
 */
using Xamarin.Forms;

namespace XamarinFormsLibrary.Controls
{
    public class TcPdfView : WebView
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(propertyName: nameof(Uri), returnType: typeof(string), declaringType: typeof(TcPdfView), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
}
