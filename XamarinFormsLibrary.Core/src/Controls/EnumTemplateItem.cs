/*
 * Pairs a key to match against with the template returned on a match.
 */
using Xamarin.Forms;

namespace XamarinFormsLibrary.Controls
{
    public class EnumTemplateItem
    {
        public object Key { get; set; }
        public DataTemplate Template { get; set; }
    }
}
