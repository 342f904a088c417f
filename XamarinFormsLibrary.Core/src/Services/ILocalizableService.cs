/*
 * Contract for looking up the localised string for a given text through Get.
 */
namespace XamarinFormsLibrary.Services
{
    public interface ILocalizableService
    {
        string Get(string text);
    }
}
