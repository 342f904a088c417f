/*
 * The two exam kinds by which ISqliteService stores and queries exams.
 */
namespace elbero.Core.Models
{
    public enum TipoExamen
    {
        SimulacionExamen,
        PreguntasAleatorias
    }
}
