/*
 * Stand-ins for the Android head's analytics, permissions and web launcher: analytics events go
 * to the log, this machine asks no permissions, so each is granted and there is no settings
 * screen, and any absolute address can be opened, as the platform prints it.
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
}
