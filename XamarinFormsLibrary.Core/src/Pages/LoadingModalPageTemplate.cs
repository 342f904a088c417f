/*
 * Code-behind for a resource dictionary whose XAML holds the loading overlay's control template.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinFormsLibrary.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingModalPageTemplate : ResourceDictionary
    {
        public LoadingModalPageTemplate()
        {
            // Loads the XAML-defined resources into this dictionary; without it the template key
            // is absent.
            InitializeComponent();
        }
    }
}
