/*
 * The Android device's PermissionsService: each Permission stands for the manifest permissions
 * Android asks the user for at run time (none for the ones Android grants on install, which are
 * always granted). A request shows the system's prompt and waits for the answer that the
 * activity passes back through OnRequestPermissionsResult.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using XamarinFormsLibrary.Services;

namespace XamarinFormsLibrary.Droid.Services
{
    public class ServiceForPermisions : PermissionsService
    {
        /// <summary>
        /// The three location entries share the same two names. A Permission missing from the table
        /// has no names, so it checks as Granted and a request for it shows no prompt.
        /// </summary>
        private static readonly Dictionary<Permission, string[]> AndroidPermissions = new Dictionary<Permission, string[]>
        {
            [Permission.Calendar] = new[] { Manifest.Permission.ReadCalendar, Manifest.Permission.WriteCalendar },
            [Permission.Camera] = new[] { Manifest.Permission.Camera },
            [Permission.Contacts] = new[] { Manifest.Permission.ReadContacts, Manifest.Permission.WriteContacts },
            [Permission.Location] = new[] { Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation },
            [Permission.LocationWhenInUse] = new[] { Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation },
            [Permission.LocationAlways] = new[] { Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation },
            [Permission.Microphone] = new[] { Manifest.Permission.RecordAudio },
            [Permission.Phone] = new[] { Manifest.Permission.ReadPhoneState },
            [Permission.Sensors] = new[] { Manifest.Permission.BodySensors },
            [Permission.Sms] = new[] { Manifest.Permission.ReadSms, Manifest.Permission.SendSms },
            [Permission.Storage] = new[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage },
        };

        private readonly Activity _activity;
        /// <summary>
        /// Pending requests by request code; each is completed and removed when the activity passes
        /// that code back.
        /// </summary>
        private readonly Dictionary<int, TaskCompletionSource<bool>> _requests = new Dictionary<int, TaskCompletionSource<bool>>();
        /// <summary>
        /// Counts up from 7000, so each request made by this instance gets its own code.
        /// </summary>
        private int _nextRequestCode = 7000;

        public ServiceForPermisions(Activity activity)
        {
            this._activity = activity;
        }

        /// <summary>
        /// An already granted permission returns without a prompt; otherwise the status is read
        /// again after the user's answer.
        /// </summary>
        public async Task<PermissionStatus> GetOrRequestPermission(Permission permission)
        {
            var status = await CheckPermissionStatusAsync(permission);
            if (status == PermissionStatus.Granted)
                return status;

            // The result has an entry for every permission passed, so this lookup finds it.
            return (await RequestPermissionsAsync(permission))[permission];
        }

        /// <summary>
        /// True when the system advises explaining any one of the permission's names before asking.
        /// </summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
            => Task.FromResult(Names(permission).Any(name => ActivityCompat.ShouldShowRequestPermissionRationale(_activity, name)));

        /// <summary>
        /// Every name must be granted: Contacts with read granted but write not is Denied; a
        /// permission with no names is Granted.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            => Task.FromResult(Names(permission).All(name => ContextCompat.CheckSelfPermission(_activity, name) == Android.Content.PM.Permission.Granted)
                ? PermissionStatus.Granted
                : PermissionStatus.Denied);

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            // Names are merged and deduplicated so one prompt covers them all; Location and
            // LocationAlways together ask for the two location names once.
            var names = permissions.SelectMany(Names).Distinct().ToArray();
            if (names.Length > 0)
            {
                var answer = new TaskCompletionSource<bool>();
                var requestCode = _nextRequestCode++;
                _requests[requestCode] = answer;
                ActivityCompat.RequestPermissions(_activity, names, requestCode);
                // Finishes only when the activity hands this code to OnRequestPermissionsResult.
                await answer.Task;
            }

            // The grant results of the answer are not read; each status is checked again, so names
            // granted earlier also count.
            var result = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions.Distinct())
                result[permission] = await CheckPermissionStatusAsync(permission);
            return result;
        }

        public bool OpenAppSettings()
        {
            // Opens this app's page in the system settings, where the user can change permissions
            // the prompt can no longer ask for.
            var intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.FromParts("package", _activity.PackageName, null));
            intent.AddFlags(ActivityFlags.NewTask);
            _activity.StartActivity(intent);
            return true;
        }

        /// <summary>
        /// Called by the activity with the user's answer to a request made here.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // Codes not made here are ignored; removing the entry first means a repeated code is
            // not completed twice.
            if (_requests.TryGetValue(requestCode, out var answer))
            {
                _requests.Remove(requestCode);
                // The value only signals that the answer arrived; RequestPermissionsAsync reads
                // the statuses itself afterwards.
                answer.TrySetResult(true);
            }
        }

        /// <summary>
        /// A permission missing from the table gives an empty array, not an exception.
        /// </summary>
        private static string[] Names(Permission permission)
            => AndroidPermissions.TryGetValue(permission, out var names) ? names : new string[0];
    }
}
