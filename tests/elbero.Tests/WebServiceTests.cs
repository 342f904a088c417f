/*
 * Tests AppWebService against the exam server with a Host device service and a fresh JsonService,
 * no app started. It checks the question bank and recommendations downloaded, the error for a bank
 * the server lacks, and the null results when the server is offline.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using elbero.Host;
using elbero.Services.Sevices;
using XamarinFormsLibrary.Services;
using Xunit;

namespace elbero.Tests
{
    [Collection(nameof(ExamServer))]
    public class WebServiceTests
    {
        static AppWebService NewService() => new AppWebService(new HostDeviceService(), new JsonService());

        [Fact]
        public async Task DownloadsTheQuestionBankAndTheRecommendations()
        {
            var service = NewService();

            // GetUrlExamen is called before the downloads, both here and in the offline test.
            await service.GetUrlExamen();
            var bank = await service.GetElbeRo(null);
            var recomendaciones = await service.GetRecomendaciones();

            Assert.Equal(EnumWebservice.Ok, bank.Out);
            // The bank holds 16 questions over tematicas 1 to 5, exactly one of them Baja, each
            // with exactly one correct answer.
            Assert.Equal(16, bank.Value.preguntas.Count);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, bank.Value.preguntas.Select(p => p.tematica).Distinct());
            Assert.Single(bank.Value.preguntas, p => p.baja);
            Assert.All(bank.Value.preguntas, p => Assert.Single(p.respuestas, r => r.correcta));
            Assert.Equal(new[] { "enlace", "documento", "texto" }, recomendaciones.recomendaciones.Select(r => r.tipo));
            Assert.False(string.IsNullOrEmpty(recomendaciones.disclaimer));
        }

        [Fact]
        public void AQuestionBankTheServerDoesNotHaveIsAnError()
        {
            var service = NewService();
            // The private Url field is set by reflection to a file the server does not have.
            typeof(AppWebService).GetField("Url", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, ExamServer.Address + "/AppCCSE/no-existe.json");

            // That download gives a result whose Out is ConnectionErr, not null.
            Assert.Equal(EnumWebservice.ConnectionErr, service.GetElbeRo(null).Result.Out);
        }

        [Fact]
        public void WithNoServerTheDownloadsEndInNull()
        {
            ExamServer.Offline(() =>
            {
                var service = NewService();

                service.GetUrlExamen().Wait();

                // With no server both downloads give null instead of a result carrying an error.
                Assert.Null(service.GetElbeRo(null).Result);
                Assert.Null(service.GetRecomendaciones().Result);
            });
        }
    }
}
