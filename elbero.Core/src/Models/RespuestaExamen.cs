/*
 * Stores one answer choice of an exam question as a row of the RespuestaExamen table. It links an
 * answer by its string id and the exam question by its integer id. Acierto, Deshabilitada and
 * Estado raise PropertyChanged on each set so bound views update, while Seleccionada and Correcta
 * are stored without notification.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.ComponentModel;

namespace elbero.Core.Models
{
    [Table("RespuestaExamen")]
    public class RespuestaExamen : INotifyPropertyChanged
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [ForeignKey(typeof(Respuesta))]
        public string RespuestaId { get; set; }

        /// <summary>
        /// Loaded through RespuestaId only on cascading reads; writes to the linked answer are not
        /// cascaded.
        /// </summary>
        [OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public Respuesta Respuesta { get; set; }

        public bool Seleccionada { get; set; }
        public bool Correcta { get; set; }

        [ForeignKey(typeof(PreguntaExamen))]
        public int PreguntaExamenId { get; set; }

        bool _acierto;
        public bool Acierto { get { return _acierto; } set { _acierto = value; ChangeObservableProperty("Acierto"); } }


        bool _deshabilitada;
        public bool Deshabilitada { get { return _deshabilitada; } set { _deshabilitada = value; ChangeObservableProperty("Deshabilitada"); } }

        EstadoRespuesta _estado;
        public EstadoRespuesta Estado { get { return _estado; } set { _estado = value; ChangeObservableProperty("Estado"); } }


        private void ChangeObservableProperty(string nombre)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nombre));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
