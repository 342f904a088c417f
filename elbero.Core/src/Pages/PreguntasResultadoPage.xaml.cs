/*
 * Code-behind for a build-time-compiled XAML page deriving from CustomPage; it only loads its
 * markup.
 */
using elbero.Core.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace elbero.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreguntasResultadoPage : CustomPage
    {
        public PreguntasResultadoPage()
        {
            // Builds the XAML-declared elements; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
