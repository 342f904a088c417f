using System.IO;
using System.Text;
using elbero.Core.Pages;
using elbero.Host;
using XamarinFormsLibrary.Pages;
using XamarinFormsLibrary.Services;
using Xunit;

namespace elbero.Tests
{
    [Collection(nameof(ExamServer))]
    public class LibraryServiceTests
    {
        [Fact]
        public void TheLocatorJoinsTheLibraryServicesOnThisMachine()
        {
            var app = HostApp.AtTheMenu();
            var locator = elbero.App.Current.Locator;

            var encryption = locator.GetInstance<EncryptionService>();
            const string key = "0123456789ABCDEFFEDCBA987654321089ABCDEF01234567";
            var cifrado = encryption.TripleDesEncrypt("hola", key);
            Assert.NotEqual("hola", cifrado);
            Assert.StartsWith("hola", encryption.TripleDesDecrypt(cifrado, key));

            Assert.False(locator.GetInstance<GpsService>().IsLocationAvailable);
            Assert.Equal(PermissionStatus.Granted, locator.GetInstance<PermissionsService>().CheckPermissionStatusAsync(Permission.Location).Result);
            Assert.Contains("[open https://example.org/]", HostApp.Printed(() => locator.GetInstance<ExternalAppsService.ExternalAppWeb>().Open("https://example.org/").Wait()));
            var path = locator.GetInstance<FileManagerService>().SaveFileAsync("nota.txt", new MemoryStream(Encoding.UTF8.GetBytes("apto"))).Result;
            Assert.Equal("apto", File.ReadAllText(path));

            var json = locator.GetInstance<JsonService>();
            Assert.Equal("Madrid", json.GetValueForLabel(json.ToJson(new { capital = "Madrid" }), "capital"));
            Assert.Equal(-1, json.FromJson("no es json", -1));
        }
    
        [Fact]
        public void TheMessagePageGivesTheButtonPressedAndBackCancels()
        {
            var app = HostApp.AtTheMenu();
            bool? respuesta = null;

            HostMainThread.Post(() => _ = MessageModalPage.Show("Aviso", "¿Seguro?", "Sí", "No", r => respuesta = r));
            app.Settle();
            Assert.IsType<MessageModalPage>(app.Screen.Current);
            Assert.Contains("¿Seguro?", app.Screen.Text);
            app.Tap("Sí");
            Assert.True(respuesta);
            Assert.IsType<MenuPage>(app.Screen.Current);

            HostMainThread.Post(() => _ = MessageModalPage.Show("Aviso", "¿Seguro?", "Sí", "No", r => respuesta = r));
            app.Settle();
            app.Type("b");
            Assert.False(respuesta);
            Assert.IsType<MenuPage>(app.Screen.Current);
        }
    
        [Fact]
        public void TheLoadingPageShowsItsMessageUntilHidden()
        {
            var app = HostApp.AtTheMenu();
            LoadingModalPage loading = null;

            HostMainThread.Post(async () => loading = await LoadingModalPage.Show("Descargando"));
            app.Settle();
            Assert.Same(loading, app.Screen.Current);
            Assert.True(loading.IsShowing);
            Assert.Contains("Descargando", app.Screen.Text);

            HostMainThread.Post(async () => await loading.Hide());
            app.Settle();
            Assert.False(loading.IsShowing);
            Assert.IsType<MenuPage>(app.Screen.Current);
        }
    }
}
