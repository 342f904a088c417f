/*
 * Tests the menu of a freshly started app: the cookie notice, the new-recommendations mark, the
 * legal links, and whether the cookie acceptance survives a restart on the same home folder. Also
 * checks that a loading whose work fails is taken down, leaving the menu.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using elbero.Core.Pages;
using elbero.Core.Services;
using elbero.Host;
using Xunit;

namespace elbero.Tests
{
    [Collection(nameof(ExamServer))]
    public class MenuTests
    {
        [Fact]
        public void TheMenuAsksForCookiesOnceShowsTheNewMarkAndOpensTheLegalPages()
        {
            // A plain HostApp, not AtTheMenu, so the cookie notice has not been accepted yet.
            var app = new HostApp();
            app.Settle(() => app.Screen.Current is MenuPage);
            Assert.Contains("Utilizamos cookies", app.Screen.Text);
            Assert.Contains("(nuevo.svg)", app.Screen.Text);

            Assert.Contains("[open https://legal-info.example/es/app-ccse-nacionalidad-espanola-informacion-legal]", HostApp.Printed(() => app.Tap("Aviso legal")));

            app.Tap("Aceptar");
            Assert.DoesNotContain("Utilizamos cookies", app.Screen.Text);
            // Starting again on the same Home shows no notice, so the acceptance was kept in that
            // folder.
            var again = new HostApp(app.Home);
            again.Settle(() => again.Screen.Current is MenuPage);
            Assert.DoesNotContain("Utilizamos cookies", again.Screen.Text);
            Assert.Contains("[1] Prueba", again.Screen.Text);
        }

        [Fact]
        public void ALoadingWhoseWorkFailsIsHidden()
        {
            var app = HostApp.AtTheMenu();
            var navigation = elbero.App.Current.Locator.GetInstance<NavigationService>();

            // The loading's work fails at once with an IOException; afterwards no loading title
            // may remain and the menu must still be shown.
            HostMainThread.Post(() => navigation.ShowLoading(loading => Task.FromException(new IOException("sin conexión")), "Cargando"));
            app.Settle();

            Assert.Null(((HostUserDialogs)UserDialogs.Instance).LoadingTitle);
            Assert.IsType<MenuPage>(app.Screen.Current);
        }
    }
}
