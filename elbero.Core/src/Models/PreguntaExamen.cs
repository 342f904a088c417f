using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace elbero.Core.Models
{
    //Pregunta por examen, supone a los efectos de la aplicacion una nueva pregunta y tiene su peculiaridades y colecciones independientes
    [Table("PreguntaExamen")]
    public class PreguntaExamen
    {
        /// <summary>
        /// Each exam question gets its own row and answer list, so answers selected in one exam
        /// never overwrite another exam's. Pregunta is read by cascade only, so saving an exam
        /// leaves the shared question unchanged.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        //Id de la pregunta
        [ForeignKey(typeof(Pregunta))]
        public string PreguntaId { get; set; }

        //La pregunta que toca en el examen
        [OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public Pregunta Pregunta { get; set; }

        //Si el resultado de toda la pregunta es ok (true) o ko (false)
        public bool Resultado { get; set; }

        //Tabla padre, id examen
        [ForeignKey(typeof(Examen))]
        public int ExamenId { get; set; }

        //Respuestas de esta pregunta en concreto del examen
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<RespuestaExamen> RespuestasExamen { get; set; }
    }
}
