/*
 * Shows a finished exam for review, one theme at a time. Init stores the Examen, flattens all its
 * questions into one list of display rows and shows theme 1; DoNext and DoPrev step TareaActual
 * and refilter that list. Each question adds a numbered header row marked as a hit or a miss, a
 * row with the question text and one row per answer. All of a question's rows carry its Tematica,
 * so the filter keeps them together. Init must run before the navigation commands, which read the
 * flattened list.
 */
using elbero.Core.Common;
using elbero.Core.Models;
using elbero.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using XamarinFormsLibrary.Common;
using static elbero.Core.i18n.LocalizableStrings;

namespace elbero.Core.ViewModels
{
    public class RevisarExamenViewModel : BaseViewModel
    {

        Examen Examen { get; set; }

        /// <summary>
        /// The full list across all themes; ExamenItemsTarea is the slice for TareaActual.
        /// </summary>
        private List<ExamenItem> ExamenItemsGlobal { get; set; }

        private int _tareaActual;
        public int TareaActual
        {
            get { return _tareaActual;  }
            set { ChangeObservableProperty(ref _tareaActual, value); }
        }

        private List<ExamenItem> _examenItemsTarea;
        public List<ExamenItem> ExamenItemsTarea
        {
            get { return _examenItemsTarea; }
            set { ChangeObservableProperty(ref _examenItemsTarea, value); }
        }
        private bool _haySiguientes;
        public bool HaySiguientes
        {
            get { return _haySiguientes; }
            set { ChangeObservableProperty(ref _haySiguientes, value); }
        }

        private bool _hayAnteriores;
        public bool HayAnteriores
        {
            get { return _hayAnteriores; }
            set { ChangeObservableProperty(ref _hayAnteriores, value); }
        }

        private string _textoTareaActual;
        public string TextoTareaActual
        {
            get { return _textoTareaActual; }
            set { ChangeObservableProperty(ref _textoTareaActual, value); }
        }
        
        public RevisarExamenViewModel(NavigationService navigation, AnalyticsService analytics) : base(navigation, analytics)
        {
            NavigationBarTitle = preguntas_revisar_title;
        }

        
        public void Init(Examen examen)
        {
            Examen = examen;
            InitPrueba();
        }

        BussyCommand _doClose;
        public ICommand DoClose => BussyCommand.CreateOrGet(ref _doClose, DoCloseExecuteAsync);

        async void DoCloseExecuteAsync()
        {
            // References are dropped before going back.
            Examen = null;
            ExamenItemsTarea = null;
            ExamenItemsGlobal = null;
            Navigation.GoBack();
        }

        BussyCommand _doNext;
        public ICommand DoNext => BussyCommand.CreateOrGet(ref _doNext, DoNextExecuteAsync);

        async void DoNextExecuteAsync()
        {
            // Not clamped here; CambioTarea recomputes HaySiguientes and HayAnteriores from the
            // new value.
            TareaActual++;
            CambioTarea();
        }

        BussyCommand _doPrev;
        public ICommand DoPrev => BussyCommand.CreateOrGet(ref _doPrev, DoPrevExecuteAsync);

        async void DoPrevExecuteAsync()
        {
            TareaActual--;
            CambioTarea();
        }
        
        private void InitPrueba()
        {
            CreateExamenItemList();
            TareaActual = 1;
            CambioTarea();
        }

        private void CreateExamenItemList()
        {
            ExamenItemsGlobal = new List<ExamenItem>();
            // Numbering runs across the whole exam, not per theme, so one theme page can show
            // headers such as 1, 4 and 7.
            int contPregunta = 1;
            foreach (PreguntaExamen preguntaExamen in Examen.PreguntasExamen)
            {
                //fila pregunta
                ExamenItem examenItemCabecera = new ExamenItem();
                examenItemCabecera.Texto = String.Format("{0}", contPregunta++);
                examenItemCabecera.Tarea = preguntaExamen.Pregunta.Tematica;
                examenItemCabecera.Resultado = preguntaExamen.Resultado;
                if (examenItemCabecera.Resultado)
                {
                    examenItemCabecera.TipoExamenItem = TipoExamenItem.CabeceraAcierto;
                }
                else
                {
                    examenItemCabecera.TipoExamenItem = TipoExamenItem.CabeceraError;
                }
                ExamenItemsGlobal.Add(examenItemCabecera);

              

                ExamenItem examenItem = new ExamenItem();
                examenItem.Texto = preguntaExamen.Pregunta.Texto;
                examenItem.TipoExamenItem = TipoExamenItem.Pregunta;
                examenItem.Tarea = preguntaExamen.Pregunta.Tematica;
                examenItem.PreguntaId = preguntaExamen.Pregunta.Id;

                ExamenItemsGlobal.Add(examenItem);
                
                foreach (RespuestaExamen respuestaExamen in preguntaExamen.RespuestasExamen)
                {
                    ExamenItem examenItemRespuesta = new ExamenItem();
                    examenItemRespuesta.Texto = respuestaExamen.Respuesta.Texto;
                    examenItemRespuesta.Tarea = preguntaExamen.Pregunta.Tematica;
                    examenItemRespuesta.PreguntaId = preguntaExamen.Pregunta.Id;
                    examenItemRespuesta.RespuestaId = respuestaExamen.Respuesta.Id;
                    examenItemRespuesta.Correcta = respuestaExamen.Correcta;
                    examenItemRespuesta.Seleccionada = respuestaExamen.Seleccionada;
                    examenItemRespuesta.Estado = respuestaExamen.Estado;
                    
                    // Correct answers are tagged first, whether picked or not; a picked wrong
                    // answer becomes RespuestaError and any other answer RespuestaRevision. For
                    // example, a missed question with A correct and B picked gives A
                    // RespuestaAcierto and B RespuestaError.
                    if (respuestaExamen.Correcta)
                    {
                        examenItemRespuesta.TipoExamenItem = TipoExamenItem.RespuestaAcierto;
                    }
                    else if (respuestaExamen.Seleccionada)
                    {
                        examenItemRespuesta.TipoExamenItem = TipoExamenItem.RespuestaError;
                    }
                    else
                    {
                        examenItemRespuesta.TipoExamenItem = TipoExamenItem.RespuestaRevision;
                    }
                    
                    ExamenItemsGlobal.Add(examenItemRespuesta);
                }
            }
        }


        /// <summary>
        /// Filtering keeps the global order, so each question's rows still read header, question,
        /// answers.
        /// </summary>
        private void GetExamenItemByTarea(int tarea)
        {            
            ExamenItemsTarea = ExamenItemsGlobal
              .Where(x => x.Tarea == tarea)
              .ToList();

        }

        private void CambioTarea()
        {
            GetExamenItemByTarea(TareaActual);
            UpdateTextoTareaActual();
            // With five themes, next is offered on themes 1 to 4 and previous on themes 2 to 5.
            HaySiguientes = TareaActual < 5;
            HayAnteriores = TareaActual > 1;
        }

        private void UpdateTextoTareaActual()
        {
            // For theme 3 this is label_tarea followed by " 3".
            TextoTareaActual = String.Format("{0} {1}", label_tarea, TareaActual);
        }


    }
}
