/*
 * Stand-in for the Android head's IPathService: the database file lies in the app's folder of
 * this machine (FileSystem.AppDataDirectory of the Essentials stand-in).
 */
using System.IO;
using elbero.Core.Services.Sqlite;
using Xamarin.Essentials;

namespace elbero.Host
{
    public class HostPathService : IPathService
    {
        public string GetDatabasePath() => Path.Combine(FileSystem.AppDataDirectory, "elbero.db3");
    }
}
