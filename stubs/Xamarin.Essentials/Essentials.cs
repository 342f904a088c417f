/*
 * Stand-in for the device's part of Xamarin.Essentials (whose netstandard build throws off a
 * device), with the members the code calls: the app's folder on this machine (ELBERO_HOME, else
 * elbero under the user's local application data), preferences kept in a file there, a display
 * the size of a phone, a launcher that prints the address it is asked to open, and no GPS, so
 * no location is known. Sharing a file and composing a mail print what the device's share sheet
 * and mail app would be handed; a file that is not there fails as on the device.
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

        /// <summary>
        /// Unlike the device, which keeps preferences in the platform's store, the whole JSON file
        /// is read on every Get and rewritten on every Set, under Gate so that two calls never
        /// interleave.
        /// </summary>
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
        /// <summary>
        /// Always 1080 by 1920 pixels at density 2.75, whatever this machine's screen is;
        /// Xamarin.Essentials reports the real display.
        /// </summary>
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

    public static class ExperimentalFeatures
    {
        /// <summary>
        /// Empty here, so the names are not recorded and nothing in this stub requires a feature to
        /// be enabled first.
        /// </summary>
        public static void Enable(params string[] featureNames)
        {
        }
    }

    public class FileBase
    {
        public FileBase(string fullPath, string contentType)
        {
            if (!File.Exists(fullPath))
                throw new FileNotFoundException("No such file to hand on", fullPath);
            FullPath = fullPath;
            ContentType = contentType;
        }

        public string FullPath { get; }

        public string ContentType { get; set; }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath, string contentType) : base(fullPath, contentType)
        {
        }
    }

    public class ShareFileRequest
    {
        public ShareFileRequest(ShareFile file) => File = file;

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"[share {request.File.FullPath} {request.File.ContentType}]");
            return Task.CompletedTask;
        }
    }

    public class EmailAttachment : FileBase
    {
        public EmailAttachment(string fullPath, string contentType) : base(fullPath, contentType)
        {
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; }

        public List<string> Cc { get; set; }

        public List<string> Bcc { get; set; }

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine($"[mail to {string.Join(",", message.To ?? new List<string>())}: {message.Subject}"
                + string.Concat(message.Attachments.ConvertAll(a => " +" + Path.GetFileName(a.FullPath))) + "]");
            return Task.CompletedTask;
        }
    }
}
