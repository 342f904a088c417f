/*
 * One answer option to a question; correcta marks whether it is the right one.
 */
namespace elbero.Services.Responses
{
	public class RespuestaResponse
	{
		public string id { get; set; }
		public string texto { get; set; }
		public bool correcta { get; set; }
	}
}
