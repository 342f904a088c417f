/*
 * Reply that carries the address of the question file under UrlPreguntas.
 */
namespace elbero.Services.Responses
{
	public class UrlPreguntasResponse
	{

		public string UrlPreguntas { get; set; }

	}
}
