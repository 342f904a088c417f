/*
 * Holds a whole recommendations file as one object: its modification date, a disclaimer text and
 * the recommendation entries.
 */
using System;
using System.Collections.Generic;

namespace elbero.Core.Models
{
    //Representa el json de recomendación completo
    public class RecomendacionFile
    {
        public DateTime FechaModificacion { get; set; }

        public string Disclaimer { get; set; }

        public List<Recomendacion> Recomendaciones { get; set; }
    }
}
