/*
 * Builds the theme's code-defined templates and registers them under string keys in this resource
 * dictionary. Each factory lambda looks up styles and colors by key only when its template is
 * inflated, so those resources need to exist by then rather than when the lambdas are created. The
 * same answer and color templates are registered by key and also handed to the item template
 * selector, so both uses share one instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace elbero.Core.Styles
{
    public partial class MainTheme : ResourceDictionary
    {
        /// <summary>
        /// The templates built in code, added by the constructor after the XAML's resources.
        /// </summary>
        void AddTemplates()
        {
            var templateRespuestaContainer = new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Style = (Style)this["RespuestaLayoutStyle"],
                };
                // Fixed 30 by 30 unchecked icon placed before the label, so the row always shows
                // an unchecked state whatever the bound item holds.
                var offlineImage = new FFImageLoading.Svg.Forms.SvgCachedImage { Source = "unchecked.svg", HeightRequest = 30, WidthRequest = 30 };
                layout.Children.Add(offlineImage);
                var label = new Label();
                label.VerticalOptions = LayoutOptions.Center;
                // The label binds to the item's Texto property; styling comes from the
                // disabled-question style, so this row appears read-only.
                label.SetBinding(Label.TextProperty, new Binding("Texto"));
                label.Style = (Style)this["PreguntaDeshabilitadaTextStyle"];
                layout.Children.Add(label);
                return layout;
            });

            var templateColorContainer = new DataTemplate(() =>
            {
                // A blank white 90-unit-high block with no bindings or children.
                var layout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    HeightRequest = 90,
                    BackgroundColor = (Color)this["white"],
                };
                return layout;
            });


            var templateNavBarTitle = new DataTemplate(() =>
            {
                var layout = new Grid { RowSpacing = 0 };
                // Inside a ControlTemplate, this points the grid at the templated parent's
                // Parent.BindingContext, so DoClose and NavigationBarTitle resolve against that
                // object.
                layout.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("Parent.BindingContext"));
                layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var leftButon = new StackLayout { Padding = new Thickness(5, 10, 0,10), HorizontalOptions = LayoutOptions.Start };
                Grid.SetColumn(leftButon, 0);
                var closeTap = new TapGestureRecognizer();
                closeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DoClose"));
                leftButon.GestureRecognizers.Add(closeTap);
                var close = new FFImageLoading.Svg.Forms.SvgCachedImage { Style = (Style)this["NavigationCustomPage.IconSytle"], VerticalOptions = LayoutOptions.Center, Source = "close.svg" };
                leftButon.Children.Add(close);
                layout.Children.Add(leftButon);
                var title = new Label { Style = (Style)this["NavigationTileStyle"] };
                title.SetBinding(Label.TextProperty, new Binding("NavigationBarTitle"));
                // Both the close button and the title sit in the single star column; the title is
                // added later, so it is layered above the button in the same cell.
                Grid.SetColumn(title, 0);
                layout.Children.Add(title);
                return layout;
            });






            // ResourceDictionary.Add throws if a key is already present, so none of these keys may
            // also be defined in the XAML.
            this.Add("FormsTelerik_RadioButton_Template", templateRespuestaContainer);
            this.Add("FormsTelerik_RadioButton_Container_Template", templateColorContainer);
            this.Add("CUSTOM_NAV_BAR_TITLE", templateNavBarTitle);
            // Each time the control template is applied, it calls the data template's factory,
            // building a fresh grid.
            this.Add("NavigationBarTemplate", new ControlTemplate(templateNavBarTitle.CreateContent));
            // The selector is given one template per item kind and result state, mixing factory
            // methods, existing template members and the two local templates above.
            this.Add("CustomExamenItemTemplateSelector", new Converters.CustomExamenItemTemplateSelector
            {
                TemplateCabecera = new DataTemplate(CreateNumeroPreguntaView),
                TemplateCabeceraAcierto = new DataTemplate(LoadNumeroPreguntaTemplate),
                TemplateCabeceraError = CreateIncorrectAnswerTemplate(),
                TemplatePregunta = new DataTemplate(LoadPreguntaTemplate),
                TemplateRespuesta = new DataTemplate(LoadRespuestaTemplate),
                TemplateRespuestaAcierto = RespuestaCorrectaTemplate,
                TemplateRespuestaError = RespuestaIncorrectaTemplate,
                TemplateRespuestaRevision = templateRespuestaContainer,
                TemplateFinal = templateColorContainer
            });
        }
    }
}
