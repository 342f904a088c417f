/*
 * Builds in code a horizontal header row showing a framed label bound to the row's data, a
 * correct-answer SVG icon and a fixed label. All styles are looked up by key in this dictionary,
 * so each key must already be defined when this runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Svg.Forms;
using XamarinFormsLibrary.i18n;

namespace elbero.Core.Styles
{
	public partial class MainTheme : global::Xamarin.Forms.ResourceDictionary
	{
		private View LoadNumeroPreguntaTemplate()
		{
			var layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 15d
			};
			layout.Style = (Style)this["NumeroPreguntaLayoutStyle"];

			var frame = new Frame();
			frame.Style = (Style)this["NumeroPreguntaFrameStyle"];

			var textoLabel = new Label();
			// Resolves against the inherited BindingContext, so any item with a Texto property
			// fills the frame.
			textoLabel.SetBinding(Label.TextProperty, new Binding("Texto"));
			textoLabel.Style = (Style)this["NumeroPreguntaTextStyle"];
			frame.Content = textoLabel;
			layout.Children.Add(frame);

			var correctImage = new SvgCachedImage();
			correctImage.Style = (Style)this["NavigationCustomPage.IconSytle"];
			correctImage.VerticalOptions = LayoutOptions.Center;
			// Converts the file name into an image source the same way XAML attribute parsing
			// would.
			correctImage.Source = (ImageSource)new global::FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("correct.svg");
			layout.Children.Add(correctImage);

			var correctLabel = new Label();
			// Calls the markup extension by hand with no service provider to get the text for this
			// key.
			correctLabel.Text = (string)((IMarkupExtension)new StringExtension { Text = "label_correcta" }).ProvideValue(null);
			correctLabel.Style = (Style)this["CorrectLabelStyle"];
			layout.Children.Add(correctLabel);

			return layout;
		}
	}
}
