/*
 * Lets the user step through a finished exam one question at a time, showing which answers were
 * right and whether each question was scored correct. Init must be called with the exam before
 * use, because every load reads Examen.PreguntasExamen at IndicePregunta. The next and previous
 * commands move the index by one and reload; LoadQuestion sets the position texts, each answer's
 * state and the flags that enable the arrows. The close command clears the current question and
 * navigates back.
 */
using GalaSoft.MvvmLight.Command;
using System.Linq;
using System.Windows.Input;
using elbero.Core.Common;
using elbero.Core.Models;
using elbero.Core.Services;
using elbero.Core.i18n;
using elbero.Core.Helpers;
using System;
using XamarinFormsLibrary.Common;

namespace elbero.Core.ViewModels
{
    public class RevisarPreguntasViewModel : BaseViewModel
    {
        public RevisarPreguntasViewModel(NavigationService navigation, AnalyticsService analytics) : base(navigation, analytics)
        {
            NavigationBarTitle = LocalizableStrings.preguntas_revisar_title;
        }

        #region Atributos

        private PreguntaExamen _preguntaActual;
        private string _solucionText;
        private double _listSize;

        private string _posicion;
        private string _indice;

        private bool _hayAnteriores;
        private bool _haySiguientes;

        private bool _isCorrect;
        private bool _isIncorrect;

        /// <summary>
        /// Zero-based position in Examen.PreguntasExamen; the displayed numbers add one.
        /// </summary>
        private int IndicePregunta { get; set; }

        private Examen Examen { get; set; }

        #endregion

        #region Métodos Públicos

        public void Init(Examen examen)
        {
            Examen = examen;
            InitPrueba();
        }

        #endregion

        #region  Propiedades

        public PreguntaExamen PreguntaActual
        {
            get => _preguntaActual;
            set => ChangeObservableProperty(ref _preguntaActual, value);
        }
        public string SolucionText
        {
            get => _solucionText;
            set => ChangeObservableProperty(ref _solucionText, value);
        }
        public double ListSize
        {
            get => _listSize;
            set => ChangeObservableProperty(ref _listSize, value);
        }

        public string Posicion
        {
            get => _posicion;
            set => ChangeObservableProperty(ref _posicion, value);
        }

        public string Indice
        {
            get => _indice;
            set => ChangeObservableProperty(ref _indice, value);
        }

        public bool HaySiguientes
        {
            get => _haySiguientes;
            set => ChangeObservableProperty(ref _haySiguientes, value);
        }
        public bool HayAnteriores
        {
            get => _hayAnteriores;
            set => ChangeObservableProperty(ref _hayAnteriores, value);
        }

        public bool IsCorrect
        {
            get => _isCorrect;
            set => ChangeObservableProperty(ref _isCorrect, value);
        }
        public bool IsIncorrect
        {
            get => _isIncorrect;
            set => ChangeObservableProperty(ref _isIncorrect, value);
        }

        #endregion

        #region Commands

        BussyCommand _doNext;
        public ICommand DoNext
        {
            get
            {
                return BussyCommand.CreateOrGet(ref _doNext, () =>
                {
                    DoNextExecuteAsync();
                });
            }
        }

        void DoNextExecuteAsync()
        {
            // Moves one question forward; on the last question HaySiguientes is already false, and
            // an index past the end makes ElementAt in LoadQuestion throw.
            IndicePregunta++;
            LoadQuestion();
        }

        BussyCommand _doPrev;
        public ICommand DoPrev
        {
            get
            {
                return BussyCommand.CreateOrGet(ref _doPrev, () =>
                {
                    DoPrevExecuteAsync();
                });
            }
        }

        void DoPrevExecuteAsync()
        {
            // Moves one question back; on the first question HayAnteriores is false, and a
            // negative index makes ElementAt in LoadQuestion throw.
            IndicePregunta--;
            LoadQuestion();
        }

        BussyCommand _doClose;
        public ICommand DoClose
        {
            get
            {
                return BussyCommand.CreateOrGet(ref _doClose, () =>
                {
                    DoCloseExecuteAsync();
                });
            }
        }

        void DoCloseExecuteAsync()
        {
            // Clears the bound question before leaving the page.
            PreguntaActual = null;
            Navigation.GoBack();
        }

        #endregion

        #region Métodos privados

        private void InitPrueba()
        {
            IndicePregunta = 0;
            // A blank question is bound first, then LoadQuestion immediately replaces it with the
            // exam's first question.
            PreguntaActual = new PreguntaExamen();
            LoadQuestion();
        }

        private void LoadQuestion()
        {
            // An exam with no questions makes ElementAt throw here on Init.
            PreguntaActual = Examen.PreguntasExamen.ElementAt(IndicePregunta);
            // The list height is 55 per answer: 4 answers give 220.
            ListSize = (PreguntaActual.RespuestasExamen.Count * 55);
            // For the third of ten questions (index 2), Posicion is "3/10" and Indice is "3".
            Posicion = $"{IndicePregunta + 1}/{Examen.PreguntasExamen.Count}";
            Indice = $"{IndicePregunta + 1}";
            foreach (RespuestaExamen respuesta in PreguntaActual.RespuestasExamen)
            {
                // A correct answer is always marked correct and left enabled; a selected answer on
                // a question scored wrong is marked incorrect; everything else, including a
                // selected but wrong answer on a question scored right, is unselected. Both
                // non-correct cases are disabled.
                if (respuesta.Acierto)
                {
                    respuesta.Estado = EstadoRespuesta.correct;
                    respuesta.Deshabilitada = false;
                }
                else if (respuesta.Seleccionada && !PreguntaActual.Resultado)
                {
                    respuesta.Estado = EstadoRespuesta.incorrect;
                    respuesta.Deshabilitada = true;
                }
                else
                {
                    respuesta.Estado = EstadoRespuesta.unselected;
                    respuesta.Deshabilitada = true;
                }
            }
            // IsCorrect and IsIncorrect are always opposites, both taken from the question's
            // Resultado.
            if (PreguntaActual.Resultado)
            {
                IsCorrect = true;
                IsIncorrect = false;
            }
            else
            {
                IsCorrect = false;
                IsIncorrect = true;
            }

            // With 10 questions, index 0 gives HayAnteriores false and index 9 gives HaySiguientes
            // false; with a single question both flags are false.
            HayAnteriores = IndicePregunta != 0;
            HaySiguientes = IndicePregunta != Examen.PreguntasExamen.Count() - 1;
        }

        #endregion

    }
}
