/*
 * Places a dialog's window at a pixel offset from a screen corner and sizes it to fill the screen
 * minus the given margins. The two shorter overloads expand uniform or horizontal/vertical margins
 * into the four-sided form, which does all the work. Screen size comes from ServiceForDevice: real
 * metrics for the full physical display when immersive, display metrics otherwise. When not
 * immersive, the available height may also have the status bar taken off.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using XamarinFormsLibrary.Droid.Services;
using XamarinFormsLibrary.Services;

namespace XamarinFormsLibrary.Droid.Extensions
{
    public static class DialogExtensions
    {
        public static Dialog SetMargins(this Dialog dialog, int margin, bool immersive = true, GravityFlags gravity = GravityFlags.Left | GravityFlags.Top)
        {
            return SetMargins(dialog, margin, margin, margin, margin, immersive, gravity);
        }

        public static Dialog SetMargins(this Dialog dialog, int marginHorizontal, int marginVertical, bool immersive = true, GravityFlags gravity = GravityFlags.Left | GravityFlags.Top)
        {
            return SetMargins(dialog, marginHorizontal, marginVertical, marginHorizontal, marginVertical, immersive, gravity);
        }

        /// <summary>
        /// Returns the dialog unchanged if it has no window or context. X and Y are offsets from
        /// the edges named by gravity, so with the default Left|Top and a margin of 20 on a
        /// 1080x1920 immersive screen the window sits at (20, 20) and is 1040x1880.
        /// </summary>
        public static Dialog SetMargins(this Dialog dialog, int marginLeft, int marginTop, int marginRight, int marginBottom, bool immersive = true, GravityFlags gravity = GravityFlags.Left | GravityFlags.Top)
        {
            var window = dialog.Window;
            var context = dialog.Context;

            if (window == null || context == null)
                return dialog;

            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            window.SetBackgroundDrawable(new ColorDrawable(Color.White));
            window.SetGravity(gravity);
            // The changed attributes are assigned back to the window so that the new offsets are
            // applied.
            WindowManagerLayoutParams attrPopup = window.Attributes;
            attrPopup.X = marginLeft;
            attrPopup.Y = marginTop;
            window.Attributes = attrPopup;

            int currentScreenWidth = immersive ? GetPhysicalScreenWidth(context) : GetAvailableScreenWidth(context);
            int currentScreenHeight = immersive ? GetPhysicalScreenHeight(context) : GetAvailableScreenHeight(context);

            // Margins that add up past the screen size give a zero or negative size, which is
            // passed to SetLayout as it is.
            int width = currentScreenWidth - marginLeft - marginRight;
            int height = currentScreenHeight - marginTop - marginBottom;
            window.SetLayout(width, height);

            return dialog;
        }

        private static int GetPhysicalScreenWidth(Context context)
        {
            return ServiceForDevice.GetRealMetrics(context).WidthPixels;
        }

        private static int GetPhysicalScreenHeight(Context context)
        {
            return ServiceForDevice.GetRealMetrics(context).HeightPixels;
        }

        private static int GetAvailableScreenWidth(Context context)
        {
            return ServiceForDevice.GetDisplayMetrics(context).WidthPixels;
        }

        private static int GetAvailableScreenHeight(Context context)
        {
            int height = ServiceForDevice.GetDisplayMetrics(context).HeightPixels;
            int physicalHeight = GetPhysicalScreenHeight(context);

            // Below lollipop the height returned by GetDisplayMetrics does not take into account
            // the status bar nor the virtual navigation bar (when it is displayed)
            int statusbarHeight = ServiceForDevice.GetStatusBarHeight(context);

            int navigationBarHeight = ServiceForDevice.GetNavigationBarHeight(context);
            // A difference of zero, or exactly the navigation bar height, is read as the status
            // bar still being counted in the display height, so it is subtracted. For example,
            // physical 1920, display 1794 and navigation bar 126 gives 1794 minus the status bar.
            int heightDifference = physicalHeight - height;
            if (heightDifference == 0 || heightDifference == navigationBarHeight)
            {
                height -= statusbarHeight;
            }

            return height;
        }
    }
}
