/*
 * Recommendation kinds, set by Mapper from each item's type string, defaulting to Texto.
 */
namespace elbero.Core.Models
{
	public enum TipoRecomendacion
    {
		Enlace,
		Documento,
		Texto
    }
}
