/*
 * Tests the results and recommendations screens by driving the app through taps from the menu.
 * Saved exams are produced by starting and ending empty exams, then counted, listed and deleted.
 * Recommendations are checked both with the server's data and, under ExamServer.Offline, with
 * nothing ever downloaded.
 */
using System;
using System.Text.RegularExpressions;
using elbero.Core.Pages;
using Xunit;

namespace elbero.Tests
{
    [Collection(nameof(ExamServer))]
    public class ResultsTests
    {
        [Fact]
        public void TheResultsShowEachSavedExamAndAreDeleted()
        {
            var app = HostApp.AtTheMenu();
            // Each pass starts an exam, ends it without answering, confirms and returns to the
            // menu, leaving two saved exams.
            for (var i = 0; i < 2; i++)
            {
                app.Tap("Prueba");
                app.Tap("Fin del examen");
                app.Tap("Aceptar");
                app.Tap("Menú principal");
            }

            app.Tap("Resultados");
            Assert.IsType<EstadisticaExamenPage>(app.Screen.Current);
            Assert.Contains($"Total de exámenes{Environment.NewLine}2", app.Screen.Text);
            // Each unanswered exam is listed with 0 of 14 right, NO APTO and 0 %.
            Assert.Equal(2, Regex.Matches(app.Screen.Text, @"\| 0/14 \| NO APTO \| 0 %").Count);
            app.Tap("Ver preguntas");
            Assert.Contains("Estadísticas de preguntas", app.Screen.Text);
            app.Tap("Ver exámenes");

            app.Tap("Borrar datos");
            Assert.Contains("¿Desea borrar los datos de todos los exámenes realizados?", app.Screen.Text);
            // Confirming the dialog deletes every saved exam, so the total drops to 0 and no exam
            // row remains.
            app.Tap("Aceptar");
            Assert.Contains($"Total de exámenes{Environment.NewLine}0", app.Screen.Text);
            Assert.DoesNotContain("NO APTO |", app.Screen.Text);
        }

        [Fact]
        public void TheRecommendationsAreListedOpenTheirLinkAndClearTheNewMark()
        {
            var app = HostApp.AtTheMenu();
            Assert.Contains("(nuevo.svg)", app.Screen.Text);
            app.Tap("Recomendaciones");
            Assert.IsType<RecomendacionesPage>(app.Screen.Current);
            Assert.Contains("Las convocatorias de la prueba se publican cada mes.", app.Screen.Text);

            Assert.Contains("[open http://127.0.0.1:8765/]", HostApp.Printed(() => app.Tap("Centro de exámenes")));

            // Closing the recommendations returns to the menu, which no longer shows the new mark.
            app.Tap("(close.svg)");
            Assert.IsType<MenuPage>(app.Screen.Current);
            Assert.DoesNotContain("(nuevo.svg)", app.Screen.Text);
        }
    
        [Fact]
        public void WithNothingEverDownloadedTheRecommendationsAreAnEmptyList()
        {
            ExamServer.Offline(() =>
            {
                var app = HostApp.AtTheMenu();
                Assert.DoesNotContain("(nuevo.svg)", app.Screen.Text);
                app.Tap("Recomendaciones");

                Assert.IsType<RecomendacionesPage>(app.Screen.Current);
                // No second numbered entry is listed.
                Assert.DoesNotContain("[2]", app.Screen.Text);
            });
        }
    }
}
