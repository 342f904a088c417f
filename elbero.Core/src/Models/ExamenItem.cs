/*
 * Holds one exam entry's text, type, task number, question and answer ids and flags. Only Estado
 * raises PropertyChanged, so bound views refresh when it changes but not for the other properties.
 */
using System.ComponentModel;

namespace elbero.Core.Models
{
    public class ExamenItem : INotifyPropertyChanged
    {
        public string Texto { get; set; }
        public TipoExamenItem TipoExamenItem { get; set; }
        public int Tarea { get; set; }
        public string PreguntaId { get; set; }
        public string RespuestaId { get; set; }
        public bool Resultado { get; set; }
        public bool Seleccionada { get; set; }
        public bool Correcta { get; set; }

        EstadoRespuesta _estado;
        /// <summary>
        /// Raises the event on every assignment, even when the new value equals the old one.
        /// </summary>
        public EstadoRespuesta Estado { get { return _estado; } set { _estado = value; ChangeObservableProperty("Estado"); } }


        private void ChangeObservableProperty(string nombre)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nombre));
        }

        public event PropertyChangedEventHandler PropertyChanged;

    }
}
