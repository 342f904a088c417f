/*
 * Contract for platform-specific device and app information, the TopSafeArea and BottonSafeArea
 * measurements, and GPS, biometric and notification capability flags. It also covers actions that
 * open the app's settings screen or close the app.
 */
namespace XamarinFormsLibrary.Services
{
    public interface DeviceService 
    {
        string PhoneID { get; }
        string AppID { get; }
        string AppVersion { get; }
        string Name { get; } //phone name
        string VersionSO { get; }
        string Platform { get; }
        string AppName { get; }
        double TopSafeArea { get; }
        double BottonSafeArea { get; }

        string GetDebugData();
        void ShowSettingScreenApp();
        string UserAgent { get; }
        void CloseApp();
        bool HasGps { get; }
        bool HasBiometric { get; }
        bool HasNotifications { get; }
    }
}
