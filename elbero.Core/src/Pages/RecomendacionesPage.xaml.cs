/*
 * Code-behind for a compiled XAML page built on CustomPage, which adds no behavior beyond loading
 * its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFormsLibrary.Pages;

namespace elbero.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecomendacionesPage : CustomPage
    {
        public RecomendacionesPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows none of
            // them.
            InitializeComponent();
        }
    }
}
