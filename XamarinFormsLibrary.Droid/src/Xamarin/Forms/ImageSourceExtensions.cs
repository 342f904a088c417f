/*
 * Converts Xamarin.Forms image sources into Android bitmaps or drawables. A private selector picks
 * a Forms Android handler by source type: URI, stream, or a file whose path lacks ".svg". File
 * paths containing ".svg" get no handler, so LoadDrawableAsync renders them instead through
 * FFImageLoading as a compiled resource at the requested size.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms {
	public static class ImageSourceExtensions {

		/// <summary>
		/// Width and height are truncated to int for the SVG resolver only; with the defaults they
		/// are passed as 0.
		/// </summary>
		public static async Task<Android.Graphics.Drawables.BitmapDrawable> LoadDrawableAsync(this ImageSource imageSource, Android.Content.Context context, double width = 0, double height = 0) {
			Android.Graphics.Drawables.BitmapDrawable result = null;

			if (imageSource != null) {
				var handler = ImageSourceExtensions.GetHandler(imageSource);

				if (handler != null) {
					// Because ConfigureAwait(false) is used, the code after this await may resume
					// off the calling thread.
					var bitmap =  await handler.LoadImageAsync(imageSource, context).ConfigureAwait(continueOnCapturedContext: false);
					result = new Android.Graphics.Drawables.BitmapDrawable(context.Resources, bitmap);
				} else {
					try {
						result = await ImageService.Instance
														.LoadCompiledResource(GetFileNameSvg(imageSource as FileImageSource))
														.WithCustomDataResolver(new SvgDataResolver((int)width, (int)height, true))
														.AsBitmapDrawableAsync();
					} catch (Exception ex) {
						// SVG load failures are logged and swallowed, so the caller gets null
						// instead of an exception.
						XamarinFormsLibrary.Services.LogService.WriteLine($"err to load svg: {imageSource} err:{ex}", "sat");
					}
				}
			}
			return result;
		}

		public static string GetName(this ImageSource source) {
            if(source is FileImageSource fif) {
				return fif.File;
			}else if(source is UriImageSource uri) {
				return uri.Uri?.ToString() ?? "";
			}
			return "";

		}

		public static bool IsFileSvg(this ImageSource source) {
			return !string.IsNullOrEmpty(GetFileNameSvg(source));
		}

		/// <summary>
		/// There is no SVG fallback here, so SVG files and unsupported source types yield null.
		/// </summary>
		public static async Task<Bitmap> LoadBitmapAsync(this ImageSource source, Context context) {
			var handler = GetHandler(source);
			Bitmap bitmap = null;
			if (handler != null) {
				bitmap = await handler.LoadImageAsync(source, context).ConfigureAwait(continueOnCapturedContext: false);
			}

			return bitmap;
		}

		static IImageSourceHandler GetHandler(ImageSource source) {
			IImageSourceHandler returnValue = null;
			if (source is UriImageSource) {
				returnValue = new ImageLoaderSourceHandler();
			} else if (source is FileImageSource && string.IsNullOrEmpty(GetFileNameSvg(source as FileImageSource))) {
				returnValue = new FileImageSourceHandler();
			} else if (source is StreamImageSource) {
				returnValue = new StreamImagesourceHandler();
			}

			return returnValue;
		}

		static string GetFileNameSvg(ImageSource val) {
			// This is a substring match, so a path such as "icon.svg.png" also counts as SVG.
			if(val is FileImageSource fiSource && fiSource.File.Contains(".svg")) {
				return fiSource.File;
			}
			return "";
		}
	}
}
