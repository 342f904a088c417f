using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace elbero.Core.Models
{
    /// <summary>
    /// Id is a string primary key; Tematica holds the numeric identifier, so two questions with the
    /// same Tematica can still be separate rows.
    /// </summary>
    [Table("Pregunta")]
    public class Pregunta
    {
        //Pregunta en nativo
        [PrimaryKey]
        public String Id { get; set; }

        //Id pregunta json file si la pregunta es añadida
        //En caso de indicador de pregunta personalizada
        //será 9000 + numero de pregunta personalizada
        public int Tematica { get; set; }

        //Texto pregunta
        public string Texto { get; set; }

        //Fecha de modificacion
        public DateTime FechaModificacion { get; set; }

        //Indica si la pregunta esta dada de baja
        public bool Baja { get; set; }

        //Tabla padre
        [ForeignKey(typeof(Prueba))]
        public int PruebaId { get; set; }

        //Respuestas de esta pregunta
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Respuesta> Respuestas { get; set; }
    }
}
