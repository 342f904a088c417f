/*
 * Renders an embedded SVG resource to a PNG of a given pixel size, stores it in the documents
 * folder, and sets it as the Source of the Image the markup is applied to. ProvideValue returns
 * null at once and starts the render without waiting, so the picture appears only after the file
 * is ready. GetFileImageSource reuses an existing file for the same name and size; otherwise it
 * renders through FFImageLoading and writes the PNG first.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Services;

namespace XamarinFormsLibrary.Markups
{
    [ContentProperty("Name")]
    public class FileSvgExtension : IMarkupExtension
    {
        public string Name { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var service = serviceProvider?.GetService(typeof(IProvideValueTarget));

            // Only an Image target gets a source; on any other target the extension does nothing.
            if (service is IProvideValueTarget provideValueTarget)
                if (provideValueTarget.TargetObject is Image img)
                    SetFileSvg(img, Name, Width, Height);

            return null;
        }

        private static async void SetFileSvg(BindableObject img, BindableProperty property, string name, int width, int height)
        {
            var file = await GetFileImageSource(name, width, height);
            img.SetValue(property, file);
        }

        private static async void SetFileSvg(Image img, string name, int width, int height)
        {
            var file = await GetFileImageSource(name, width, height);

            img.Source = file;
        }

        private static async Task<FileImageSource> GetFileImageSource(string name, int width, int height)
        {
            // A blank name or a non-positive size skips rendering and returns null, leaving the
            // image without a source.
            if (!name.IsNullOrEmpty() && width > 0 && height > 0)
                try
                {
                    // Dots become underscores, so "logo.svg" at 40 by 30 maps to
                    // logo_svg_40_30.png, giving one cached file per size.
                    var nameFile = string.Format("{0}_{1}_{2}.png", name.Replace(".", "_"), width, height);
                    var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), nameFile);

                    if (!File.Exists(path))
                    {
                        using (var stream = await ImageService.Instance.LoadCompiledResource(name).WithCustomDataResolver(new SvgDataResolver(width, height)).CacheKey(nameFile).AsPNGStreamAsync())
                        using (var fileStream = File.Create(path))
                        {
                            // Rewinds the PNG stream so copying starts from its first byte.
                            stream.Seek(0, SeekOrigin.Begin);
                            stream.CopyTo(fileStream);
                        }
                    }

                    return ImageSource.FromFile(path) as FileImageSource;
                }
                catch (Exception ex)
                {
                    // Failures are logged and the method falls through to return null.
                    LogService.WriteLine(ex);
                }

            return null;
        }
    }
}
