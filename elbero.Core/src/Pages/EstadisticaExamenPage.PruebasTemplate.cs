/*
 * Builds in code the cell template for a list, where each row is a horizontal stack of four labels
 * bound to the item's Fecha, AciertosText, ResultadoText and PorcentajeText properties. Every
 * label gets the same style resource, looked up first on the page and then on the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace elbero.Core.Pages
{
	public partial class EstadisticaExamenPage : CustomPage
	{
		private DataTemplate CreateEstadisticaTemplate()
		{
			// The lambda runs each time the template creates content, so every row gets its own
			// layout and labels.
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Padding = new Thickness(0, 10, 0, 10)
				};

				layout.Children.Add(CreateEstadisticaLabel("Fecha", LayoutOptions.StartAndExpand));
				layout.Children.Add(CreateEstadisticaLabel("AciertosText", LayoutOptions.StartAndExpand));
				layout.Children.Add(CreateEstadisticaLabel("ResultadoText", LayoutOptions.EndAndExpand));
				layout.Children.Add(CreateEstadisticaLabel("PorcentajeText", LayoutOptions.EndAndExpand));

				return new ViewCell { View = layout };
			});
		}

		/// <summary>
		/// This returns one unbound ViewCell built from a fresh template.
		/// </summary>
		private object LoadDataTemplate() => CreateEstadisticaTemplate().CreateContent();

		/// <summary>
		/// The tap has already set PruebaSelected; clearing the list's selection lets the same row
		/// be tapped again.
		/// </summary>
		private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}

		private Label CreateEstadisticaLabel(string path, LayoutOptions horizontalOptions)
		{
			var label = new Label();
			label.SetBinding(Label.TextProperty, path);
			label.Style = FindStyle("PruebaEstadisticaListaStyle");
			label.HorizontalOptions = horizontalOptions;
			return label;
		}

		private Style FindStyle(string key)
		{
			object value;
			// Page resources take precedence over application resources. If neither has the key,
			// the method returns null and the label keeps its default style.
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				// If the page holds the key with a non-Style value, this returns null without
				// trying the application.
				return value as Style;
			}
			if (Application.Current != null && Application.Current.Resources != null
				&& Application.Current.Resources.TryGetValue(key, out value))
			{
				return value as Style;
			}
			return null;
		}
	}
}
