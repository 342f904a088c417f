/*
 * Builds the views that show whether an answer was right or wrong, and highlights the chosen radio
 * button in one group. Each template property returns a fresh DataTemplate whose layout puts a
 * 30x30 SVG icon beside a label bound to "Texto". Styles are looked up in this dictionary first,
 * then in the application's resources.
 */
using FFImageLoading.Svg.Forms;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFormsLibrary.i18n;

namespace elbero.Core.Styles
{
    public partial class MainTheme : ResourceDictionary
    {
        void ToggleButton_StateChanged(object sender, StateChangedEventArgs e)
        {
            // Resets every button in the group to _Color4 first, so only the newly selected one
            // keeps _Color2.
            foreach (var item in RadioButtonsManager.GetGroupButtons("radiobuttonsSextantesBloquesPergamino"))
            {
                item.BorderColor = (Color)App.Current.Resources["_Color4"];
            }
            // RadioGroupIndex must fall inside the group's button list.
            RadioButtonsManager.GetGroupButtons("radiobuttonsSextantesBloquesPergamino")[e.NewState.RadioGroupIndex].BorderColor = (Color)App.Current.Resources["_Color2"];
        }

        /// <summary>
        /// A new DataTemplate is created on each read of the property.
        /// </summary>
        DataTemplate RespuestaCorrectaTemplate => new DataTemplate(() => CreateRespuestaLayout("okcheck.svg", "respuesta_correcta", "PreguntaTextStyle"));

        DataTemplate RespuestaIncorrectaTemplate => new DataTemplate(() => CreateRespuestaLayout("errorcheckred.svg", "respuesta_incorrecta", "PreguntaDeshabilitadaTextStyle"));

        View CreateRespuestaLayout(string icono, string ayudaKey, string textoStyleKey)
        {
            var layout = new StackLayout { Style = (Style)FindResource("RespuestaLayoutStyle") };

            var imagen = new SvgCachedImage { HeightRequest = 30, WidthRequest = 30 };
            imagen.SetValue(SvgCachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(icono));
            layout.Children.Add(imagen);

            var texto = new Label { VerticalOptions = LayoutOptions.Center };
            texto.SetBinding(Label.TextProperty, "Texto");
            texto.SetBinding(AutomationProperties.NameProperty, "Texto");
            // The help text is whatever StringExtension yields for ayudaKey, called without a
            // service provider.
            texto.SetValue(AutomationProperties.HelpTextProperty, ((IMarkupExtension)new StringExtension { Text = ayudaKey }).ProvideValue(null));
            texto.Style = (Style)FindResource(textoStyleKey);
            layout.Children.Add(texto);

            return layout;
        }

        /// <summary>
        /// Returns the local entry if present, else the application dictionary's value, or null
        /// when no application exists.
        /// </summary>
        object FindResource(string key) => TryGetValue(key, out var value) ? value : Application.Current?.Resources[key];
    }
}
