/*
 * The Android device's DeviceService: the phone's and the app's identity from the system and
 * Xamarin.Essentials, the status bar as the top safe area, and the screen metrics that the
 * dialog extensions size their windows from.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Xamarin.Essentials;
using XamarinFormsLibrary.Services;

namespace XamarinFormsLibrary.Droid.Services
{
    /// <summary>
    /// The bottom safe area is fixed at 0 here, and TopSafeArea converts the status bar's pixel
    /// height to units by the display density: a 72 px bar at density 3 gives 24.
    /// </summary>
    public class ServiceForDevice : DeviceService
    {
        /// <summary>
        /// The context that every instance member reads resources, the content resolver and the
        /// package manager from.
        /// </summary>
        private readonly Context _context;

        public ServiceForDevice(Context context)
        {
            this._context = context;
        }

        /// <summary>
        /// The device's Android ID from the secure settings, read again through the content
        /// resolver on each call.
        /// </summary>
        public string PhoneID => Android.Provider.Settings.Secure.GetString(_context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

        public string AppID => AppInfo.PackageName;

        public string AppVersion => AppInfo.VersionString;

        public string Name => DeviceInfo.Name;

        public string VersionSO => DeviceInfo.VersionString;

        public string Platform => DeviceInfo.Platform.ToString();

        public string AppName => AppInfo.Name;

        /// <summary>
        /// The status bar, in device-independent units as Forms lays out.
        /// </summary>
        public double TopSafeArea => GetStatusBarHeight(_context) / GetDisplayMetrics(_context).Density;

        public double BottonSafeArea => 0;

        /// <summary>
        /// Built from AppName, AppVersion, VersionSO and the model, e.g. "Name/1.0 (Android 10;
        /// Model)".
        /// </summary>
        public string UserAgent => $"{AppName}/{AppVersion} (Android {VersionSO}; {DeviceInfo.Model})";

        /// <summary>
        /// True only when the package manager lists the hardware feature; it says nothing of
        /// whether the permission is granted.
        /// </summary>
        public bool HasGps => _context.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureLocationGps);

        public bool HasBiometric => _context.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureFingerprint);

        /// <summary>
        /// Reads the user's notification switch for this app through the AndroidX compat wrapper.
        /// </summary>
        public bool HasNotifications => AndroidX.Core.App.NotificationManagerCompat.From(_context).AreNotificationsEnabled();

        public string GetDebugData() => $"{Platform} {DeviceInfo.Manufacturer} {DeviceInfo.Model} {VersionSO}, {AppName} {AppVersion}";

        public void ShowSettingScreenApp() => AppInfo.ShowSettingsUI();

        /// <summary>
        /// FinishAffinity closes the current activity and those below it in its task; with no
        /// current activity nothing happens.
        /// </summary>
        public void CloseApp() => Xamarin.Essentials.Platform.CurrentActivity?.FinishAffinity();

        /// <summary>
        /// A new metrics object is filled on each call with the full display size, system bars
        /// included, unlike the resources' metrics.
        /// </summary>
        public static DisplayMetrics GetRealMetrics(Context context)
        {
            var metrics = new DisplayMetrics();
            context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>().DefaultDisplay.GetRealMetrics(metrics);
            return metrics;
        }

        /// <summary>
        /// The resources' metrics; TopSafeArea takes its Density from here.
        /// </summary>
        public static DisplayMetrics GetDisplayMetrics(Context context) => context.Resources.DisplayMetrics;

        public static int GetStatusBarHeight(Context context) => GetSystemDimension(context, "status_bar_height");

        public static int GetNavigationBarHeight(Context context) => GetSystemDimension(context, "navigation_bar_height");

        private static int GetSystemDimension(Context context, string name)
        {
            // GetIdentifier gives 0 when the system has no dimension of that name, so 0 pixels is
            // returned instead of asking for a missing resource.
            var id = context.Resources.GetIdentifier(name, "dimen", "android");
            return id > 0 ? context.Resources.GetDimensionPixelSize(id) : 0;
        }
    }
}
