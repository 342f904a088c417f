/*
 * Stand-in for the Android device: does Android's part of the start (what Forms.Init, the
 * dialogs' Init and the head's MainActivity do) and starts the app on this machine, shown and
 * driven as text by HostScreen.
 */
using System;
using System.Threading;
using Acr.UserDialogs;
using elbero.Core.Services;
using elbero.Core.Services.Sqlite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XamarinFormsLibrary.Services;

namespace elbero.Host
{
    public static class Program
    {
        /// <summary>
        /// Android's part of the start, before the app is created: what Forms.Init sets up.
        /// </summary>
        public static void InitPlatform()
        {
            Device.PlatformServices = new HostPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
            DependencyService.Register<IPathService, HostPathService>();
            DependencyService.Register<IAnalyticsService, HostAnalyticsService>();
        }

        /// <summary>
        /// Starts the app as the Android head does; to be run on the main thread.
        /// </summary>
        public static HostScreen Start(System.IO.TextWriter output)
        {
            InitPlatform();
            var dialogs = new HostUserDialogs();
            UserDialogs.Instance = dialogs;
            App.RegisterAll(locator =>
            {
                locator.Register<DeviceService, HostDeviceService>();
                locator.Register<PermissionsService, HostPermissionsService>();
                locator.Register<ExternalAppsService.ExternalAppWeb, HostExternalAppWeb>();
                locator.Register<ExternalAppsService.ExternalAppMaps, HostExternalAppMaps>();
                locator.Register<ExternalAppsService.ExternalAppShare, HostExternalAppShare>();
            });
            var app = new App();
            Application.SetCurrentApplication(app);
            app.SendStart();
            return new HostScreen(dialogs, output);
        }

        public static void Main(string[] args)
        {
            HostScreen screen = null;
            HostMainThread.Post(() => screen = Start(Console.Out));
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var typed = line;
                    HostMainThread.Post(() => screen.Input(typed));
                }
                HostMainThread.Post(() => screen.Input("q"));
            }) { IsBackground = true }.Start();
            HostMainThread.Run(() => { screen?.Update(); return screen?.Quit != true; }, TimeSpan.FromMilliseconds(300));
        }
    }
}
