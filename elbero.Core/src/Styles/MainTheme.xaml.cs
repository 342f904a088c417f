/*
 * Builds a Xamarin.Forms resource dictionary from compiled XAML, then calls AddTemplates once the
 * XAML resources are loaded.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace elbero.Core.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTheme : ResourceDictionary
    {
        public MainTheme()
        {
            InitializeComponent();
            AddTemplates();
        }
    }
}
