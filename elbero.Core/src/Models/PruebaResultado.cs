namespace elbero.Core.Models
{
    //Clase para mostrar los resultados en en el dialogo info
    public class PruebaResultado
    {
        //Id del examen
        public int IdExamen { get; set; }

        //Tipo del examen
        public TipoExamen TipoExamen { get; set; }

        //Fecha del examen
        public string Fecha { get; set; }

        //Texto del acierto formateado
        public string AciertosText { get; set; }

        //Texto del resultado formateado
        public string ResultadoText { get; set; }

        //Texto del porcentaje formateado
        public string PorcentajeText { get; set; }
    }
}
