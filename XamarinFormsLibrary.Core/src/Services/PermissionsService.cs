/*
 * Contract for checking and requesting device permissions and for opening the app settings, with
 * each Permission resolving to a PermissionStatus. RequestPermissionsAsync takes several
 * permissions at once and maps each one to its status.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace XamarinFormsLibrary.Services
{
    public interface PermissionsService
    {
        Task<PermissionStatus> GetOrRequestPermission(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        bool OpenAppSettings();
    }

    public enum PermissionStatus
    {
        /// <summary>
        /// Denied is 0, so a default PermissionStatus reads as Denied.
        /// </summary>
        Denied = 0,
        Disabled = 1,
        Granted = 2,
        Restricted = 3,
        Unknown = 4
    }
}
