/*
 * Connects Xamarin.Forms and native Android views. One helper renders a Forms view into a native
 * view that has already been laid out, and another maps Forms text alignment to Android gravity.
 * Two more look up views by id and return null instead of throwing.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace XamarinFormsLibrary.Droid.Extensions
{
    public static class ViewExtensions
    {
        /// <summary>
        /// A renderer is created with the given context and attached to the Forms view, then read
        /// back. The Forms view is laid out to the given size, while the native view is laid out at
        /// the origin from the view's WidthRequest and HeightRequest.
        /// </summary>
        public static Android.Views.View ToAndroid(this Xamarin.Forms.View view, Android.Content.Context context, Rectangle size)
        {
            Xamarin.Forms.Platform.Android.Platform.SetRenderer(view, Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(view, context));
            var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(view);
            var viewAndroid = renderer.View;

            renderer.Tracker.UpdateLayout();

            var layoutParams = new ViewGroup.LayoutParams((int)size.Width, (int)size.Height);
            viewAndroid.LayoutParameters = layoutParams;

            view.Layout(size);
            viewAndroid.Layout(0, 0, (int)view.WidthRequest, (int)view.HeightRequest);

            return viewAndroid;
        }

        public static GravityFlags ToAndroid(this Xamarin.Forms.TextAlignment alignment)
        {
            switch (alignment)
            {
                case Xamarin.Forms.TextAlignment.Start: return GravityFlags.Left;
                case Xamarin.Forms.TextAlignment.Center: return GravityFlags.Center;
                case Xamarin.Forms.TextAlignment.End: return GravityFlags.Right;
                // Any value other than Start, Center and End maps to Fill.
                default: return GravityFlags.Fill;
            }


        }

        /// <summary>
        /// Any exception from the lookup is swallowed, so a null result means either not found or
        /// failed.
        /// </summary>
        public static T SafeFindViewById<T>(this Android.Views.View current, int id) where T : Android.Views.View
        {
            T result = null;

            try
            {
                result = current.FindViewById<T>(id);
            }
            catch (System.Exception) { }

            return result;
        }

        public static T SafeFindViewById<T>(this Android.App.Activity current, int id) where T : Android.Views.View
        {
            T result = null;

            try
            {
                result = current.FindViewById<T>(id);
            }
            catch (System.Exception) { }

            return result;
        }
    }
}
