/*
 * RememberAlways, RememberNever and ClearFirtsLaunch modes for a settings service.
 */
namespace XamarinFormsLibrary.Services
{
    public enum ModeSettingsServise 
    {
        RememberAlways, 
        RememberNever,
        ClearFirtsLaunch
    }
}
