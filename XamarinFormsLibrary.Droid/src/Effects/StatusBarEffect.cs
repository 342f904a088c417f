/*
 * Colors the Android status bar with the BackgroundColorProperty of a Forms StatusBarEffect
 * attached to the element. It runs only on Lollipop or later and only when such an effect is found
 * in Element.Effects. The window comes from the app's locator, and the window flags it needs are
 * set before the color is applied. Detaching leaves the window as it is.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using XamarinFormsLibrary.Extensions;
using Xamarin.Forms.Platform.Android;
using FormsEffects = XamarinFormsLibrary.Effects;
using DroidEffects = XamarinFormsLibrary.Droid.Effects;

[assembly: Xamarin.Forms.ExportEffect(typeof(DroidEffects.StatusBarEffect), nameof(DroidEffects.StatusBarEffect))]

namespace XamarinFormsLibrary.Droid.Effects
{
    public class StatusBarEffect : 
        global::Xamarin.Forms.Platform.Android.PlatformEffect
    {
        protected override void OnAttached()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                // FirstOrDefault returns null when no Forms StatusBarEffect is in the list, and
                // the cast of null then yields null, so the check below skips the coloring.
                var effect = (FormsEffects.StatusBarEffect)Element.Effects.FirstOrDefault(e => e is FormsEffects.StatusBarEffect);

                if (effect != null)
                {                        
                    var colors = Element.GetValue(FormsEffects.StatusBarEffect.BackgroundColorProperty).Convert(default(Xamarin.Forms.Color)).ToAndroid();
                    var currentWindow = GetCurrentWindow();
                    currentWindow?.SetStatusBarColor(colors);
                }
            }
        }


        protected override void OnDetached()
        {
        }

        private Window GetCurrentWindow()
        {
            // TcMainActivity registers a factory for Window that returns the activity's current
            // Window, so this resolves to the hosting activity's window.
            var window = TcApp.Current.Locator.GetInstance<Window>();
            if (window != null)
            {
                // The status bar color only shows when translucent status is cleared and the
                // window draws system bar backgrounds, so both flags are set before the window is
                // returned.
                window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                return window;
            }
            return null;
        }
    }
}
