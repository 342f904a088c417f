/*
 * Stand-in for the device's part of Xamarin.Essentials (whose netstandard build throws off a
 * device), with the members the code calls: the app's folder on this machine (ELBERO_HOME, else
 * elbero under the user's local application data), preferences kept in a file there, a display
 * the size of a phone, a launcher that prints the address it is asked to open, and no GPS, so
 * no location is known.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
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
    }

    public static class Preferences
    {
        static readonly object Gate = new object();

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        static Dictionary<string, string> Read()
            => File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();

        static string Get(string key)
        {
            lock (Gate)
                return Read().TryGetValue(key, out var value) ? value : null;
        }

        static void Put(string key, string value)
        {
            lock (Gate)
            {
                var values = Read();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }

        public static string Get(string key, string defaultValue) => Get(key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) => bool.TryParse(Get(key), out var value) ? value : defaultValue;

        public static void Set(string key, string value) => Put(key, value);

        public static void Set(string key, bool value) => Put(key, value.ToString());
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920, 2.75);
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"[open {uri}]");
            return Task.CompletedTask;
        }
    }

    public class Location
    {
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult<Location>(null);
    }
}
