/*
 * Runs a timed practice exam. It builds a 25-question exam from the SQLite service and flattens it
 * into display items grouped by topic. The user picks one answer per question while paging through
 * five topics, and the exam is then graded and saved. InitCommand must run first: it creates the
 * cancellation source, builds Examen and the item lists, and starts a one-second countdown. Each
 * answer updates both the display items and the Examen model, and TablaPreguntasRespondidas keeps
 * the answered count for each topic so paging can restore it. CorregirPrueba is reached from DoEnd
 * or when time runs out; it stops the timer, grades, saves and shows the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Xamarin.Forms;
using elbero.Core.Common;
using elbero.Core.Helpers;
using elbero.Core.i18n;
using elbero.Core.Models;
using elbero.Core.Services;
using elbero.Core.Services.Sqlite;
using XamarinFormsLibrary.Common;

namespace elbero.Core.ViewModels
{
	public class ExamenViewModel: BaseViewModel
    {
        private readonly ISqliteService _sqliteService;
        /// <summary>
        /// Current topic, from 1 to 5; it indexes TablaPreguntasRespondidas, so any other value
        /// makes CambioTarea throw KeyNotFoundException.
        /// </summary>
        private int _tareaActual;
        private string _textoTareaActual;
        private List<ExamenItem> _examenItemsTarea;
        private ExamenItem _examenItemSel;
        /// <summary>
        /// Question count and answered count for the current topic only; both are reloaded on every
        /// topic change.
        /// </summary>
        private int numeroPreguntasTarea;
        private int numeroPreguntasRespondidasTarea;
        private string _textoPreguntasRestantes;
        private bool _hayAnteriores;
        private bool _haySiguientes;
        private string _tiempoRestante;
        /// <summary>
        /// Answered-question count per topic, keyed 1 to 5; the per-topic counter is copied back
        /// here after each new answer.
        /// </summary>
        private Dictionary<int, int> TablaPreguntasRespondidas;

        /// <summary>
        /// Read by StartTimer when it starts and swapped out by StopTimer, which lets a running
        /// countdown see that it has been cancelled.
        /// </summary>
        CancellationTokenSource cancellation;

        private Examen Examen { get; set; }
        private List<ExamenItem> ExamenItemsGlobal { get; set; }
        /// <summary>
        /// Remaining exam time, set once per view model instance to AppSettings.TiempoPrueba
        /// minutes and counted down in place by the timer.
        /// </summary>
        private TimeSpan TiempoTotal = new TimeSpan(0, AppSettings.TiempoPrueba, 0);

        public ExamenViewModel(NavigationService navigation, ISqliteService sqliteService, AnalyticsService analytics) : base(navigation, analytics)
        {
            NavigationBarTitle = LocalizableStrings.examen_title;
            _sqliteService = sqliteService;
        }

        public int TareaActual
        {
            get { return _tareaActual; }
            set
            {
                ChangeObservableProperty(ref _tareaActual, value);
            }
        }

        public string TextoTareaActual
        {
            get { return _textoTareaActual; }
            set
            {
                ChangeObservableProperty(ref _textoTareaActual, value);
            }
        }

        public List<ExamenItem> ExamenItemsTarea
        {
            get { return _examenItemsTarea; }
            set
            {
                ChangeObservableProperty(ref _examenItemsTarea, value);
            }
        }

        /// <summary>
        /// Only answer items are accepted; setting a header, question, final item or null is
        /// ignored, so the stored selection is always an answer.
        /// </summary>
        public ExamenItem ExamenItemSel
        {
            get { return _examenItemSel; }
            set
            {
                if (value != null && value.TipoExamenItem == TipoExamenItem.Respuesta)
                {
                    SeleccionarRespuesta(value);
                    _examenItemSel = value;
                }
            }
        }

        public string TextoPreguntasRestantes
        {
            get { return _textoPreguntasRestantes; }
            set
            {
                ChangeObservableProperty(ref _textoPreguntasRestantes, value);
            }
        }
        public bool HaySiguientes
        {
            get { return _haySiguientes; }
            set
            {
                ChangeObservableProperty(ref _haySiguientes, value);
            }
        }

        public bool HayAnteriores
        {
            get { return _hayAnteriores; }
            set
            {
                ChangeObservableProperty(ref _hayAnteriores, value);
            }
        }

        public string TiempoRestante
        {
            get { return _tiempoRestante; }
            set
            {
                ChangeObservableProperty(ref _tiempoRestante, value);
            }
        }

        BussyCommand _initCommand;
        public BussyCommand InitCommand
        {
            get
            {
                return BussyCommand.CreateOrGet(ref _initCommand, InitCommandExecute);
            }
        }

        /// <summary>
        /// The busy flag is cleared only at the end of the loading callback, so the command stays
        /// busy until the exam is built or the user has been sent back.
        /// </summary>
        void InitCommandExecute()
        {
            _initCommand.IsBussy = true;

            Navigation.ShowLoading(async loading =>
            {
                // Created before InitExamen because StartTimer, called inside it, captures this
                // source.
                cancellation = new CancellationTokenSource();
                bool resultado = await InitExamen();
                // False means the database returned no questions at all; the exam is dropped and
                // no timer was started.
                if (!resultado)
                {
                    await Navigation.ShowAlert(LocalizableStrings.dialog_title_info,
                                               LocalizableStrings.dialog_mensaje_sinpreguntas,
                                               LocalizableStrings.action_accept, loading);

                    Examen = null;
                    Navigation.GoBackToMenu();
                }
                _initCommand.IsBussy = false;
            }, LocalizableStrings.examen_generar);
        }

        BussyCommand _doClose;
        public ICommand DoClose
        {
            get
            {
                return BussyCommand.CreateOrGet(ref _doClose, DoCloseExecuteAsync);
            }
        }

        /// <summary>
        /// On confirmation the countdown is stopped before leaving, so a timer tick cannot grade
        /// the abandoned exam.
        /// </summary>
        async void DoCloseExecuteAsync()
        {
            bool resultado = await Navigation.ShowAlert(LocalizableStrings.dialog_title_info,
                                                        LocalizableStrings.dialog_mensaje_cerrar,
                                                        LocalizableStrings.action_accept,
                                                        LocalizableStrings.action_cancel, null);
            if (resultado)
            {
                StopTimer();
                Examen = null;
                Navigation.GoBackToMenu();
            }

        }

        BussyCommand _doNext;
        public ICommand DoNext
        {
            get
            {
                return BussyCommand.CreateOrGet(ref _doNext, DoNextExecuteAsync);
            }
        }

        /// <summary>
        /// No range check here; TareaActual stays within 1..5 only as long as this command runs
        /// while HaySiguientes is true.
        /// </summary>
        void DoNextExecuteAsync()
        {
            TareaActual++;
            CambioTarea();
        }

        BussyCommand _doPrev;
        public ICommand DoPrev
        {
            get
            {
                return BussyCommand.CreateOrGet(ref _doPrev, DoPrevExecuteAsync);
            }
        }

        /// <summary>
        /// Same as DoNext: TareaActual stays at 1 or above only as long as this command runs while
        /// HayAnteriores is true.
        /// </summary>
        void DoPrevExecuteAsync()
        {
            TareaActual--;
            CambioTarea();
        }

        BussyCommand _doEnd;
        public ICommand DoEnd
        {
            get
            {
                return BussyCommand.CreateOrGet(ref _doEnd, DoEndExecuteAsync);
            }
        }

        async void DoEndExecuteAsync()
        {
            _doEnd.IsBussy = true;
            string mensaje = "";
            // Counts first-time answers summed over all topics; changing an answer does not add to
            // the count.
            int preguntasRespondidas = ContarPreguntasRespondidas();
            // With 25 questions and 20 answered the message reports 5 unanswered questions.
            if (preguntasRespondidas < Examen.PreguntasExamen.Count)
            {
                mensaje = string.Format(LocalizableStrings.dialog_mensaje_finexamen_restantes, Examen.PreguntasExamen.Count - preguntasRespondidas);
            }
            else
            {
                mensaje = LocalizableStrings.dialog_mensaje_finexamen;
            }

            bool result = await Navigation.ShowAlert(LocalizableStrings.dialog_title_info,
                                                     mensaje,
                                                     LocalizableStrings.action_accept,
                                                     LocalizableStrings.action_cancel, null);
            // Time that ran out while the dialog was open has already graded the exam.
            if (result && TiempoTotal.TotalSeconds > 0)
            {
                CorregirPrueba();
            }

            _doEnd.IsBussy = false;
        }

        BussyCommand<ExamenItem> _selectedCommand;
        public BussyCommand<ExamenItem> SelectedCommand
        {
            get
            {
                return BussyCommand.CreateOrGet<ExamenItem>(ref _selectedCommand, val =>
                {
                    ExamenItemSel = val;
                });
            }
        }

        /// <summary>
        /// Order matters: the questions must be loaded before the item list is flattened, and the
        /// list must exist before filtering by topic. The timer starts only after a non-empty
        /// question set has been confirmed.
        /// </summary>
        private async Task<bool> InitExamen()
        {
            Examen = new Examen();
            Examen.Tipo = TipoExamen.SimulacionExamen;

            Examen.NumKo = 0;
            Examen.NumOk = 0;
            Examen.Fecha = DateTime.Now;

            TareaActual = 1;

            // Keys 1 to 5 match the topics drawn in CreateExamen; each starts at zero answered.
            TablaPreguntasRespondidas = new Dictionary<int, int>() { { 1, 0 }, { 2, 0 }, { 3, 0 }, { 4, 0 }, { 5, 0 } };
            await CreateExamen();

            CreateExamenItemList();
            GetExamenItemByTarea(TareaActual);

            numeroPreguntasTarea = GetNumPreguntasByTarea(TareaActual);
            numeroPreguntasRespondidasTarea = 0;
            HaySiguientes = true;
            HayAnteriores = false;

            UpdateTextoTareaActual();
            UpdatePreguntasRestantes();

            if (Examen != null && Examen.PreguntasExamen != null && Examen.PreguntasExamen.Count > 0)
            {
                StartTimer();
                return true;
            }

            return false;

        }

        /// <summary>
        /// The previous list is emptied before the new topic's list replaces it.
        /// </summary>
        private void GetExamenItemByTarea(int tarea)
        {
            if (ExamenItemsTarea != null)
            {
                ExamenItemsTarea.Clear();
            }
            ExamenItemsTarea = ExamenItemsGlobal.Where(x => x.Tarea == tarea).ToList();
            // ExamenItemsGlobal holds only headers, questions and answers, so every topic list
            // gets one Final item appended at its end.
            if (!ExamenItemsTarea.Any(x => x.TipoExamenItem == TipoExamenItem.Final))
            {
                ExamenItem itemFinal = new ExamenItem();
                itemFinal.TipoExamenItem = TipoExamenItem.Final;
                ExamenItemsTarea.Add(itemFinal);
            }
        }

        private int GetNumPreguntasByTarea(int tarea)
        {
            // Counts what the database actually returned for the topic, which may be fewer than
            // the number requested in CreateExamen.
            return Examen.PreguntasExamen.Where(x => x.Pregunta.Tematica == tarea).Count();
        }

        private void UpdatePreguntasRestantes()
        {
            // For example, 3 answered out of topic 1's 10 questions shows "3/10".
            TextoPreguntasRestantes = $"{numeroPreguntasRespondidasTarea}/{numeroPreguntasTarea}";
        }

        private void UpdateTextoTareaActual()
        {
            TextoTareaActual = $"{LocalizableStrings.label_tarea} {TareaActual}";
        }

        /// <summary>
        /// Draws 10, 3, 2, 3 and 7 questions from topics 1 to 5, 25 in all; the pass mark relies
        /// on this total of 25.
        /// </summary>
        private async Task<bool> CreateExamen()
        {
            Examen.PreguntasExamen = new List<PreguntaExamen>();
            Examen.PreguntasExamen.AddRange(await CreatePreguntasByTareas(10, 1));
            Examen.PreguntasExamen.AddRange(await CreatePreguntasByTareas(3, 2));
            Examen.PreguntasExamen.AddRange(await CreatePreguntasByTareas(2, 3));
            Examen.PreguntasExamen.AddRange(await CreatePreguntasByTareas(3, 4));

                Examen.PreguntasExamen.AddRange(await CreatePreguntasByTareas(7, 5));

            return true;
        }

        /// <summary>
        /// Asks the service for up to numPreguntas questions of the given topic and converts each
        /// one with PreguntaToPreguntaExamen, keeping the service's order.
        /// </summary>
        private async Task<List<PreguntaExamen>> CreatePreguntasByTareas(int numPreguntas, int tarea)
        {
            List<PreguntaExamen> preguntasExamen = new List<PreguntaExamen>();
            List<Pregunta> preguntas = await _sqliteService.GetPreguntasByTarea(numPreguntas, tarea);
            foreach (var pregunta in preguntas)
            {
                preguntasExamen.Add(pregunta.PreguntaToPreguntaExamen());
            }
            return preguntasExamen;
        }

        /// <summary>
        /// Each question becomes a header, then the question item, then one item per answer. All of
        /// them carry the question's topic so GetExamenItemByTarea can filter them.
        /// </summary>
        private void CreateExamenItemList()
        {
            ExamenItemsGlobal = new List<ExamenItem>();
            int cont = 1;
            foreach (var preguntaExamen in Examen.PreguntasExamen)
            {
                ExamenItem cabecera = new ExamenItem();
                // The numbering runs across topics rather than restarting: with the 10/3/2/3/7
                // draw, the first header of topic 2 is "11".
                cabecera.Texto = $"{cont++}";
                cabecera.TipoExamenItem = TipoExamenItem.Cabecera;
                cabecera.Tarea = preguntaExamen.Pregunta.Tematica;
                ExamenItemsGlobal.Add(cabecera);

                ExamenItem preguntaItem = new ExamenItem();
                preguntaItem.Texto = preguntaExamen.Pregunta.Texto;
                preguntaItem.TipoExamenItem = TipoExamenItem.Pregunta;
                preguntaItem.Tarea = preguntaExamen.Pregunta.Tematica;
                preguntaItem.PreguntaId = preguntaExamen.Pregunta.Id;
                ExamenItemsGlobal.Add(preguntaItem);

                foreach (var respuestaExamen in preguntaExamen.RespuestasExamen)
                {
                    ExamenItem respuestaItem = new ExamenItem();
                    respuestaItem.Texto = respuestaExamen.Respuesta.Texto;
                    respuestaItem.TipoExamenItem = TipoExamenItem.Respuesta;
                    respuestaItem.Tarea = preguntaExamen.Pregunta.Tematica;
                    respuestaItem.PreguntaId = preguntaExamen.Pregunta.Id;
                    respuestaItem.RespuestaId = respuestaExamen.Respuesta.Id;
                    ExamenItemsGlobal.Add(respuestaItem);
                }
            }
        }

        /// <summary>
        /// Selects one answer, marks it as selected and marks the other items of the same question
        /// as unselected.
        /// </summary>
        private void SeleccionarRespuesta(ExamenItem respuestaItem)
        {
            var itemsPregunta = ExamenItemsTarea.Where(x => x.PreguntaId == respuestaItem.PreguntaId).ToList();
            // The answered count rises only when no item of this question was selected yet, so a
            // changed answer is not counted twice.
            if (!itemsPregunta.Any(item => item.Estado == EstadoRespuesta.selected))
            {
                numeroPreguntasRespondidasTarea++;
                // The per-topic counter is saved so CambioTarea can restore it when the user comes
                // back to this topic.
                TablaPreguntasRespondidas[TareaActual] = numeroPreguntasRespondidasTarea;
                UpdatePreguntasRestantes();
            }
            itemsPregunta.ForEach(item => item.Estado = respuestaItem.RespuestaId == item.RespuestaId ? EstadoRespuesta.selected : EstadoRespuesta.unselected);

            // Mirrors the choice in the Examen model so that CorregirExamen, which reads
            // Seleccionada, grades what the user picked.
            Examen.PreguntasExamen.First(x => x.Pregunta.Id == respuestaItem.PreguntaId).RespuestasExamen.ForEach(x => x.Seleccionada = x.Respuesta.Id == respuestaItem.RespuestaId);

        }

        /// <summary>
        /// Rebuilds the visible items and counters for the new TareaActual and enables paging
        /// forward only below topic 5 and backward only above topic 1.
        /// </summary>
        private void CambioTarea()
        {
            GetExamenItemByTarea(TareaActual);
            numeroPreguntasTarea = GetNumPreguntasByTarea(TareaActual);
            numeroPreguntasRespondidasTarea = TablaPreguntasRespondidas[TareaActual];
            UpdateTextoTareaActual();
            UpdatePreguntasRestantes();

            HaySiguientes = TareaActual < 5;
            HayAnteriores = TareaActual > 1;
        }

        /// <summary>
        /// Each question counts as correct only if its first selected answer is marked Correcta;
        /// unanswered questions count as wrong. NumOk and NumKo are added to, not reset, so this
        /// should run once per Examen.
        /// </summary>
        private void CorregirExamen()
        {
            foreach (var preguntaExamen in Examen.PreguntasExamen)
            {
                var respuestaMarcada = preguntaExamen.RespuestasExamen.FirstOrDefault(x => x.Seleccionada);
                if (respuestaMarcada != null && respuestaMarcada.Correcta)
                {
                    preguntaExamen.Resultado = true;
                    Examen.NumOk++;
                }
                else {
                    preguntaExamen.Resultado = false;
                    Examen.NumKo++;
                }
            }
            // At least 15 correct answers are needed to pass; with 25 questions, 15 correct and 10
            // wrong passes, while 14 correct does not.
            Examen.Apto = Examen.NumOk > 14;
        }

        private int ContarPreguntasRespondidas()
        {
            int resultado = 0;
            foreach (var tarea in TablaPreguntasRespondidas)
            {
                resultado += tarea.Value;
            }
            return resultado;
        }

        /// <summary>
        /// Shared by DoEnd and the timer's expiry. Stopping the timer first keeps it from starting
        /// a second grading while this one runs.
        /// </summary>
        private void CorregirPrueba()
        {
            Navigation.ShowLoading(async arg =>
            {
                StopTimer();
                CorregirExamen();
                await _sqliteService.CreateExamen(Examen);
                Navigation.ShowPreguntasResultado(Examen, false);
                
            }, LocalizableStrings.examen_corregir);
        }

        /// <summary>
        /// Ticks once a second on the Xamarin.Forms timer. Each tick first checks the token
        /// captured at start, so StopTimer ends this countdown even after cancellation has been
        /// replaced.
        /// </summary>
        private void StartTimer()
        {
            var cts = cancellation;
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {

                if (cts.IsCancellationRequested)
                    return false;
                if (TiempoTotal.TotalSeconds > 0)
                {
                    TiempoTotal = TiempoTotal.Add(new TimeSpan(0, 0, -1));
                    // The "mm\:ss" format shows, for example, 00:05 ticking to 00:04.
                    TiempoRestante = string.Format("{0:mm\\:ss}", TiempoTotal);
                    return true;
                }
                // Reached on the tick after the time reaches zero; the exam is graded without
                // asking the user.
                CorregirPrueba();
                return false; //stops the timer from going continuously
            });
        }

        /// <summary>
        /// Cancels the running countdown and leaves a fresh token source in cancellation for any
        /// later timer.
        /// </summary>
        public void StopTimer()
        {
            var oldCancellation = Interlocked.Exchange(ref cancellation, new CancellationTokenSource());
            oldCancellation.Cancel();
        }
    }
}
