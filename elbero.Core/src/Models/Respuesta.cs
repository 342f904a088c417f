using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace elbero.Core.Models
{
    //Respuesta de una pregunta
    [Table("Respuesta")]
    public class Respuesta
    {
        //String para guardar en local el id de la respuesta
        //como vienen en varios formatos desde la web lo guardamos en nativo
        [PrimaryKey]
        public String Id { get; set; }

        //Texto de la respuesta
        public string Texto { get; set; }
        
        //Indicador de si la respues es correcta
        public bool Correcta { get; set; }

        //Tabla padre
        [ForeignKey(typeof(Pregunta))]
        public String PreguntaId { get; set; }

        //La respuesta ha seleccionado o no en el examen
        public bool Seleccionada { get; set; }
    }
}
