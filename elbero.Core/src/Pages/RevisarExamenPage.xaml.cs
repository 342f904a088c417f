/*
 * Exam review page code-behind: when a StackLayout's bindable ItemsSource changes to an IList that
 * passes HasElements, it scrolls ScrollPreguntas back to its top-left corner without animation.
 */
using OForms = Xamarin.Forms;
using System;
using System.Collections;
using System.ComponentModel;
using XamarinFormsLibrary.Extensions;

namespace elbero.Core.Pages
{
    [OForms.Xaml.XamlCompilation(OForms.Xaml.XamlCompilationOptions.Compile)]
    public partial class RevisarExamenPage : CustomPage
    {
        public RevisarExamenPage()
        {
            InitializeComponent();
        }

        private async void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // ScrollPreguntas is only set once the XAML is loaded, so property changes raised
                // before that point are ignored.
                if (ScrollPreguntas != null && e.PropertyName.Equals("ItemsSource"))
                {
                    if (sender is OForms.StackLayout stackMenu)
                        if (OForms.BindableLayout.GetItemsSource(stackMenu) is IList items)
                            if (items.HasElements())
                                await ScrollPreguntas.ScrollToAsync(0, 0, false);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
