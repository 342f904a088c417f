/*
 * Drives the app as a user would: HostApp starts it at the menu, Tap presses what the screen shows
 * by its text, and Screen gives the current page and its text. Each test then checks that text and
 * the exams stored through ISqliteService. The class is in the ExamServer collection, so the
 * shared exam server is running and, under the assembly setting in ExamServer.cs, no tests run in
 * parallel.
 */
using System;
using System.Linq;
using System.Reflection;
using elbero.Core.Models;
using elbero.Core.Pages;
using elbero.Core.Services.Sqlite;
using elbero.Core.ViewModels;
using Xunit;

namespace elbero.Tests
{
    [Collection(nameof(ExamServer))]
    public class ExamTests
    {
        [Fact]
        public void AnExamIsAnsweredEndedSavedScoredAndReviewed()
        {
            var app = HostApp.AtTheMenu();
            app.Tap("Prueba");
            var examen = (ExamenViewModel)app.Screen.Current.BindingContext;
            // Maps each answer Id of the Prueba test's questions to its answer, so that the exam's
            // answer items can be told right from wrong.
            var banco = elbero.App.Current.Locator.GetInstance<ISqliteService>().GetAllPrueba().Result.Preguntas.SelectMany(p => p.Respuestas).ToDictionary(r => r.Id);
            var respuestas = examen.ExamenItemsTarea.Where(i => i.TipoExamenItem == TipoExamenItem.Respuesta).Select(i => banco[i.RespuestaId]).ToList();
            var correctas = respuestas.Where(r => r.Correcta).Select(r => r.Texto).ToList();
            var incorrecta = respuestas.First(r => !r.Correcta).Texto;

            // The wrong answer is tapped before the right ones, yet only 3 questions end up
            // answered: 14 questions minus 3 leaves the 11 that the end dialog reports.
            app.Tap(incorrecta);
            correctas.ForEach(app.Tap);
            Assert.Contains("3/3", app.Screen.Text);
            app.Tap("(right.svg)");
            Assert.Contains("Tarea 2", app.Screen.Text);
            app.Tap("(left.svg)");
            // "Fin del examen" asks for confirmation, and "Aceptar" answers that dialog.
            app.Tap("Fin del examen");
            Assert.Contains("Le quedan 11 preguntas sin responder", app.Screen.Text);
            app.Tap("Aceptar");

            Assert.IsType<PreguntasResultadoPage>(app.Screen.Current);
            Assert.Contains("NO APTO", app.Screen.Text);
            Assert.Contains("Tarea 1 | 3/3", app.Screen.Text);
            Assert.Contains("Tarea 2 | 0/3", app.Screen.Text);
            var guardado = Assert.Single(elbero.App.Current.Locator.GetInstance<ISqliteService>().GetAllExamenByTipo(TipoExamen.SimulacionExamen).Result);
            // The 11 unanswered questions are stored as wrong, so the exam holds 3 right and 11
            // wrong and is not passed.
            Assert.Equal((3, 11, false), (guardado.NumOk, guardado.NumKo, guardado.Apto));

            app.Tap("Revisar respuestas");
            Assert.IsType<RevisarExamenPage>(app.Screen.Current);
            // Closing the review goes back to the results page, not to the menu.
            app.Tap("(close.svg)");
            Assert.IsType<PreguntasResultadoPage>(app.Screen.Current);
            app.Tap("Menú principal");
            Assert.IsType<MenuPage>(app.Screen.Current);
        }
    
        [Fact]
        public void TimeRunningOutWhileAskingToEndGradesAndSavesTheExamOnce()
        {
            var app = HostApp.AtTheMenu();
            app.Tap("Prueba");
            var examen = (ExamenViewModel)app.Screen.Current.BindingContext;
            // Sets the private TiempoTotal field to one second, so the time runs out while the
            // end-of-exam confirmation is still open.
            typeof(ExamenViewModel).GetField("TiempoTotal", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(examen, TimeSpan.FromSeconds(1));

            app.Tap("Fin del examen");
            // Settle waits for the timeout to reach the results page; the later "Aceptar" answers
            // the confirmation that is still open, and it must not save a second exam or leave
            // that page.
            app.Settle(() => app.Screen.Current is PreguntasResultadoPage);
            app.Tap("Aceptar");

            var guardado = Assert.Single(elbero.App.Current.Locator.GetInstance<ISqliteService>().GetAllExamenByTipo(TipoExamen.SimulacionExamen).Result);
            // Nothing was answered, so all 14 questions count as wrong.
            Assert.Equal((0, 14), (guardado.NumOk, guardado.NumKo));
            Assert.IsType<PreguntasResultadoPage>(app.Screen.Current);
        }

        [Fact]
        public void PracticeQuestionsAreCheckedScoredAndReviewed()
        {
            var app = HostApp.AtTheMenu();
            app.Tap("Preguntas");
            var preguntas = (PreguntasViewModel)app.Screen.Current.BindingContext;

            app.Tap(preguntas.PreguntaActual.RespuestasExamen.First(r => !r.Correcta).Respuesta.Texto);
            app.Tap("Comprobar");
            Assert.Contains("Incorrecta", app.Screen.Text);
            app.Tap("Siguiente");
            // Checking the second question with no answer chosen: "Incorrecta" does not contain
            // "Correcta" under this case-sensitive check, so the assert only rules out the
            // right-answer verdict.
            app.Tap("Comprobar");
            Assert.DoesNotContain("Correcta", app.Screen.Text);
            app.Tap(preguntas.PreguntaActual.RespuestasExamen.First(r => r.Correcta).Respuesta.Texto);
            app.Tap("Comprobar");
            Assert.Contains("Correcta", app.Screen.Text);
            app.Tap("Finalizar");

            Assert.IsType<PreguntasResultadoPage>(app.Screen.Current);
            // One wrong question and one right one give 1/2.
            Assert.Contains("Aciertos: 1/2", app.Screen.Text);
            app.Tap("Revisar respuestas");
            Assert.IsType<RevisarPreguntasPage>(app.Screen.Current);
            app.Tap("(close.svg)");
            app.Tap("Menú principal");
            Assert.IsType<MenuPage>(app.Screen.Current);
        }
    }
}
