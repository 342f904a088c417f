/*
 * The settings service that RegisterDefaultServices registers. Nothing in the library or the
 * app calls a member of it yet (the app keeps its settings through Xamarin.Essentials'
 * Preferences), so it holds none.
 */
namespace XamarinFormsLibrary.Services
{
    public class SettingsService
    {
    }
}
