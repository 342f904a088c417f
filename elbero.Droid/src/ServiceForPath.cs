/*
 * The database file lies in the app's private folder of the device.
 */
using System.IO;
using elbero.Core.Services.Sqlite;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(elbero.Droid.ServiceForPath))]

namespace elbero.Droid
{
    public class ServiceForPath : IPathService
    {
        public string GetDatabasePath() => Path.Combine(FileSystem.AppDataDirectory, "elbero.db3");
    }
}
