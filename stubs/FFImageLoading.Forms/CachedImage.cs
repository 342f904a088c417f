/*
 * Stand-in for FFImageLoading.Forms' CachedImage and its source converter: a plain Forms image,
 * and a converter that hands the text on to Forms' own image source converter.
 */
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
    }

    public class ImageSourceConverter : Xamarin.Forms.TypeConverter
    {
        readonly Xamarin.Forms.ImageSourceConverter _forms = new Xamarin.Forms.ImageSourceConverter();

        public override object ConvertFromInvariantString(string value) => _forms.ConvertFromInvariantString(value);
    }
}
