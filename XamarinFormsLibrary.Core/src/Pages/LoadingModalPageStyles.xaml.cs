/*
 * Code-behind for a resource dictionary whose XAML holds the loading overlay's grid, spinner,
 * caption and background styles.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinFormsLibrary.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingModalPageStyles : ResourceDictionary {
        public LoadingModalPageStyles () {
            InitializeComponent ();
        }
    }
}
