/*
 * Tests the library services that the running app's Locator resolves on the Host, plus the
 * library's message and loading modal pages. Actions that would leave the app, such as opening an
 * address, calling, mailing or sharing, are printed to the console by the Host, and
 * HostApp.Printed captures that text for the assertions. Modal pages are shown by posting to the
 * app's main thread and then settling, and are driven by tapping or typing on the Host screen.
 */
using System.Collections.Generic;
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
            // One key is used both ways: the cipher text must differ from the plain text and
            // decrypt back to it.
            var cifrado = encryption.TripleDesEncrypt("hola", key);
            Assert.NotEqual("hola", cifrado);
            Assert.Equal("hola", encryption.TripleDesDecrypt(cifrado, key));

            // On this machine the GPS reports no location, yet the location permission is reported
            // as granted.
            Assert.False(locator.GetInstance<GpsService>().IsLocationAvailable);
            Assert.Equal(PermissionStatus.Granted, locator.GetInstance<PermissionsService>().CheckPermissionStatusAsync(Permission.Location).Result);
            Assert.Contains("[open https://example.org/]", HostApp.Printed(() => locator.GetInstance<ExternalAppsService.ExternalAppWeb>().Open("https://example.org/").Wait()));
            // SaveFileAsync returns the path of the file it wrote, which is read back to check the
            // bytes.
            var path = locator.GetInstance<FileManagerService>().SaveFileAsync("nota.txt", new MemoryStream(Encoding.UTF8.GetBytes("apto"))).Result;
            Assert.Equal("apto", File.ReadAllText(path));
            var imagenes = new[] { ExamServer.Address + "/no-existe.png", ExamServer.Address + "/AppCCSE/elbero.json?precarga" };
            // Preloading gives false because the first address has no file, yet the server log
            // must still show the request for the second address.
            Assert.False(locator.GetInstance<FileManagerService>().PreloadImagesUrlAsync(imagenes).Result);
            Assert.Contains(ExamServer.Requests, line => line.Contains("GET /AppCCSE/elbero.json?precarga"));

            var json = locator.GetInstance<JsonService>();
            // GetValueForLabel reads a property out of JSON text; FromJson on text that is not
            // JSON gives back the default passed in, here -1.
            Assert.Equal("Madrid", json.GetValueForLabel(json.ToJson(new { capital = "Madrid" }), "capital"));
            Assert.Equal(-1, json.FromJson("no es json", -1));
        }
    
        [Fact]
        public void TheExternalAppsCallWriteShareAndNavigate()
        {
            var app = HostApp.AtTheMenu();
            var apps = elbero.App.Current.Locator.GetInstance<ExternalAppsService>();
            var informe = Path.Combine(app.Home, "informe.pdf");
            File.WriteAllText(informe, "APTO");
            // All five actions run inside one capture so their console lines can be checked
            // together afterwards.
            var printed = HostApp.Printed(() =>
            {
                Assert.True(apps.Phone.Call("060").Result);
                Assert.True(apps.Mail.Send("cita@example.org", "Examen", "APTO").Result);
                Assert.True(apps.Mail.SendFile("Examen", "APTO", new List<string> { "cita@example.org" }, null, null, informe, "application/pdf").Result);
                Assert.True(apps.Share.File(informe, "application/pdf").Result);
                Assert.True(apps.Maps.NavigateTo("Instituto Cervantes", 40.4183, -3.6969).Result);
            });

            Assert.Contains("[open tel:060]", printed);
            Assert.Contains("[open mailto:cita@example.org?subject=Examen&body=APTO]", printed);
            // A mail with an attachment is printed with its recipient, subject and the file's name
            // after a plus sign.
            Assert.Contains("[mail to cita@example.org: Examen +informe.pdf]", printed);
            Assert.Contains($"[share {informe} application/pdf]", printed);
            Assert.Contains("daddr=40.4183,-3.6969", printed);
            // With the file missing, sharing and mailing it both give false.
            Assert.False(apps.Share.File(Path.Combine(app.Home, "no.pdf"), "application/pdf").Result);
            Assert.False(apps.Mail.SendFile("Examen", "", null, null, null, Path.Combine(app.Home, "no.pdf"), "application/pdf").Result);
        }

        [Fact]
        public void TheMessagePageGivesTheButtonPressedAndBackCancels()
        {
            var app = HostApp.AtTheMenu();
            bool? respuesta = null;

            // Show is posted to the main thread and its task discarded; the answer only arrives
            // through the callback once a button is chosen.
            HostMainThread.Post(() => _ = MessageModalPage.Show("Aviso", "¿Seguro?", "Sí", "No", r => respuesta = r));
            app.Settle();
            Assert.IsType<MessageModalPage>(app.Screen.Current);
            Assert.Contains("¿Seguro?", app.Screen.Text);
            app.Tap("Sí");
            // Choosing "Sí" gives true and closes the page, leaving the menu on top again.
            Assert.True(respuesta);
            Assert.IsType<MenuPage>(app.Screen.Current);

            HostMainThread.Post(() => _ = MessageModalPage.Show("Aviso", "¿Seguro?", "Sí", "No", r => respuesta = r));
            app.Settle();
            // Typing "b" on the Host screen acts as back: the callback gets false and the page
            // closes.
            app.Type("b");
            Assert.False(respuesta);
            Assert.IsType<MenuPage>(app.Screen.Current);
        }
    
        [Fact]
        public void TheLoadingPageShowsItsMessageUntilHidden()
        {
            var app = HostApp.AtTheMenu();
            LoadingModalPage loading = null;

            // loading is only assigned once Show completes on the main thread, so it is read only
            // after Settle.
            HostMainThread.Post(async () => loading = await LoadingModalPage.Show("Descargando"));
            app.Settle();
            Assert.Same(loading, app.Screen.Current);
            Assert.True(loading.IsShowing);
            Assert.Contains("Descargando", app.Screen.Text);

            // Hide is awaited on the main thread too; after it the menu is current again.
            HostMainThread.Post(async () => await loading.Hide());
            app.Settle();
            Assert.False(loading.IsShowing);
            Assert.IsType<MenuPage>(app.Screen.Current);
        }
    }
}
