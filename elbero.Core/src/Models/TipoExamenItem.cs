/*
 * Row kinds in an exam list; CustomExamenItemTemplateSelector maps each to a template.
 */
namespace elbero.Core.Models
{
    public enum TipoExamenItem
    {
        Cabecera,
        CabeceraAcierto,
        CabeceraError,
        Pregunta,
        Respuesta,
        RespuestaAcierto,
        RespuestaError,
        RespuestaRevision,
        Final
    }
}
