/*
 * Builds the result screen for a finished exam or practice round. Init takes an Examen and derives
 * the score, the title and one TareaResultado per theme 1 to 5 from its questions. Init must run
 * before any command, because the commands read the Examen and the origin flag that Init stores.
 * The close command returns to the previous page or to the menu depending on that flag. The review
 * command opens a different review screen for each exam type.
 */
using elbero.Core.Common;
using elbero.Core.Helpers;
using elbero.Core.Models;
using elbero.Core.Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using XamarinFormsLibrary.Common;
using static elbero.Core.i18n.LocalizableStrings;

namespace elbero.Core.ViewModels
{
    public class PreguntasResultadoViewModel : BaseViewModel
    {

        /// <summary>
        /// Kept after Init so the review command can pass the same exam on.
        /// </summary>
        Examen Examen { get; set; }

        private string _resultadoText;
        public string ResultadoText
        {
            get { return _resultadoText; }
            set { ChangeObservableProperty(ref _resultadoText, value); }
        }

        private string _resultadoPorcentajeText = "";

        public string ResultadoPorcentajeText
        {
            get { return _resultadoPorcentajeText; }
            set { ChangeObservableProperty(ref _resultadoPorcentajeText, value); }
        }

        private int _numOk;
        public int NumOk
        {
            get { return _numOk; }
            set { ChangeObservableProperty(ref _numOk, value); }
        }

        private int _numKO;
        public int NumKO
        {
            get { return _numKO; }
            set { ChangeObservableProperty(ref _numKO, value); }
        }
        private int _numTotal;
        public int NumTotal
        {
            get { return _numTotal; }
            set { ChangeObservableProperty(ref _numTotal, value); }
        }

        private List<TareaResultado> _resultadoTareas;
        public List<TareaResultado> ResultadoTareas
        {
            get { return _resultadoTareas; }
            set { ChangeObservableProperty(ref _resultadoTareas, value); }
        }

        private double _listSize;
        public double ListSize
        {
            get { return _listSize; }
            set { ChangeObservableProperty(ref _listSize, value); }
        }

        private string _disclaimer;
        public string Disclaimer
        {
            get { return _disclaimer; }
            set { ChangeObservableProperty(ref _disclaimer, value); }
        }
        

        /// <summary>
        /// Set by Init; decides whether DoClose goes back or to the menu.
        /// </summary>
        bool OrigenEstadisticas;

        public PreguntasResultadoViewModel(NavigationService navigation, AnalyticsService analytics) : base(navigation, analytics)
        {
        }

        public void Init(Examen examen,bool origenEstadisticas)
        {
            Disclaimer = AppSettings.Disclaimer;
            OrigenEstadisticas = origenEstadisticas;

            Examen = examen;

            // The total counts only graded questions, for example 12 correct plus 3 wrong gives
            // 15.
            NumTotal = examen.NumOk + examen.NumKo;
            NumKO = examen.NumKo;
            NumOk = examen.NumOk;
            if (Examen.Tipo == TipoExamen.PreguntasAleatorias)
            {
                NavigationBarTitle = preguntas_resultado_title;
                // Integer division truncates: 7 correct of 9 gives 700 / 9 = 77, shown as "77%".
                int porcentaje = (examen.NumOk * 100) / NumTotal;
                ResultadoPorcentajeText = string.Format("{0}%", porcentaje);
                ResultadoText = string.Format("{0} {1}/{2}", label_aciertos, examen.NumOk, NumTotal);
            }
            else
            {
                NavigationBarTitle = examen_resultado_title;
                // For a full exam the large figure is the raw count of correct answers, not a
                // percentage.
                ResultadoPorcentajeText = string.Format("{0}", NumOk);
                // A pass needs more than 14 correct: 15 gives examen_apto, 14 gives
                // examen_no_apto.
                ResultadoText = (Examen.NumOk > 14)? examen_apto:examen_no_apto;
            }
            // Five groups are built, one per Tematica 1 to 5, even when a group has no questions;
            // questions with any other Tematica fall in no group.
            ResultadoTareas = new List<TareaResultado>();

            var resultadoTarea1 = examen.PreguntasExamen.Where(p => p.Pregunta.Tematica == 1);
            ResultadoTareas.Add(GetTareaResultado(resultadoTarea1.ToList(), "1"));

            var resultadoTarea2 = examen.PreguntasExamen.Where(p => p.Pregunta.Tematica == 2);
            ResultadoTareas.Add(GetTareaResultado(resultadoTarea2.ToList(), "2"));

            var resultadoTarea3 = examen.PreguntasExamen.Where(p => p.Pregunta.Tematica == 3);
            ResultadoTareas.Add(GetTareaResultado(resultadoTarea3.ToList(), "3"));

            var resultadoTarea4 = examen.PreguntasExamen.Where(p => p.Pregunta.Tematica == 4);
            ResultadoTareas.Add(GetTareaResultado(resultadoTarea4.ToList(), "4"));

            var resultadoTarea5 = examen.PreguntasExamen.Where(p => p.Pregunta.Tematica == 5);
            ResultadoTareas.Add(GetTareaResultado(resultadoTarea5.ToList(), "5"));

            // There are five entries here, so the list height is 5 * 50 = 250.
            ListSize = ResultadoTareas.Count * 50;

        }

        BussyCommand _doClose;
        public ICommand DoClose => BussyCommand.CreateOrGet(ref _doClose, DoCloseExecuteAsync);

        void DoCloseExecuteAsync()
        {
            // True when Init was given origenEstadisticas = true; only then does closing pop back
            // instead of opening the menu.
            if (OrigenEstadisticas)
            {
                Navigation.GoBack();
            }
            else
            {
                Navigation.ShowMenu();
            }
        }

        BussyCommand _doMenu;
        public ICommand DoMenu => BussyCommand.CreateOrGet(ref _doMenu, DoMenuExecuteAsync);

        void DoMenuExecuteAsync()
        {
            Navigation.ShowMenu();
        }
        BussyCommand _doCheckAwnsers;
        public ICommand DoCheckAwnsers => BussyCommand.CreateOrGet(ref _doCheckAwnsers , DoCheckAwnsersExecuteAsync);
        void DoCheckAwnsersExecuteAsync()
        {
            // The busy flag is held only around the synchronous navigation call.
            _doCheckAwnsers.IsBussy = true;
            // Random rounds go to ShowRevisarPreguntas and full exams go to ShowRevisarExamen,
            // each given the same Examen.
            if (Examen.Tipo == TipoExamen.PreguntasAleatorias)
            {
                Navigation.ShowRevisarPreguntas(Examen);
            }
            else
            {
                Navigation.ShowRevisarExamen(Examen);
            }
            _doCheckAwnsers.IsBussy = false;

        }

        /// <summary>
        /// Counts one theme's questions: each with Resultado true adds to totalPreguntasOk and
        /// every other one to totalPreguntasKo, so Ok plus Ko equals the list's Count. The label is
        /// label_tarea_resultado followed by the theme number passed in.
        /// </summary>
        TareaResultado GetTareaResultado(List<PreguntaExamen> listaPreguntas, string tarea)
        {
            TareaResultado tareaResultado = new TareaResultado();
            tareaResultado.tareaText = string.Format("{0} {1}", label_tarea_resultado, tarea);
            tareaResultado.totalPreguntas = listaPreguntas.Count;
            tareaResultado.totalPreguntasOk = 0;
            tareaResultado.totalPreguntasKo = 0;
            if (listaPreguntas != null && listaPreguntas.Count > 0)
            {
                foreach (PreguntaExamen preguntaExamen in listaPreguntas)
                {
                    if (preguntaExamen.Resultado)
                    {
                        tareaResultado.totalPreguntasOk++;
                    }
                    else
                    {
                        tareaResultado.totalPreguntasKo++;
                    }
                }
            }

            // Built before the zero adjustment below, so an empty theme still reads "0/0".
            tareaResultado.resultadoText = string.Format("{0}/{1}", tareaResultado.totalPreguntasOk , tareaResultado.totalPreguntas);



            // An empty theme reports totalPreguntas as 1 afterwards while Ok and Ko stay 0, so the
            // stored total is never zero and any Ok-to-total ratio comes out as 0.
            if (tareaResultado.totalPreguntas == 0)
            {
                tareaResultado.totalPreguntas = 1;
            }

            return tareaResultado;
        }

    }
}
