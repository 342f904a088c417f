/*
 * Subclass of BasePage that only forwards an optional resource dictionary.
 */
using Xamarin.Forms;

namespace XamarinFormsLibrary.Pages
{
    public class HorizontalPage : BasePage
    {
        public HorizontalPage(ResourceDictionary current = null) : base(current)
        {

        }
    }
}
