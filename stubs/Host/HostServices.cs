/*
 * Stand-ins for the Android head's analytics, permissions, web launcher, maps and sharing:
 * analytics events go to the log, this machine asks no permissions, so each is granted and there
 * is no settings screen, any absolute address can be opened, as the platform prints it, maps open
 * as a map address, and what is shared is printed as the device's share sheet would be handed it,
 * the clipboard kept while the Host runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using elbero.Core.Services;
using XamarinFormsLibrary.Services;

namespace elbero.Host
{
    public class HostAnalyticsService : IAnalyticsService
    {
        public void LogEvent(string eventId) => LogService.WriteLine("analytics: " + eventId);

        public void LogEvent(string eventId, string paramName, string value) => LogService.WriteLine($"analytics: {eventId} {paramName}={value}");

        public void LogEvent(string eventId, IDictionary<string, string> parameters)
            => LogService.WriteLine($"analytics: {eventId} " + string.Join(" ", parameters.Select(p => $"{p.Key}={p.Value}")));
    }

    public class HostPermissionsService : PermissionsService
    {
        public Task<PermissionStatus> GetOrRequestPermission(Permission permission) => Task.FromResult(PermissionStatus.Granted);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(PermissionStatus.Granted);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            => Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => PermissionStatus.Granted));

        public bool OpenAppSettings() => false;
    }

    public class HostExternalAppWeb : ExternalAppsService.ExternalAppWeb
    {
        public override Task<bool> CanOpen(string url) => Task.FromResult(Uri.TryCreate(url, UriKind.Absolute, out _));
    }

    public class HostExternalAppMaps : ExternalAppsService.ExternalAppMaps
    {
        public override Task<bool> NavigateTo(string name, double latitude, double longitude) => NavigateToGoogleMaps(name, latitude, longitude);

        public override Task<bool> NavigateTo(string name, string street, string city, string state, string zip, string country, string countryCode)
        {
            var address = string.Join(", ", new[] { street, city, state, zip, country }.Where(part => !string.IsNullOrWhiteSpace(part)));
            Xamarin.Forms.Device.OpenUri(new Uri("http://maps.google.com/maps?&daddr=" + Uri.EscapeDataString(address)));
            return Task.FromResult(true);
        }
    }

    public class HostExternalAppShare : ExternalAppsService.ExternalAppShare
    {
        static string clipboard;

        public override Task<bool> Text(string message, string title) => Text(message, null, title);

        public override Task<bool> Text(string message, string url, string title)
        {
            Console.WriteLine($"[share {title}: {string.Join(" ", new[] { message, url }.Where(part => !string.IsNullOrEmpty(part)))}]");
            return Task.FromResult(true);
        }

        public override Task<string> SetClipboardText(string message) => Task.FromResult(clipboard = message);

        public override Task<string> GetClipboardText() => Task.FromResult(clipboard);

        public override Task<bool> Image(Xamarin.Forms.ImageSource imageSource, string imageName = null) => ShareImage(imageName);

        public override Task<bool> Image(byte[] imageData, string imageName = null) => ShareImage(imageName);

        static Task<bool> ShareImage(string imageName)
        {
            Console.WriteLine($"[share image {imageName ?? "image.png"}]");
            return Task.FromResult(true);
        }
    }
}
