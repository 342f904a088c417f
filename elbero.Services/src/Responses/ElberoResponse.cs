/*
 * One page of exam questions as the service returns it, with paging counts and the status fields
 * inherited from BaseResponse.
 */
using System.Collections.Generic;

namespace elbero.Services.Responses
{
	public class ElberoResponse : BaseResponse
	{
		public string fechaModificacion { get; set; }
		public int pagina { get; set; }
		public int totalPaginas { get; set; }
		public int totalPreguntas { get; set; }
		public List<PreguntaResponse> preguntas { get; set; }
	}
}
