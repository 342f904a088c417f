/*
 * Builds, in code, the view trees for a question item and an answer item. Each tree takes its
 * styles and converter by key from this resource dictionary, so those entries must already be
 * loaded before either method runs. The bindings resolve "Texto" and "Estado" against the
 * BindingContext of the item that receives the view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Svg.Forms;

namespace elbero.Core.Styles
{
    public partial class MainTheme : ResourceDictionary
    {
        /// <summary>
        /// Returns a styled stack whose only child is a label bound to the item's Texto.
        /// </summary>
        internal object LoadPreguntaTemplate()
        {
            var layout = new StackLayout
            {
                Style = (Style)this["PreguntaLayoutStyle"]
            };

            var label = new Label
            {
                Style = (Style)this["PreguntaTextStyle"]
            };
            label.SetBinding(Label.TextProperty, new Binding("Texto"));

            layout.Children.Add(label);
            return layout;
        }

        internal object LoadRespuestaTemplate()
        {
            var layout = new StackLayout
            {
                Style = (Style)this["RespuestaLayoutStyle"]
            };

            // Both images bind Estado through the same converter and differ only in the converter
            // parameter, so which image shows depends on the item's state value.
            var uncheckedImage = new SvgCachedImage
            {
                Source = "unchecked.svg",
                HeightRequest = 30d,
                WidthRequest = 30d
            };
            uncheckedImage.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Estado",
                    converter: (IValueConverter)this["EnumToBooleanConverter"],
                    converterParameter: "EstadoRespuesta.unselected"));
            layout.Children.Add(uncheckedImage);

            var checkedImage = new SvgCachedImage
            {
                Source = "checked.svg",
                HeightRequest = 30d,
                WidthRequest = 30d
            };
            checkedImage.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Estado",
                    converter: (IValueConverter)this["EnumToBooleanConverter"],
                    converterParameter: "EstadoRespuesta.selected"));
            layout.Children.Add(checkedImage);

            // The answer text reuses the question text style instead of a style of its own.
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, new Binding("Texto"));
            label.Style = (Style)this["PreguntaTextStyle"];
            layout.Children.Add(label);

            return layout;
        }
    }
}
