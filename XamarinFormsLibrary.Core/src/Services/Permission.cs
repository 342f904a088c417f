/*
 * Device permissions that PermissionsService can check or request. The values are explicit and
 * contiguous from 0 to 17, and Unknown is 0, so an unset value reads as Unknown.
 */
namespace XamarinFormsLibrary.Services
{
    public enum Permission
    {
        Unknown = 0,
        Calendar = 1,
        Camera = 2,
        Contacts = 3,
        Location = 4,
        Microphone = 5,
        Phone = 6,
        Photos = 7,
        Reminders = 8,
        Sensors = 9,
        Sms = 10,
        Storage = 11,
        Speech = 12,
        LocationAlways = 13,
        LocationWhenInUse = 14,
        MediaLibrary = 15,
        NotificationPush = 16,
        Biometric = 17
    }
}
