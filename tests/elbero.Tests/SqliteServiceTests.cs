/*
 * Tests SqliteService directly, without starting the app: storing a question bank with its
 * answers, updating it, reading the questions of one Tematica, and saving, reading back and
 * deleting exams by type. Each service is created after pointing ELBERO_HOME at a new temporary
 * folder and initialising the Host platform.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using elbero.Core.Models;
using elbero.Core.Services.Sqlite;
using elbero.Host;
using Xunit;

namespace elbero.Tests
{
    public class SqliteServiceTests
    {
        /// <summary>
        /// ELBERO_HOME must be set and the platform initialised before the service is built, so
        /// each test starts with a new, empty home folder.
        /// </summary>
        static SqliteService NewService()
        {
            Environment.SetEnvironmentVariable("ELBERO_HOME", Path.Combine(Path.GetTempPath(), "elbero-" + Guid.NewGuid()));
            Program.InitPlatform();
            return new SqliteService();
        }

        /// <summary>
        /// Each question gets two answers, id+"a" (correct) and id+"b", so answers can be found
        /// from the question's id.
        /// </summary>
        static Pregunta NewPregunta(string id, int tarea, bool baja = false) => new Pregunta
        {
            Id = id,
            Tematica = tarea,
            Texto = "¿" + id + "?",
            Baja = baja,
            Respuestas = new List<Respuesta>
            {
                new Respuesta { Id = id + "a", Texto = "sí", Correcta = true },
                new Respuesta { Id = id + "b", Texto = "no" },
            }
        };

        [Fact]
        public async Task StoresTheBankAndGivesTheQuestionsOfATareaNotDeBaja()
        {
            var service = NewService();

            await service.CreateOrUpdateDataBase(new Prueba
            {
                Pagina = 1,
                Preguntas = new List<Pregunta> { NewPregunta("p1", 1), NewPregunta("p2", 1, baja: true), NewPregunta("p3", 2) }
            });
            // Only p1 comes back: p2 is marked Baja and p3 has Tematica 2.
            var preguntas = await service.GetPreguntasByTarea(10, 1);

            var pregunta = Assert.Single(preguntas);
            Assert.Equal("p1", pregunta.Id);
            Assert.Equal(new[] { "p1a", "p1b" }, pregunta.Respuestas.Select(r => r.Id).OrderBy(id => id));

            // A later bank updates the stored one, answers included.
            var nueva = NewPregunta("p4", 1);
            nueva.Respuestas[1].Texto = "tal vez";
            // A second bank with a new question p4; its answers must be stored as given, including
            // the changed "tal vez" text.
            await service.CreateOrUpdateDataBase(new Prueba { Pagina = 2, Preguntas = new List<Pregunta> { NewPregunta("p1", 1), nueva } });
            var actualizada = (await service.GetPreguntasByTarea(10, 1)).Single(p => p.Id == "p4");
            Assert.Equal(new[] { "sí", "tal vez" }, actualizada.Respuestas.OrderBy(r => r.Id).Select(r => r.Texto));
        }

        [Fact]
        public async Task StoresAnExamWithItsQuestionsAndAnswersThenDeletesIt()
        {
            var service = NewService();
            await service.CreateOrUpdateDataBase(new Prueba { Preguntas = new List<Pregunta> { NewPregunta("p1", 1) } });

            // The exam refers to the bank's question and answers only by their ids.
            await service.CreateExamen(new Examen
            {
                Tipo = TipoExamen.SimulacionExamen,
                NumOk = 1,
                PreguntasExamen = new List<PreguntaExamen>
                {
                    new PreguntaExamen
                    {
                        PreguntaId = "p1",
                        Resultado = true,
                        RespuestasExamen = new List<RespuestaExamen>
                        {
                            new RespuestaExamen { RespuestaId = "p1a", Correcta = true, Seleccionada = true },
                            new RespuestaExamen { RespuestaId = "p1b" },
                        }
                    }
                }
            });
            var examenes = await service.GetAllExamenByTipo(TipoExamen.SimulacionExamen);
            var aleatorias = await service.GetAllExamenByTipo(TipoExamen.PreguntasAleatorias);

            // Reading the exam back fills each question and answer from the bank, giving the texts
            // "¿p1?", "sí" and "no" in order.
            var pregunta = Assert.Single(Assert.Single(examenes).PreguntasExamen);
            Assert.Empty(aleatorias);
            Assert.Equal("¿p1?", pregunta.Pregunta.Texto);
            Assert.Equal(new[] { "sí", "no" }, pregunta.RespuestasExamen.Select(r => r.Respuesta.Texto));
            Assert.True(pregunta.RespuestasExamen[0].Seleccionada);

            // Deleting by type reports true and leaves no exam of that type.
            Assert.True(await service.DeleteExamenByTipo(TipoExamen.SimulacionExamen));
            Assert.Empty(await service.GetAllExamenByTipo(TipoExamen.SimulacionExamen));
        }
    }
}
