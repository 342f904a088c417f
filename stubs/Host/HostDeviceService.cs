/*
 * Stand-in for the Android device's DeviceService: what this machine can tell of itself. It has
 * no safe areas, GPS, biometrics or notifications; the settings screen is only announced, and
 * closing the app ends the program.
 */
using System;
using System.Reflection;
using XamarinFormsLibrary.Services;

namespace elbero.Host
{
    public class HostDeviceService : DeviceService
    {
        static readonly AssemblyName Entry = (Assembly.GetEntryAssembly() ?? typeof(HostDeviceService).Assembly).GetName();

        public string PhoneID => Environment.MachineName;
        public string AppID => Entry.Name;
        public string AppVersion => Entry.Version?.ToString();
        public string Name => Environment.MachineName;
        public string VersionSO => Environment.OSVersion.VersionString;
        public string Platform => "Host";
        public string AppName => Entry.Name;
        public double TopSafeArea => 0;
        public double BottonSafeArea => 0;
        public string UserAgent => $"{AppName}/{AppVersion} ({VersionSO})";
        public bool HasGps => false;
        public bool HasBiometric => false;
        public bool HasNotifications => false;

        public string GetDebugData() => $"{Platform} {Name} {VersionSO}, {AppName} {AppVersion}";

        public void ShowSettingScreenApp() => Console.WriteLine("[settings screen of the app]");

        public void CloseApp() => Environment.Exit(0);
    }
}
