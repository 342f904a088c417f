/*
 * Recommendations document holding a modification date, a disclaimer and the list of entries.
 */
using System.Collections.Generic;

namespace elbero.Services.Responses
{
	public class RecomendacionResponse
	{
		public string fechaModificacion { get; set; }
		public string disclaimer { get; set; }

		public List<RecomendacionItemResponse> recomendaciones { get; set; }
	}
}
