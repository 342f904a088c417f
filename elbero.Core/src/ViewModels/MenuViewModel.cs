/*
 * Backs a menu screen whose commands mostly log an analytics view event and then ask the
 * navigation service to open a screen. The legal command instead opens an external web page
 * through the Xamarin.Essentials launcher. InitCommand reads the persisted
 * "NUEVAS_RECOMENDACIONES" setting into HayNovedades, and the recommendations command writes
 * "false" to that same setting, so the two share stored state.
 */
using System;
using System.Windows.Input;
using elbero.Core.Helpers;
using elbero.Core.Services;
using Xamarin.Essentials;
using XamarinFormsLibrary.Common;

namespace elbero.Core.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
		bool _hayNovedades;

		int Version { get; set; }

		public MenuViewModel(NavigationService navigation, AnalyticsService analytics)
			: base(navigation, analytics)
		{
		}
		
		public bool HayNovedades
		{
			get { return _hayNovedades; }
			set { ChangeObservableProperty(ref _hayNovedades, value); }
		}

		BussyCommand _initCommand;
		public BussyCommand InitCommand => BussyCommand.CreateOrGet(ref _initCommand, InitCommandExecute);
		void InitCommandExecute()
		{
			// The flag is true only when the stored value is exactly the lowercase string "true".
			// A missing key (null) or any other value gives false, and the null check keeps Equals
			// from being called on null.
			HayNovedades = AppSettings.GetStringProperty("NUEVAS_RECOMENDACIONES") != null && AppSettings.GetStringProperty("NUEVAS_RECOMENDACIONES").Equals("true");
		}

		BussyCommand _doPrueba;

        public ICommand DoPrueba => BussyCommand.CreateOrGet(ref _doPrueba, DoPruebaExecuteAsync);
		void DoPruebaExecuteAsync()
		{
			Analytics.TrackView(Tags.MenuPageEvent.DoPrueba);
			Navigation.ShowExamen();
		}

		BussyCommand _doPreguntas;

        public ICommand DoPreguntas => BussyCommand.CreateOrGet(ref _doPreguntas, DoPreguntasExecuteAsync);
		void DoPreguntasExecuteAsync()
		{
			Analytics.TrackView(Tags.MenuPageEvent.DoPreguntas);
			Navigation.ShowPreguntas();
		}

		BussyCommand _doResultados;

        public ICommand DoResultados => BussyCommand.CreateOrGet(ref _doResultados, DoResultadosExecuteAsync);
		void DoResultadosExecuteAsync()
		{
			Analytics.TrackView(Tags.MenuPageEvent.DoResultados);
			Navigation.ShowEstadisticaExamen();
		}

		BussyCommand _doRecomendaciones;
        public ICommand DoRecomendaciones => BussyCommand.CreateOrGet(ref _doRecomendaciones, DoRecomendacionesExecuteAsync);
		void DoRecomendacionesExecuteAsync()
		{
			Analytics.TrackView(Tags.MenuPageEvent.DoRecomendaciones);
			// Clearing the stored flag makes the next InitCommand run report false. HayNovedades
			// itself is not changed here.
			AppSettings.SaveProperty("false", "NUEVAS_RECOMENDACIONES");
			Navigation.ShowRecomendaciones();
		}

		BussyCommand _doGoToLegalPages;
		public ICommand DoGoToLegalPages => BussyCommand.CreateOrGet(ref _doGoToLegalPages, DoGoToLegalPagesExecuteAsync);

		void DoGoToLegalPagesExecuteAsync()
		{
			// The task from OpenAsync is not awaited, so the command returns without waiting for
			// the page to open.
			Launcher.OpenAsync(new Uri("https://legal-info.example/es/app-ccse-nacionalidad-espanola-informacion-legal"));
		}
	}
}
