using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace elbero.Core.Models
{
    //Pruebas que usan en los examenes
    [Table("Prueba")]
    public class Prueba
    {
        //Id de la prueba
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        //Fecha de modificación del json file
        public DateTime FechaModificacion { get; set; }

        //Ultima pagina descargada
        public int Pagina { get; set; }

        //Total de paginas
        public int TotalPaginas { get; set; }

        //Total de preguntas
        public int TotalPreguntas { get; set; }

        //Preguntas que forman la prueba
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<Pregunta> Preguntas { get; set; }
    }
}
