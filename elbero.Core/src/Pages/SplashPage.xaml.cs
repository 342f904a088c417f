/*
 * Shows a splash popup built from its XAML, and returning true on back press stops the hardware
 * back button from dismissing it.
 */
using elbero.Core.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFormsLibrary.Pages;

namespace elbero.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashPage : CustomPopupPage
    {
        public SplashPage()
        {
            InitializeComponent();

        }

        protected override bool OnBackButtonPressed() => true;


    }
}
