/*
 * Runs a practice round of shuffled questions shown one at a time. InitCommand loads the stored
 * test from SQLite under a loading screen, shuffles its active questions and starts a new Examen;
 * when there are none, it shows an alert and returns to the menu. The user picks an answer through
 * RespuestaSel, DoCheck grades it and updates the exam counters and answer states, and DoNext
 * moves on. IndicePregunta indexes both the shuffled list and Examen.PreguntasExamen, which stay
 * aligned because each question is appended only when reached. DoEnd saves the exam and opens the
 * result screen, while DoClose discards it after confirmation.
 */
using elbero.Core.Common;
using elbero.Core.Helpers;
using elbero.Core.i18n;
using elbero.Core.Models;
using elbero.Core.Services;
using elbero.Core.Services.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using XamarinFormsLibrary.Common;
using static elbero.Core.i18n.LocalizableStrings;

namespace elbero.Core.ViewModels
{
    public class PreguntasViewModel : BaseViewModel
    {

        /// <summary>
        /// Filled question by question, so it holds only the questions actually shown.
        /// </summary>
        Examen Examen { get; set; }
        List<Pregunta> PreguntasAleatorias { get; set; }
        /// <summary>
        /// Zero-based position shared by PreguntasAleatorias and Examen.PreguntasExamen.
        /// </summary>
        int IndicePregunta { get; set; }

        private readonly ISqliteService _sqliteService;

        PreguntaExamen _preguntaActual;
        public PreguntaExamen PreguntaActual
        {
            get { return _preguntaActual; }
            set { ChangeObservableProperty(ref _preguntaActual, value); }
        }
        RespuestaExamen _respuestaSel;
        public RespuestaExamen RespuestaSel
        {
            get { return _respuestaSel; }
            set
            {
                // The selection changes only while a question is open, so after DoCheck the answer
                // cannot be switched. Null is ignored, so assigning null leaves the current
                // selection in place.
                if ((value != null) && (IsQuestion))
                {
                    if (_respuestaSel != null)
                    {
                        // The previous pick is unmarked first, so only one answer shows as
                        // selected.
                        _respuestaSel.Estado = EstadoRespuesta.unselected;
                    }

                    ChangeObservableProperty(ref _respuestaSel, value);
                    _respuestaSel.Estado = EstadoRespuesta.selected;
                }
            }
        }

        private double _listSize;
        public double ListSize
        {
            get { return _listSize; }
            set { ChangeObservableProperty(ref _listSize, value); }
        }

        private bool _isSolucion;
        public bool IsSolucion
        {
            get { return _isSolucion; }
            set { ChangeObservableProperty(ref _isSolucion, value); }
        }

        private bool _isQuestion = true;
        public bool IsQuestion
        {
            get { return _isQuestion; }
            set { ChangeObservableProperty(ref _isQuestion, value); }
        }
        private bool _finPreguntas;
        public bool FinPreguntas
        {
            get { return _finPreguntas; }
            set { ChangeObservableProperty(ref _finPreguntas, value); }
        }
        private bool _isCorrect;
        public bool IsCorrect
        {
            get { return _isCorrect; }
            set { ChangeObservableProperty(ref _isCorrect, value); }
        }
        private bool _isIncorrect;
        public bool IsIncorrect
        {
            get { return _isIncorrect; }
            set { ChangeObservableProperty(ref _isIncorrect, value); }
        }
        private string _indice;
        public string Indice
        {
            get { return _indice; }
            set { ChangeObservableProperty(ref _indice, value); }
        }
        public PreguntasViewModel(NavigationService navigation, ISqliteService sqliteService, AnalyticsService analytics ) : base(navigation, analytics)
        {
            _sqliteService = sqliteService;

            NavigationBarTitle = preguntas_title;
            
        }

        BussyCommand _initCommand;
        public BussyCommand InitCommand => BussyCommand.CreateOrGet(ref _initCommand, () =>
        {
            _initCommand.IsBussy = true;
            Navigation.ShowLoading(async (loading) =>
            {
                // RandomizePreguntas returns an empty list for a null test, so the count check
                // below covers both a missing test and a test with no active questions.
                PreguntasAleatorias = RandomizePreguntas(await _sqliteService.GetAllPrueba());

                if (PreguntasAleatorias != null && PreguntasAleatorias.Count > 0)
                {
                    InitPrueba();
                }
                else
                {
                    await Navigation.ShowAlert(dialog_title_info, dialog_mensaje_sinpreguntas, action_accept, loading);
                    Examen = null;
                    PreguntaActual = null;
                    RespuestaSel = null;
                    Navigation.GoBackToMenu();
                }
            }, LocalizableStrings.examen_generar);
        });

        BussyCommand _doClose;
        public ICommand DoClose => BussyCommand.CreateOrGet(ref _doClose, DoCloseExecuteAsync);

        async void DoCloseExecuteAsync()
        {
            // The round is dropped only when the user accepts; nothing is saved, unlike DoEnd.
            if (await Navigation.ShowAlert(dialog_title_info, dialog_mensaje_cerrar, action_accept, action_cancel, null))
            {
                Examen = null;
                PreguntaActual = null;
                RespuestaSel = null;
                Navigation.GoBackToMenu();
            }
        }

        BussyCommand _doCheck;
        public ICommand DoCheck => BussyCommand.CreateOrGet(ref _doCheck, DoCheckExecuteAsync);

        void DoCheckExecuteAsync()
        {
            _doCheck.IsBussy = true;
            // Without a selection the command only toggles its busy flag.
            if (RespuestaSel != null)
            {
                if (RespuestaSel.Correcta)
                {
                    RespuestaSel.Estado = EstadoRespuesta.correct;
                    RespuestaSel.Deshabilitada = false;
                    PreguntaActual.Resultado = true;
                    RespuestaSel.Acierto = true;
                    IsSolucion = true;
                    IsQuestion = false;
                    FinPreguntas = true;
                    IsCorrect = true;
                    IsIncorrect = false;
                    // Counters live on the Examen so the result screen can read them after DoEnd.
                    Examen.NumOk++;
                    //Desactivamos los elementos Desmarcados una vez se ha elegido la correcta
                    PreguntaActual.RespuestasExamen.ForEach(item => item.Deshabilitada = !item.Acierto);
                }
                else
                {
                    RespuestaSel.Estado = EstadoRespuesta.incorrect;
                    PreguntaActual.Resultado = false;
                    IsSolucion = true;
                    IsQuestion = false;
                    FinPreguntas = true;
                    IsCorrect = false;
                    IsIncorrect = true;
                    Examen.NumKo++;
                    //cuando la pregunta ha sido incorrecta se marcan los aciertos para la pantalla de revision
                    PreguntaActual.RespuestasExamen.ForEach(item => {
                        //Indicamos como marcadas las que son acierto y no estan marcadas por el usuario
                        item.Acierto = item.Correcta && !item.Seleccionada;
                        // Acierto is computed before RespuestaSel.Seleccionada is set further
                        // down. So with A correct, B picked wrong and C, A gets Acierto true and
                        // Estado correct and stays enabled, while B keeps Estado incorrect and is
                        // disabled like C.
                        item.Estado = item.Correcta ? EstadoRespuesta.correct : item.Estado;
                        //Desactivamos los elementos acierto
                        item.Deshabilitada = !item.Acierto;
                    }
                    );
                }
                // The flag is set only after grading, so the loops above still see the chosen
                // answer as not selected.
                RespuestaSel.Seleccionada = true;
                // On the last question (index Count - 1, for example 19 of 20) the solution flag
                // is also cleared, leaving FinPreguntas as the only one of the three state flags
                // set.
                if (IndicePregunta == PreguntasAleatorias.Count - 1)
                {
                    IsSolucion = false;
                    IsQuestion = false;
                    FinPreguntas = true;
                }
            }
            _doCheck.IsBussy = false;

        }


        BussyCommand _doNext;
        public ICommand DoNext => BussyCommand.CreateOrGet(ref _doNext, DoNextExecuteAsync);

        /// <summary>
        /// The index moves forward before NextQuestion reads it, since that method appends the
        /// question at the new index.
        /// </summary>
        void DoNextExecuteAsync()
        {
            _doNext.IsBussy = true;
            IndicePregunta = IndicePregunta + 1;
            IsSolucion = false;
            IsQuestion = true;
            IsCorrect = false;
            IsIncorrect = false;
            FinPreguntas = false;
            NextQuestion();
            // Written to the field because the setter ignores null. This clears the old pick
            // without a change notification, so the next selection does not reset the old answer's
            // Estado.
            _respuestaSel = null;
            _doNext.IsBussy = false;

        }

        BussyCommand _doEnd;
        public ICommand DoEnd => BussyCommand.CreateOrGet(ref _doEnd, DoEndExecuteAsync);

        void DoEndExecuteAsync()
        {
            _doEnd.IsBussy = true;
            Navigation.ShowLoading(async (loading) =>
            {
                // The exam is saved before the result is shown. Passing false makes the result
                // screen's close go to the menu rather than back, and the busy flag is released
                // only after both steps.
                await _sqliteService.CreateExamen(Examen);
                Navigation.ShowPreguntasResultado(Examen, false) ;
                _doEnd.IsBussy = false;
            }, LocalizableStrings.examen_corregir);
        }

        private List<Pregunta> RandomizePreguntas(Prueba prueba)
        {
            List<Pregunta> preguntasAleatorias = new List<Pregunta>();
            if (prueba!= null )
            {
                Random rnd = new Random();
                // Each active (Baja false) question gets one random sort key from a single Random,
                // which gives a shuffled order.
                preguntasAleatorias = prueba.Preguntas.Where(x => x.Baja == false).OrderBy(x => rnd.Next()).ToList();

            }

            return preguntasAleatorias;
        }

        private void InitPrueba()
        {
            // Starts a fresh PreguntasAleatorias exam with zero counters and the current time.
            IndicePregunta = 0;
            Examen = new Examen();
            Examen.Tipo = TipoExamen.PreguntasAleatorias;
            Examen.NumKo = 0;
            Examen.NumOk = 0;
            Examen.Fecha = DateTime.Now;
              
            // A placeholder that NextQuestion replaces straight away.
            PreguntaActual = new PreguntaExamen();
            Examen.PreguntasExamen = new List<PreguntaExamen>();
            FinPreguntas = false;
            NextQuestion();
        }

        private void NextQuestion()
        {
            if (PreguntasAleatorias.Count > 0)
            {
                // Appending keeps index i of PreguntasExamen matched to index i of
                // PreguntasAleatorias, which is why IndicePregunta must already point at the new
                // question.
                Examen.PreguntasExamen.Add(Mapper.PreguntaToPreguntaExamen(PreguntasAleatorias.ElementAt(IndicePregunta)));
                PreguntaActual = Examen.PreguntasExamen.ElementAt(IndicePregunta);
                // Each answer takes 55 units of height, so 4 answers give 220.
                ListSize = PreguntaActual.RespuestasExamen.Count * 55;
                // One-based for display: index 0 shows "1".
                Indice = String.Format("{0}", IndicePregunta + 1);
                RespuestaSel = null;
            }
        }


    }
}
