/*
 * Code-behind that loads the compiled XAML styles for the message pop-up dialog into this
 * dictionary.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinFormsLibrary.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageModalPageStyles : ResourceDictionary
    {
        public MessageModalPageStyles()
        {
            InitializeComponent();
        }
    }
}
