/*
 * Code-behind for the dialog template dictionary, whose InitializeComponent loads the compiled
 * XAML templates into it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFormsLibrary.Pages;

namespace XamarinFormsLibrary.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageModalPageTemplate : ResourceDictionary
    {
        public MessageModalPageTemplate()
        {
            // Without this call the dictionary stays empty and neither template key resolves.
            InitializeComponent();
        }
    }
}
