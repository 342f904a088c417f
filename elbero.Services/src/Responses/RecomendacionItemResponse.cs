/*
 * One recommendation entry: display text, an optional url and a tipo string.
 */
namespace elbero.Services.Responses
{
	public class RecomendacionItemResponse
	{
		public string texto { get; set; }
		public string url { get; set; }
		public string tipo { get; set; }
	}
}
