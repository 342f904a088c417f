/*
 * Asynchronous contract for the local SQLite store: saving and reading back a Prueba question set,
 * fetching questions by tarea, and saving, listing and deleting exams by TipoExamen.
 */
using System.Collections.Generic;
using elbero.Core.Models;
using System.Threading.Tasks;

namespace elbero.Core.Services.Sqlite
{
    public interface ISqliteService
    {
        Task CreateOrUpdateDataBase(Prueba prueba);

        Task<Prueba> GetAllPrueba();
        Task CreateExamen(Examen examen);

        Task<List<Examen>> GetAllExamenByTipo(TipoExamen tipoExamen);

        Task<List<Pregunta>> GetPreguntasByTarea(int numPreguntas, int tarea);
        Task<bool> DeleteExamenByTipo(TipoExamen tipoExamen);

        Task ReadAllExamen();

        Task ReadAllTables();
    }
}
