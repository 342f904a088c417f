/*
 * Builds the statistics page in code and binds it to a view model taken from the "Locator"
 * application resource. IsExamen and IsPregunta choose which labels and buttons show.
 */
using elbero.Core.CustomRenderer;
using elbero.Core.ViewModels;
using Telerik.XamarinForms.Input;
using XamarinFormsLibrary.i18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace elbero.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstadisticaExamenPage : CustomPage
    {
		public EstadisticaExamenPage()
		{
			InitializeComponent();
			this.SetBinding(BackButtonCommandProperty, "DoClose");
		}

		private void InitializeComponent()
		{
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			this.SetBinding(BindingContextProperty, new Binding("EstadisticaExamenViewModel", source: Resource<object>("Locator")));
			Style = Resource<Style>("ResultadoPageStyle");
			this.SetBinding(BackButtonCommandProperty, "DoClose");
			Tag = Tags.EstadisticaExamenPage;

			var grid = new Grid { RowSpacing = 0d };
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 15 });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 15 });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = 15 });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = 15 });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var navigationBar = new ContentView
			{
				ControlTemplate = Resource<ControlTemplate>("NavigationBarTemplate"),
				Padding = new Thickness(10d, 0d, 10d, 0d)
			};
			Grid.SetColumnSpan(navigationBar, 4);
			Grid.SetRow(navigationBar, 0);
			grid.Children.Add(navigationBar);

			var aciertosLayout = new StackLayout
			{
				Spacing = 0d,
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(15d, 0d, 0d, 0d)
			};
			Grid.SetColumn(aciertosLayout, 1);
			Grid.SetRow(aciertosLayout, 2);
			Grid.SetRowSpan(aciertosLayout, 2);
			aciertosLayout.SetBinding(IsVisibleProperty, "HayPreguntas");

			var aciertosLabel = new Label
			{
				Text = Translate("estadistica_aciertos"),
				HorizontalOptions = LayoutOptions.Center,
				Style = Resource<Style>("PruebaInfoTituloStyle")
			};
			aciertosLayout.Children.Add(aciertosLabel);

			var circleProgress = new CustomCircleProgress
			{
				WidthRequest = 100d,
				HeightRequest = 100d,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			circleProgress.SetBinding(CustomCircleProgress.MaximunProperty, "NumTotal");
			circleProgress.SetValue(CustomCircleProgress.MinimunProperty, 0);
			circleProgress.SetBinding(CustomCircleProgress.ValueProperty, "NumOk");
			circleProgress.BackColor = Resource<Color>("white");
			circleProgress.ForeColor = Resource<Color>("greyRadialBar");
			circleProgress.TextColor = Resource<Color>("black");
			circleProgress.SetValue(CustomCircleProgress.BarHeightProperty, 20d);
			circleProgress.SetValue(CustomCircleProgress.AnimationDurationProperty, 0);
			circleProgress.SetBinding(CustomCircleProgress.TextProperty, "ResultadoPorcentajeText");
			circleProgress.SetValue(CustomCircleProgress.TextSizeProperty, 55);
			aciertosLayout.Children.Add(circleProgress);
			grid.Children.Add(aciertosLayout);

			var totalesLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Spacing = 0d
			};
			Grid.SetColumn(totalesLayout, 2);
			Grid.SetRow(totalesLayout, 2);

			var totalExamenesLabel = new Label
			{
				Text = Translate("estadistica_total_examenes"),
				Style = Resource<Style>("PruebaInfoTituloStyle")
			};
			totalExamenesLabel.SetBinding(IsVisibleProperty, "IsExamen");
			totalesLayout.Children.Add(totalExamenesLabel);

			var totalPreguntasLabel = new Label
			{
				Text = Translate("estadistica_total_preguntas"),
				Style = Resource<Style>("PruebaInfoTituloStyle")
			};
			totalPreguntasLabel.SetBinding(IsVisibleProperty, "IsPregunta");
			totalesLayout.Children.Add(totalPreguntasLabel);

			var numTotalLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = Resource<Style>("ResultadoEstadisticalStyle")
			};
			numTotalLabel.SetBinding(Label.TextProperty, "NumTotal");
			totalesLayout.Children.Add(numTotalLabel);

			var fallosLabel = new Label
			{
				Text = Translate("estadistica_fallos_preguntas"),
				Style = Resource<Style>("PruebaInfoTituloStyle"),
				LineBreakMode = LineBreakMode.NoWrap
			};
			fallosLabel.SetBinding(IsVisibleProperty, "IsPregunta");
			totalesLayout.Children.Add(fallosLabel);

			var fallosPorcentajeLabel = new Label
			{
				Style = Resource<Style>("ResultadoEstadisticalStyle")
			};
			fallosPorcentajeLabel.SetBinding(Label.TextProperty, "FallosPorcentajeText");
			fallosPorcentajeLabel.SetBinding(IsVisibleProperty, "IsPregunta");
			totalesLayout.Children.Add(fallosPorcentajeLabel);
			grid.Children.Add(totalesLayout);

			var resultadosLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(resultadosLayout, 2);
			Grid.SetRow(resultadosLayout, 3);

			var aptoLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Padding = new Thickness(0d, 0d, 10d, 0d),
				Spacing = 0d
			};
			aptoLayout.SetBinding(IsVisibleProperty, "IsExamen");
			aptoLayout.Children.Add(new Label
			{
				Text = Translate("examen_apto"),
				Style = Resource<Style>("PruebaInfoTituloStyle")
			});
			var numOkLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = Resource<Style>("ResultadoEstadisticalStyle")
			};
			numOkLabel.SetBinding(Label.TextProperty, "NumOk");
			aptoLayout.Children.Add(numOkLabel);
			resultadosLayout.Children.Add(aptoLayout);

			var noAptoLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness(10d, 0d, 0d, 0d),
				Spacing = 0d
			};
			noAptoLayout.SetBinding(IsVisibleProperty, "IsExamen");
			noAptoLayout.Children.Add(new Label
			{
				Text = Translate("examen_no_apto"),
				Style = Resource<Style>("PruebaInfoTituloStyle"),
				LineBreakMode = LineBreakMode.NoWrap
			});
			var numKoLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = Resource<Style>("ResultadoEstadisticalStyle")
			};
			numKoLabel.SetBinding(Label.TextProperty, "NumKO");
			noAptoLayout.Children.Add(numKoLabel);
			resultadosLayout.Children.Add(noAptoLayout);
			grid.Children.Add(resultadosLayout);

			var pruebasList = new ListView
			{
				SeparatorVisibility = SeparatorVisibility.Default,
				HasUnevenRows = true,
				HeightRequest = 100d,
				Margin = new Thickness(0d),
				BackgroundColor = Resource<Color>("white"),
				ItemTemplate = new DataTemplate(LoadDataTemplate)
			};
			Grid.SetRow(pruebasList, 5);
			Grid.SetColumn(pruebasList, 1);
			Grid.SetColumnSpan(pruebasList, 2);
			pruebasList.SetBinding(ListView.ItemsSourceProperty, "Pruebas");
			pruebasList.SetBinding(ListView.SelectedItemProperty, "PruebaSelected");
			pruebasList.ItemTapped += Handle_ItemTapped;
			pruebasList.SetBinding(IsVisibleProperty, "HayPreguntas");
			grid.Children.Add(pruebasList);

			var disclaimerLayout = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness(0d, 0d, 0d, 10d)
			};
			Grid.SetColumn(disclaimerLayout, 1);
			Grid.SetRow(disclaimerLayout, 6);
			Grid.SetColumnSpan(disclaimerLayout, 2);
			var disclaimerLabel = new Label
			{
				Style = Resource<Style>("DisclaimerLabelStyle")
			};
			disclaimerLabel.SetBinding(Label.TextProperty, "Disclaimer");
			disclaimerLayout.Children.Add(disclaimerLabel);
			grid.Children.Add(disclaimerLayout);

			var botonera = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Style = Resource<Style>("BotoneraLayout")
			};
			Grid.SetColumn(botonera, 1);
			Grid.SetColumnSpan(botonera, 2);
			Grid.SetRow(botonera, 7);

			var aleatoriasButton = new RadButton
			{
				Text = Translate("button_ver_aleatorias"),
				Style = Resource<Style>("ButtonPrincipalStyle")
			};
			aleatoriasButton.SetBinding(IsVisibleProperty, "IsExamen");
			aleatoriasButton.SetBinding(Button.CommandProperty, "DoNext");
			botonera.Children.Add(aleatoriasButton);

			var examenesButton = new RadButton
			{
				Text = Translate("button_ver_examenes"),
				Style = Resource<Style>("ButtonPrincipalStyle")
			};
			examenesButton.SetBinding(IsVisibleProperty, "IsPregunta");
			examenesButton.SetBinding(Button.CommandProperty, "DoPrev");
			botonera.Children.Add(examenesButton);

			var borrarButton = new RadButton
			{
				Text = Translate("button_borrar_datos"),
				Style = Resource<Style>("ButtonSecundarioStyle")
			};
			borrarButton.SetBinding(Button.CommandProperty, "DoDelete");
			botonera.Children.Add(borrarButton);
			grid.Children.Add(botonera);

			Content = grid;
		}

		private static string Translate(string key)
		{
			return (string)((IMarkupExtension)new StringExtension { Text = key }).ProvideValue(null);
		}

		private static T Resource<T>(string key)
		{
			// A missing key or a resource of another type makes this fail, so page construction
			// throws.
			return (T)Application.Current.Resources[key];
		}
   }
}
