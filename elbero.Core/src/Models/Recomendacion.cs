namespace elbero.Core.Models
{
    //Clase que define el objeto recomendación en el recomendaciones.json cuando el resultado global del examen
    //es ko y muestra la lista Disclaimer y Recomendaciones
    public class Recomendacion
    {
        //Texto de la recomendacion
        public string Texto { get; set; }

        //Url de la recomendacion
        public string URL { get; set; }

        //Tipo de la recomendación basado en % de 25% en adelante hasta 100%
        public TipoRecomendacion TipoRecomendacion { get; set; }
    }
}
