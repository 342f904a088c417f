namespace elbero.Core.Models
{
    //Representa el json de las preguntas con su url y fecha de modificación
    public class UrlPreguntasResponse
    {
        /// <summary>
        /// Deserialized reference to where the questions are downloaded; not persisted locally.
        /// </summary>
        public string UrlPreguntas { get; set; }
    }
}
