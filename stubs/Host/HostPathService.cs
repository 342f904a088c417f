/*
 * Stand-in for the Android head's IPathService: the database file lies in the Host's folder of
 * this machine (ELBERO_HOME, or elbero under the user's local application data).
 */
using System;
using System.IO;
using elbero.Core.Services.Sqlite;

namespace elbero.Host
{
    public class HostPathService : IPathService
    {
        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("ELBERO_HOME");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "elbero");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public string GetDatabasePath() => Path.Combine(Folder, "elbero.db3");
    }
}
