using Xamarin.Essentials;

namespace elbero.Core.Helpers
{
    /// <summary>
    /// The app's values kept in the device's persistent settings, by key.
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Minutes that an exam lasts.
        /// </summary>
        public static int TiempoPrueba => 45;

        public static string Disclaimer
        {
            get => GetStringProperty("DISCLAIMER");
            set => SaveProperty(value, "DISCLAIMER");
        }

        /// <summary>
        /// Null when the key was never saved.
        /// </summary>
        public static string GetStringProperty(string key) => Preferences.Get(key, null);

        public static void SaveProperty(string value, string key) => Preferences.Set(key, value);
    }
}
