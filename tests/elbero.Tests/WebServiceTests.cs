using System;
using System.Linq;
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

            await service.GetUrlExamen();
            var bank = await service.GetElbeRo(null);
            var recomendaciones = await service.GetRecomendaciones();

            Assert.Equal(EnumWebservice.Ok, bank.Out);
            Assert.Equal(16, bank.Value.preguntas.Count);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, bank.Value.preguntas.Select(p => p.tematica).Distinct());
            Assert.Single(bank.Value.preguntas, p => p.baja);
            Assert.All(bank.Value.preguntas, p => Assert.Single(p.respuestas, r => r.correcta));
            Assert.Equal(new[] { "enlace", "documento", "texto" }, recomendaciones.recomendaciones.Select(r => r.tipo));
            Assert.False(string.IsNullOrEmpty(recomendaciones.disclaimer));
        }

        [Fact]
        public async Task WithNoServerTheDownloadsEndInNull()
        {
            Environment.SetEnvironmentVariable("ELBERO_SERVER", "http://127.0.0.1:9");
            try
            {
                var service = NewService();

                await service.GetUrlExamen();

                Assert.Null(await service.GetElbeRo(null));
                Assert.Null(await service.GetRecomendaciones());
            }
            finally
            {
                Environment.SetEnvironmentVariable("ELBERO_SERVER", ExamServer.Address);
            }
        }
    }
}
