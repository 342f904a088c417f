/*
 * States an answer can be in, from selection to graded result.
 */
namespace elbero.Core.Models
{
	public enum EstadoRespuesta
    {
		unselected,
		selected,
		incorrect,
		correct
    }
}
