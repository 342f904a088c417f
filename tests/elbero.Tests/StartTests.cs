/*
 * Tests the first start of the app: the splash and loading screens, the download of the questions
 * and recommendations, the settings stored from them and the arrival at the menu. A second start
 * on the same home folder, with the server offline, must reach the menu from what was stored.
 */
using System;
using elbero.Core.Helpers;
using elbero.Core.Pages;
using elbero.Core.Services.Sqlite;
using Xunit;

namespace elbero.Tests
{
    [Collection(nameof(ExamServer))]
    public class StartTests
    {
        [Fact]
        public void StartDownloadsAndStoresTheDataThenShowsTheMenuAlsoWithNoServer()
        {
            var app = new HostApp();
            app.Settle(() => app.Screen.Current is MenuPage);

            // The output starts with the splash and then the loading screen, before the menu.
            Assert.StartsWith($"{Environment.NewLine}(splash){Environment.NewLine}(...)", app.Output.ToString());
            Assert.Contains("[1] Prueba", app.Screen.Text);
            Assert.Contains("(nuevo.svg)", app.Screen.Text);
            Assert.Contains("Utilizamos cookies", app.Screen.Text);
            // The questions' date is the day of the download, while the recommendations' date is
            // the one given in the downloaded data.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), AppSettings.GetStringProperty("FECHA_MODIFICACION_PREGUNTAS"));
            Assert.Equal("01/12/2026", AppSettings.GetStringProperty("FECHA_MODIFICACION_RECOMENDACIONES"));
            Assert.Equal("true", AppSettings.GetStringProperty("NUEVAS_RECOMENDACIONES"));
            Assert.Contains("Centro de exámenes", AppSettings.GetStringProperty("RECOMENDACIONES_JSON"));
            Assert.False(string.IsNullOrEmpty(AppSettings.Disclaimer));
            // 15 of the stored questions are not marked Baja.
            Assert.Equal(15, elbero.App.Current.Locator.GetInstance<ISqliteService>().GetAllPrueba().Result.Preguntas.FindAll(p => !p.Baja).Count);

            ExamServer.Offline(() =>
            {
                var again = new HostApp(app.Home);
                again.Settle(() => again.Screen.Current is MenuPage);

                Assert.Contains("[4] Recomendaciones", again.Screen.Text);
                // Offline, the 16 stored questions are still there, the one marked Baja included.
                Assert.Equal(16, elbero.App.Current.Locator.GetInstance<ISqliteService>().GetAllPrueba().Result.Preguntas.Count);
            });
        }
    }
}
