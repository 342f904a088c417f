/*
 * One exam question with its tematica number, text, baja flag and its list of answer options.
 */
using System.Collections.Generic;

namespace elbero.Services.Responses
{
	public class PreguntaResponse
	{
		public string id { get; set; }
		public int tematica { get; set; }
		public string texto { get; set; }
		public string fechaModificacion { get; set; }
		public bool baja { get; set; }
		public List<RespuestaResponse> respuestas { get; set; }
	}
}
