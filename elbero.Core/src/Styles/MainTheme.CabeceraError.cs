/*
 * Builds a data template for a row that marks a wrong answer: a framed label bound to Texto, an
 * incorrect.svg icon and a localized error label, laid out horizontally. Every piece gets its
 * style through FindStyle, which searches this dictionary before the application's resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Telerik.XamarinForms.Input;
using XamarinFormsLibrary.i18n;
using FFImageLoading.Svg.Forms;

using Xamarin.Forms.Xaml.Diagnostics;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml.Internals;

namespace elbero.Core.Styles
{
	public partial class MainTheme : ResourceDictionary
	{
		internal DataTemplate CreateIncorrectAnswerTemplate()
		{
			// The factory runs each time the template is inflated, so each row gets fresh views,
			// and the Texto binding resolves against that row's BindingContext.
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 15d,
					Style = FindStyle("NumeroPreguntaLayoutStyle")
				};

				var numberFrame = new Frame
				{
					Style = FindStyle("NumeroPreguntaFrameStyle")
				};

				var numberLabel = new Label();
				numberLabel.SetBinding(Label.TextProperty, "Texto");
				numberLabel.Style = FindStyle("NumeroPreguntaTextStyle");
				numberFrame.Content = numberLabel;
				layout.Children.Add(numberFrame);

				var icon = new SvgCachedImage
				{
					Style = FindStyle("NavigationCustomPage.IconSytle"),
					VerticalOptions = LayoutOptions.Center,
					Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("incorrect.svg")
				};
				layout.Children.Add(icon);

				var errorLabel = new Label
				{
					Text = (string)((IMarkupExtension)new StringExtension { Text = "label_incorrecta" }).ProvideValue(null),
					Style = FindStyle("ErrorLabelStyle")
				};
				layout.Children.Add(errorLabel);

				return layout;
			});
		}

		/// <summary>
		/// Returns null when the key is missing in both places or maps to a non-Style value, which
		/// leaves the view with its default style.
		/// </summary>
		private Style FindStyle(string key)
		{
			object value;
			if (TryGetValue(key, out value))
				return value as Style;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as Style;
			return null;
		}
	}
}
