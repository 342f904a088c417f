/*
 * Carries a task label and a result text with the total, Ok and Ko question counts.
 */
namespace elbero.Core.Models
{
    public class TareaResultado
    {
        public string tareaText { get; set; }
        public string resultadoText { get; set; }
        public int totalPreguntas { get; set; }
        public int totalPreguntasOk { get; set; }
        public int totalPreguntasKo { get; set; }

    }
}
