/*
 * Shows the stored list of recommendations and opens the link of the one the user picks.
 * InitCommand loads the list under a loading screen from what Mapper.GetRecomendacionAlmacenada
 * returns, falling back to an empty list. Picking an item of any type other than Texto records an
 * analytics view and opens its URL on the device.
 */
using elbero.Core.Common;
using elbero.Core.Helpers;
using elbero.Core.i18n;
using elbero.Core.Models;
using elbero.Core.Services;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using XamarinFormsLibrary.Common;

namespace elbero.Core.ViewModels
{
    public class RecomendacionesViewModel : BaseViewModel
    {
        private List<Recomendacion> _listaRecomendaciones;
        public List<Recomendacion> ListaRecomendaciones
        {
            get { return _listaRecomendaciones; }
            set { ChangeObservableProperty(ref _listaRecomendaciones, value); }
        }

        private Recomendacion _recomendacionSel;
        public Recomendacion RecomendacionSel
        {
            get { return _recomendacionSel; }
            // The value is never stored, so the getter keeps returning null; a pick only triggers
            // opening the link.
            set
            {
                if (value != null && value.TipoRecomendacion != TipoRecomendacion.Texto)
                {
                    AbrirEnlace(value);
                }
            }
        }

        public RecomendacionesViewModel(NavigationService navigation, AnalyticsService analytics) : base(navigation, analytics)
        {
            NavigationBarTitle = LocalizableStrings.recomendaciones_title;
        }

        BussyCommand _initCommand;
        public BussyCommand InitCommand => BussyCommand.CreateOrGet(ref _initCommand, InitCommandExecute);

        async void InitCommandExecute()
        {
            _initCommand.IsBussy = true;
            Navigation.ShowLoading(async (loading) =>
            {
                ListaRecomendaciones = GetRecomendaciones();
            }, LocalizableStrings.examen_generar);
        }

        BussyCommand _doClose;
        public ICommand DoClose => BussyCommand.CreateOrGet(ref _doClose, DoCloseExecuteAsync);

        async void DoCloseExecuteAsync()
        {
            Navigation.GoBackToMenu();
        }

        private List<Recomendacion> GetRecomendaciones()
        {
            List<Recomendacion> lista = new List<Recomendacion>();

            RecomendacionFile recomendacionGuardado = Mapper.GetRecomendacionAlmacenada();

            // A missing stored file and a missing list both give an empty list rather than null.
            if (recomendacionGuardado != null && recomendacionGuardado.Recomendaciones != null)
            {
                lista = recomendacionGuardado.Recomendaciones;
            }

            return lista;
        }

        private void AbrirEnlace(Recomendacion recomendacion)
        {
            // Items without a URL are ignored, with no analytics event and no navigation.
            if (!String.IsNullOrEmpty(recomendacion.URL))
            {
                // The event name is the fixed prefix followed by the item's Texto.
                Analytics.TrackView("RECOMENDACIONES_CLICK_" + recomendacion.Texto);

                Device.OpenUri(new Uri(recomendacion.URL));
            }
        }


    }
}
