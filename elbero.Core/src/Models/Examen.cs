using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace elbero.Core.Models
{
    //Examen realizado en la aplicacion
    [Table("Examen")]
    public class Examen
    {
        /// <summary>
        /// Id is assigned by SQLite on insert, so a new Examen must be inserted before its
        /// PreguntasExamen can carry its ExamenId; cascade writes also save the answers.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        //Fecha/hora del examen realizado
        public DateTime Fecha { get; set; }

        //Tipo de examen, basado en recomendaciones
        public TipoExamen Tipo { get; set; }

        //Preguntas de la prueba y sus respuestas
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<PreguntaExamen> PreguntasExamen { get; set; }

        //Sumatorio counter
        public int NumOk { get; set; }

        //Sumatorio counter
        public int NumKo { get; set; }

        //Apto o no apto
        public bool Apto { get; set; }
    }
}
