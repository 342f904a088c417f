/*
 * Names the effect resolution group and registers the Android implementations of the library's
 * shared services with the locator. Init only writes a log line.
 */
using System.Resources;
using XamarinFormsLibrary.Droid.Services;
using XamarinFormsLibrary.Services;
using static XamarinFormsLibrary.Services.ExternalAppsService;

[assembly: Xamarin.Forms.ResolutionGroupName("XamarinFormsLibrary")]

namespace XamarinFormsLibrary.Droid
{
    public static class Platform
    {
        public static void Init()
        {
            LogService.WriteLine("Initialize XamarinFormsLibrary.Droid library.");
        }


        public static void RegisterForLocatorService(LocatorService locator)
        {
            // Each Register maps an abstract service type to its Android implementation.
            locator.Register<DeviceService, ServiceForDevice>();

            // The factory resolves ServiceForPermisions through the locator when invoked, so a
            // PermissionsService request gets the same type that TcMainActivity forwards
            // permission results to.
            locator.Register<PermissionsService>(() => locator.GetInstance<ServiceForPermisions>());

            locator.Register<ServiceForPermisions>();

            locator.Register<ExternalAppMaps, ServiceForExternalAppMaps>();

            locator.Register<ExternalAppShare, ServiceForExternalAppShare>();

            locator.Register<ExternalAppWeb, ServiceForExternalAppWeb>();

            LogService.WriteLine("Se registran los servicios XamarinFormsLibrary.Android.");
        }
    }
}
