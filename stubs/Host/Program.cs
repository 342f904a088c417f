/*
 * Stand-in for the Android device: starts the app on this machine.
 */
using elbero.Core.Services.Sqlite;
using Xamarin.Forms;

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
            DependencyService.Register<IPathService, HostPathService>();
        }

        public static void Main(string[] args)
        {
        }
    }
}
