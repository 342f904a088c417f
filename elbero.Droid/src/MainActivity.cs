/*
 * The Android start: TcMainActivity sets up the layouts, the popups and Essentials; this adds
 * Forms with the dialogs and the image loader, registers the Android services in the app's
 * locator and loads the app.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content.PM;
using Android.OS;
using FFImageLoading.Forms.Platform;
using FFImageLoading.Svg.Forms;
using XamarinFormsLibrary.Droid;

namespace elbero.Droid
{
    [Activity(
        Label = "elbero",
        Icon = "@drawable/Quavevan_icon",
        Theme = "@style/MainTheme",
        MainLauncher = true,
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : TcMainActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            CachedImageRenderer.Init(true);
            // Keeps the SVG image type in the linked app, as FFImageLoading asks.
            var svgImage = typeof(SvgCachedImage);
            XamarinFormsLibrary.Droid.Platform.Init();

            App.RegisterAll(RegisterForLocatorService);
            LoadApplication(new App());
        }
    }
}
