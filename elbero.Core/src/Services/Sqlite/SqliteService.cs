/*
 * Keeps one question bank (Prueba with its Pregunta and Respuesta rows) and generated exams
 * (Examen with PreguntaExamen and RespuestaExamen rows) in a local SQLite file, reading and
 * writing whole object graphs through SQLite-Net Extensions. The constructor resolves the path,
 * opens the one connection every method shares and creates all tables before returning. Exam
 * questions are drawn at random from the bank, and exams are stored, listed and deleted by type.
 */
using elbero.Core.Models;
using elbero.Services.Helperes;
using SQLite;
using SQLiteNetExtensionsAsync.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using XamarinFormsLibrary.Services;

namespace elbero.Core.Services.Sqlite
{
    public class SqliteService : ISqliteService
    {
        private SQLiteAsyncConnection _sqlCon;

        public SqliteService()
        {
            // Resolved through DependencyService, so an IPathService must be registered for the
            // running platform.
            string dbPath = DependencyService.Get<IPathService>().GetDatabasePath();

            _sqlCon = new SQLiteAsyncConnection(dbPath);

            // Waited for, so the tables exist before the first query is issued.
            InitDatabaseAsync().Wait();
        }

        /// <summary>
        /// CreateTableAsync keeps an existing table, so this runs on every start without losing
        /// stored rows.
        /// </summary>
        public async Task InitDatabaseAsync()
        {
            await _sqlCon.CreateTableAsync<Prueba>().ConfigureAwait(false);
            await _sqlCon.CreateTableAsync<Pregunta>().ConfigureAwait(false);
            await _sqlCon.CreateTableAsync<Respuesta>().ConfigureAwait(false);
            
            await _sqlCon.CreateTableAsync<Examen>().ConfigureAwait(false);
            await _sqlCon.CreateTableAsync<PreguntaExamen>().ConfigureAwait(false);
            await _sqlCon.CreateTableAsync<RespuestaExamen>().ConfigureAwait(false);
        }

        /// <summary>
        /// Keeps at most one Prueba: if one is stored, the incoming object takes its Id and
        /// overwrites it and each question is upserted under that Id; otherwise the whole graph is
        /// inserted.
        /// </summary>
        public async Task CreateOrUpdateDataBase(Prueba prueba)
        {
            var existingPrueba = await _sqlCon.Table<Prueba>().FirstOrDefaultAsync();
            if (existingPrueba != null)
            {
                prueba.Id = existingPrueba.Id;
                await _sqlCon.UpdateAsync(prueba);

                foreach (var x in prueba.Preguntas)
                {
                    // Questions point at the stored Prueba Id, whatever Id the caller's object had
                    // before.
                    x.PruebaId = existingPrueba.Id;
                    
                    // Recursive upsert, so each question's answers are written too.
                    await _sqlCon.InsertOrReplaceWithChildrenAsync(x, recursive: true);
                }
            }
            else
                await _sqlCon.InsertWithChildrenAsync(prueba, recursive: true);
        }

        public async Task<Prueba> GetAllPrueba()
        {
            var lista = await _sqlCon.GetAllWithChildrenAsync<Prueba>(null, true);

            // First Prueba with its children, or null when the table is empty.
            return lista != null && lista.Count > 0 ? lista[0] : null;
        }

        public async Task CreateExamen(Examen examen)
        {
            await _sqlCon.InsertWithChildrenAsync(examen, recursive: true);
        }

        public async Task<List<Examen>> GetAllExamenByTipo(TipoExamen tipoExamen)
        {
            return await _sqlCon.GetAllWithChildrenAsync<Examen>((x) => x.Tipo == tipoExamen, true);
        }

        /// <summary>
        /// Deletes each matching exam bottom-up, answers then questions then the Examen row, and
        /// returns true even when nothing matched.
        /// </summary>
        public async Task<bool> DeleteExamenByTipo(TipoExamen tipoExamen)
        {
            // Children are loaded so that their PreguntaExamen and RespuestaExamen rows are
            // deleted with each Examen.
            var list = await _sqlCon.GetAllWithChildrenAsync<Examen>((x) => x.Tipo == tipoExamen, true);
            if(list != null)
            {
                foreach (var x in list)
                {
                    foreach (var pregunta in x.PreguntasExamen)
                    {
                        foreach (var respuesta in pregunta.RespuestasExamen)
                            await _sqlCon.DeleteAsync(respuesta);
                        await _sqlCon.DeleteAsync(pregunta);
                    }
                    await _sqlCon.DeleteAsync<Examen>(x.Id);
                }
            }

            return true;
        }

        private static readonly AsyncLock Mutex = new AsyncLock();

        /// <summary>
        /// Gives each active (Baja false) question of Tematica tarea a random sort key and keeps
        /// the first numPreguntas: with 10 matches and numPreguntas 4, four random ones return;
        /// with 3 matches, all 3 come back shuffled.
        /// </summary>
        public async Task<List<Pregunta>> GetPreguntasByTarea(int numPreguntas, int tarea)
        {
            var lista = await _sqlCon.GetAllWithChildrenAsync<Pregunta>(x => x.Tematica == tarea && x.Baja == false);

            Random rnd = new Random();
            return lista.OrderBy(x => rnd.Next()).Take(numPreguntas).ToList();
        }

        public async Task ReadAllExamen()
        {
            // Loads all three exam tables but logs only the Examen count.
            var res = await _sqlCon.GetAllWithChildrenAsync<Examen>();
            var res2 = await _sqlCon.GetAllWithChildrenAsync<PreguntaExamen>();
            var res3 = await _sqlCon.GetAllWithChildrenAsync<RespuestaExamen>();
            LogService.WriteLine(string.Format("--ElbeRo :: Id {0}", res.Count));
        }

        /// <summary>
        /// Debug dump: logs Prueba Ids, then each question's Id, Tematica and text, then each
        /// answer's Id, text and Correcta flag.
        /// </summary>
        public async Task ReadAllTables()
        {
            var res = await _sqlCon.GetAllWithChildrenAsync<Prueba>();

            foreach (var item in res)
            {
                LogService.WriteLine(string.Format("--ElbeRo :: Id {0}", item.Id));
            }

            var lista = await _sqlCon.GetAllWithChildrenAsync<Pregunta>();
            foreach (var item in lista)
            {
                LogService.WriteLine("----Pregunta :: Id " + item.Id);
                LogService.WriteLine(string.Format("----Pregunta :: Tarea {0}", item.Tematica));
                LogService.WriteLine("----Pregunta :: Texto " + item.Texto);
            }
            var respuestas = await _sqlCon.GetAllWithChildrenAsync<Respuesta>();
            foreach (var item in respuestas)
            {
                LogService.WriteLine("------Respuesta :: Id " + item.Id);
                LogService.WriteLine("------Respuesta :: Texto " + item.Texto);
                LogService.WriteLine(string.Format("------Respuesta :: Correcta {0}", item.Correcta));
            }
        }
    }
}
