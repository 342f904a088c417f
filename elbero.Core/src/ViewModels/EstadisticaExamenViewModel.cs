/*
 * Statistics screen for two kinds of saved tests: simulated exams and random question sets. The
 * commands call ShowExamenes or ShowPreguntas, which run CargarEstadisticas under a loading
 * indicator. That method fetches the Examen records of the chosen type from the Sqlite service,
 * keeps them in Examenes or Preguntas, and turns them into PruebaResultado rows while accumulating
 * counters. UpdateResults then copies the counters for that type into the bound totals and
 * percentages. IsExamen records which type is on screen, and both DoDelete and ResetData rely on
 * it to choose what to delete and reload. Selecting a row opens its record from the kept list.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using elbero.Core.Common;
using elbero.Core.Helpers;
using elbero.Core.Models;
using elbero.Core.Services;
using elbero.Core.Services.Sqlite;
using System.Diagnostics.CodeAnalysis;
using XamarinFormsLibrary.Common;
using elbero.Core.i18n;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Input;

namespace elbero.Core.ViewModels
{
    public class EstadisticaExamenViewModel : BaseViewModel
    {
        private readonly ISqliteService _sqliteService;

        private List<PruebaResultado> _pruebas;
        private int _numTotal;
        private int _numOk;
        private int _numKO;
        private String _resultadoPorcentajeText = "";
        private String _fallosPorcentajeText = "";
        private bool _IsExamen = true;
        private bool _IsPregunta;


        private List<Examen> Examenes { get; set; }

        private List<Examen> Preguntas { get; set; }

        private List<PruebaResultado> ListaExamenes { get; set; }

        private List<PruebaResultado> ListaPreguntas { get; set; }

        private PruebaResultado _pruebaSelected;

        private String _disclaimer;

        private bool _hayPreguntas;

        /// <summary>
        /// Per-type counters filled by the list overload of CargarPruebas and read by
        /// UpdateResults; ResetData zeroes the set for the type on screen.
        /// </summary>
        private int NumTotalExamenes;
        private int NumOkExamenes;
        private int NumKOExamenes;

        private int NumTotalPreguntas;
        private int NumOkPreguntas;
        private int NumKOPreguntas;

        public EstadisticaExamenViewModel(NavigationService navigation, ISqliteService sqliteService, AnalyticsService analytics) :
            base(navigation, analytics)
        {
            _sqliteService = sqliteService;
        }

        public void ShowExamenes()
        {
            // The lambda ignores its argument and hands the Task from CargarEstadisticas to the
            // loading display.
            Navigation.ShowLoading((arg) => CargarEstadisticas(TipoExamen.SimulacionExamen), LocalizableStrings.cargando);
        }

        public void ShowPreguntas()
        {
            Navigation.ShowLoading((arg) => CargarEstadisticas(TipoExamen.PreguntasAleatorias), LocalizableStrings.cargando);
        }

        public List<PruebaResultado> Pruebas
        {
            get { return _pruebas; }
            set { ChangeObservableProperty(ref _pruebas, value); }
        }

        public int NumTotal
        {
            get { return _numTotal; }
            set { ChangeObservableProperty(ref _numTotal, value); }
        }

        public int NumOk
        {
            get { return _numOk; }
            set { ChangeObservableProperty(ref _numOk, value); }
        }

        public int NumKO
        {
            get { return _numKO; }
            set { ChangeObservableProperty(ref _numKO, value); }
        }

        public String ResultadoPorcentajeText
        {
            get { return _resultadoPorcentajeText; }
            set { ChangeObservableProperty(ref _resultadoPorcentajeText, value); }
        }

        public String FallosPorcentajeText
        {
            get { return _fallosPorcentajeText; }
            set { ChangeObservableProperty(ref _fallosPorcentajeText, value); }
        }

        public bool IsExamen
        {
            get { return _IsExamen; }
            set { ChangeObservableProperty(ref _IsExamen, value); }
        }

        public bool IsPregunta
        {
            get { return _IsPregunta; }
            set { ChangeObservableProperty(ref _IsPregunta, value); }
        }

        public PruebaResultado PruebaSelected
        {
            get { return _pruebaSelected; }
            // The selection is not stored, so the getter keeps returning the unset field. A
            // non-null row only opens its detail, and null is ignored.
            set { if (value != null) ShowResultado(value); }
        }

        public String Disclaimer
        {
            get { return _disclaimer; }
            set { ChangeObservableProperty(ref _disclaimer, value); }
        }

        public bool HayPreguntas
        {
            get { return _hayPreguntas; }
            set { ChangeObservableProperty(ref _hayPreguntas, value); }
        }


        private BussyCommand _initCommand;

        /// <summary>
        /// The screen opens on the simulated exam statistics.
        /// </summary>
        public BussyCommand InitCommand => BussyCommand.CreateOrGet(ref _initCommand, InitCommandExecute);

        private async void InitCommandExecute()
        {
            _initCommand.IsBussy = true;
            ShowExamenes();
            _initCommand.IsBussy = false;
        }

        #region DoClose

        private BussyCommand _doClose;

        public ICommand DoClose => BussyCommand.CreateOrGet(ref _doClose, DoCloseExecuteAsync);

        private void DoCloseExecuteAsync()
        {
            Navigation.ShowMenu();
        }

        #endregion


        #region DoNext

        private BussyCommand _doNext;

        /// <summary>
        /// DoNext switches the screen to random question statistics, and DoPrev switches it back to
        /// exams.
        /// </summary>
        public BussyCommand DoNext => BussyCommand.CreateOrGet(ref _doNext, DoNextExecuteAsync);

        private void DoNextExecuteAsync()
        {
            _doNext.IsBussy = true;
            ShowPreguntas();
            _doNext.IsBussy = false;
        }

        #endregion


        #region DoPrev

        private BussyCommand _doPrev;

        public BussyCommand DoPrev => BussyCommand.CreateOrGet(ref _doPrev, DoPrevExecuteAsync);

        private async void DoPrevExecuteAsync()
        {            
            _doPrev.IsBussy = true;  
            ShowExamenes();
            _doPrev.IsBussy = false;
        }

        #endregion

        #region DoDelete

        private BussyCommand _doDelete;

        public BussyCommand DoDelete => BussyCommand.CreateOrGet(ref _doDelete, DoDeleteExecuteAsync);

        /// <summary>
        /// Deletes every stored record of the type on screen, but only after the user accepts the
        /// confirmation dialog; the dialog message also depends on IsExamen.
        /// </summary>
        private async void DoDeleteExecuteAsync()
        {
            _doDelete.IsBussy = true;

            String strMensaje = "";
            if (IsExamen)
                strMensaje = LocalizableStrings.dialog_borrar_examenes;
            else
                strMensaje = LocalizableStrings.dialog_borrar_preguntas;

            if(await Navigation.ShowAlert(LocalizableStrings.dialog_title_info, strMensaje,
                    LocalizableStrings.action_accept, LocalizableStrings.action_cancel))
            {
                Navigation.ShowLoading(async (arg) =>
                {
                    await _sqliteService.DeleteExamenByTipo(IsExamen? TipoExamen.SimulacionExamen : TipoExamen.PreguntasAleatorias);
                    // ResetData must follow the delete. Without it, Examenes or Preguntas would
                    // still hold the deleted records and CargarEstadisticas would show them again.
                    ResetData();
                }, LocalizableStrings.borrando);

                _doDelete.IsBussy = false;
            }

            _doDelete.IsBussy = false;

        }


        #endregion


        /// <summary>
        /// Fetches the raw records of one type. The overload below turns such a list into display
        /// rows.
        /// </summary>
        private async Task<List<Examen>> CargarPruebas(TipoExamen tipoExamen)
        {
            return await _sqliteService.GetAllExamenByTipo(tipoExamen);
        }

        private async Task<bool> CargarEstadisticas(TipoExamen tipoExamen)
        {
            Disclaimer = AppSettings.Disclaimer;

            NavigationBarTitle = tipoExamen == TipoExamen.SimulacionExamen? LocalizableStrings.examen_estadistica_title : LocalizableStrings.preguntas_estadistica_title;
                

            if (tipoExamen == TipoExamen.SimulacionExamen)
            {                
                // The database is queried only when nothing is kept for this type. An empty result
                // is therefore fetched again on every visit.
                if (Examenes == null || Examenes.Count == 0)
                    Examenes = await CargarPruebas(TipoExamen.SimulacionExamen);
                // ListaExamenes and ListaPreguntas are only ever set to null here, so this check
                // passes and the rows and counters are rebuilt on every call.
                if (ListaExamenes == null || ListaExamenes.Count == 0)
                    Pruebas = CargarPruebas(Examenes, tipoExamen);
                IsExamen = true;
                IsPregunta = false;
            }
            else
            {
                if (Preguntas == null || Preguntas.Count == 0)
                    Preguntas = await CargarPruebas(TipoExamen.PreguntasAleatorias);
                if (ListaPreguntas == null || ListaPreguntas.Count == 0)
                    Pruebas = CargarPruebas(Preguntas, tipoExamen);
                IsExamen = false;
                IsPregunta = true;
            }

            UpdateResults(tipoExamen);

            // Becomes false when the chosen type has no saved records.
            HayPreguntas = Pruebas.Count > 0;
            return true;
        }

        /// <summary>
        /// Builds one row per record. Exams are counted as pass or fail, while question sets add up
        /// individual answers and questions. All counters are reset first, but only when the list
        /// is non-empty; with an empty list they keep their earlier values.
        /// </summary>
        private List<PruebaResultado> CargarPruebas(List<Examen> examenes, TipoExamen tipoExamen)
        {
            List<PruebaResultado> pruebas = new List<PruebaResultado>();


            NumTotalExamenes = examenes.Count;

            if (examenes.Count > 0)
            {
                NumOkExamenes = 0;
                NumKOExamenes = 0;
                NumOkPreguntas = 0;
                NumKOPreguntas = 0;
                NumTotalPreguntas = 0;

                examenes.ForEach(x =>
                {
                    PruebaResultado pruebaResultado = new PruebaResultado();
                    pruebaResultado.IdExamen = x.Id;
                    pruebaResultado.TipoExamen = tipoExamen;

                    pruebaResultado.Fecha = x.Fecha.ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);

                    // Each record needs NumOk + NumKo above zero, because that sum is the divisor.
                    // Integer division truncates: 7 right and 3 wrong gives 700 / 10 = 70, shown
                    // as "70 %"; 2 of 3 gives 66.
                    int porcentaje = (x.NumOk * 100) / (x.NumOk + x.NumKo);
                    pruebaResultado.PorcentajeText = String.Format("{0} %", porcentaje);

                    if (tipoExamen == TipoExamen.SimulacionExamen)
                    {
                        if (x.Apto)
                            NumOkExamenes++;
                        else
                            NumKOExamenes++;

                        // For example, 27 right and 3 wrong gives "27/30".
                        pruebaResultado.AciertosText = String.Format("{0}/{1}", x.NumOk, x.NumOk + x.NumKo);
                        pruebaResultado.ResultadoText = x.Apto ? LocalizableStrings.examen_apto : LocalizableStrings.examen_no_apto;
                    }
                    else
                    {
                        // For question sets the totals count answers, not sets. Two sets of 20
                        // questions with 15 and 10 right give NumOkPreguntas 25 and
                        // NumTotalPreguntas 40.
                        NumOkPreguntas += x.NumOk;
                        NumKOPreguntas += x.NumKo;
                        NumTotalPreguntas += x.PreguntasExamen.Count;

                        // The denominator here is the number of questions in the set, not NumOk +
                        // NumKo.
                        pruebaResultado.AciertosText = String.Format("{0}/{1}", x.NumOk, x.PreguntasExamen.Count);
                        
                    }

                    pruebas.Add(pruebaResultado);

                });

            }

            return pruebas;
        }

        private void UpdateResults(TipoExamen tipoExamen)
        {
            // Copies the counters of the chosen type into the bound properties, which raise change
            // events only if the values differ.
            NumOk = tipoExamen == TipoExamen.SimulacionExamen ? NumOkExamenes : NumOkPreguntas;
            NumKO = tipoExamen == TipoExamen.SimulacionExamen ? NumKOExamenes : NumKOPreguntas;
            NumTotal = tipoExamen == TipoExamen.SimulacionExamen ? NumTotalExamenes : NumTotalPreguntas;

            

            // When the total is zero, both percentage texts keep their previous contents; only
            // ResetData clears them.
            if (NumTotal > 0)
            {
                // For exams this is the share of passed exams: 3 passed out of 4 gives 75%. For
                // question sets it is correct answers over questions: 25 of 40 gives 62% after
                // truncation.
                int porcentaje = (NumOk * 100 / NumTotal);
                ResultadoPorcentajeText = String.Format("{0}%", porcentaje);

                // Only question sets get a failure percentage. For example, 12 wrong out of 40
                // gives 30%.
                if(tipoExamen == TipoExamen.PreguntasAleatorias)
                {
                    int fallosPorcentaje = (NumKO * 100 / NumTotal);
                    FallosPorcentajeText = String.Format("{0}%", fallosPorcentaje);
                }
            }
        }

        /// <summary>
        /// Looks the record up by Id in the list kept for its type. If no record matches, Find
        /// passes null to the navigation call.
        /// </summary>
        private void ShowResultado(PruebaResultado prueba)
        {
            if (prueba.TipoExamen == TipoExamen.SimulacionExamen)
                Navigation.ShowPreguntasResultado(Examenes.Find(x => x.Id == prueba.IdExamen), true);
            else
                Navigation.ShowPreguntasResultado(Preguntas.Find(x => x.Id == prueba.IdExamen), true);
        }

        /// <summary>
        /// Clears the bound values and the counters and kept lists of the type on screen only. It
        /// then reloads that type, so the screen is refreshed from the database.
        /// </summary>
        private void ResetData()
        {
            Pruebas = null;

            NumKO = 0;
            NumOk = 0;
            NumTotal = 0;
            ResultadoPorcentajeText = "";
            FallosPorcentajeText = "";

            if (IsExamen)
            {
                NumTotalExamenes = 0;
                NumOkExamenes = 0;
                NumKOExamenes = 0;

                Examenes = null;
                ListaExamenes = null;
                ShowExamenes();
            }
            else
            {
                NumTotalPreguntas = 0;
                NumOkPreguntas = 0;
                NumKOPreguntas = 0;

                Preguntas = null;
                ListaPreguntas = null;
                ShowPreguntas();
            }
        }
    }
}
