/*
 * Renders every Xamarin.Forms Image on Android and, for file sources, looks the file name up as a
 * drawable resource. A bitmap with a valid nine-patch chunk is shown as a stretched
 * NinePatchDrawable, and any other is set by resource id. The source is reapplied when the element
 * attaches and after each property change.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

[assembly: ExportRenderer(typeof(Image), typeof(XamarinFormsLibrary.Droid.CustomRenderers.CustomImageRenderer))]

namespace XamarinFormsLibrary.Droid.CustomRenderers
{
    public class CustomImageRenderer : ImageRenderer
    {
        public CustomImageRenderer(Context context) : base(context)
        {

        }


        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                SetSource(e.NewElement);
            }

            SetSource(Element);

        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Runs for any property, not only Source, so the resource is decoded again on each
            // change. The cast gives null for non-Image senders, which SetSource ignores.
            SetSource(sender as Image);
        }

        private void SetSource(Image view)
        {
            if (view == null) return;

            if (view.Source is FileImageSource fileSource)
            {
                string fileName = fileSource.File;

                int resId = global::Xamarin.Forms.Platform.Android.ResourceManager.GetDrawableByName(fileName);
                NinePatch ninePatch = CreateFixedNinePatch(resId, fileName);
                if (ninePatch != null)
                {
                    NinePatchDrawable drawable = new NinePatchDrawable(global::Android.App.Application.Context.Resources, ninePatch);
                    // FitXy stretches the drawable to the view's bounds, so the nine-patch regions
                    // stretch instead of the image being scaled proportionally.
                    this.Control.SetScaleType(ImageView.ScaleType.FitXy);
                    this.Control.SetImageDrawable(drawable);
                }
                else
                    this.Control.SetImageResource(resId);

            }



        }


        public NinePatch CreateFixedNinePatch(int resId, string fileName)
        {
            var bitmap = BitmapFactory.DecodeResource(global::Android.App.Application.Context.Resources, resId);
            if (bitmap != null)
            {
                // Ordinary bitmaps have no valid chunk and end up returning null, which sends the
                // caller to SetImageResource.
                byte[] chunk = bitmap.GetNinePatchChunk();
                bool isValid = global::Android.Graphics.NinePatch.IsNinePatchChunk(chunk);
                if (isValid)
                    return new NinePatch(bitmap, chunk, fileName);
            }
            return null;
        }

    }
}
