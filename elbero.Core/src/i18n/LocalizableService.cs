/*
 * Resolves a key to text through the LocalizableStrings resource manager; an unknown key yields
 * null.
 */
using System.Text;
using XamarinFormsLibrary.Services;

namespace elbero.Core.i18n
{
    public class LocalizableService : ILocalizableService
    {
        public string Get(string text)
        {
            return LocalizableStrings.ResourceManager.GetString(text);
        }
    }
}
