/*
 * Scrolls the question list back to its top, without animation, whenever a StackLayout's
 * bindable-layout items source changes to a non-empty list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using XamarinFormsLibrary.Extensions;

namespace elbero.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExamenPage : CustomPage
    {
        public ExamenPage()
        {
            InitializeComponent();
        }

        private async void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only changes to the ItemsSource property count, and the null check covers the
                // case where ScrollPreguntas has not been set yet.
                if (ScrollPreguntas != null && e.PropertyName.Equals(Xamarin.Forms.BindableLayout.ItemsSourceProperty.PropertyName))
                {
                    StackLayout layoutQuestion = sender as StackLayout;

                    if (layoutQuestion != null)
                    {
                        // A source that is not an IList casts to null and is skipped, so no scroll
                        // happens.
                        var itemsSource = layoutQuestion.GetValue(Xamarin.Forms.BindableLayout.ItemsSourceProperty) as System.Collections.IList;

                        if (itemsSource != null && itemsSource.HasElements())
                            await ScrollPreguntas.ScrollToAsync(0, 0, false);
                    }
                }
            }
            catch (Exception ex)
            {}
        }
    }
}
