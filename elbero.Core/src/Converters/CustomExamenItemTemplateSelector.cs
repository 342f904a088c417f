/*
 * Picks the Xamarin.Forms data template for each exam list row from its TipoExamenItem, so
 * headers, questions and answers in their plain, right, wrong and review states each get their own
 * look. The templates are settable properties meant to be filled from XAML; any one left unset
 * makes its rows get null.
 */
using elbero.Core.Models;
using Xamarin.Forms;
namespace elbero.Core.Converters
{
    public class CustomExamenItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TemplateCabecera { get; set; }
        public DataTemplate TemplateCabeceraAcierto { get; set; }
        public DataTemplate TemplateCabeceraError { get; set; }
        public DataTemplate TemplatePregunta { get; set; }
        public DataTemplate TemplateRespuesta { get; set; }
        public DataTemplate TemplateRespuestaAcierto { get; set; }
        public DataTemplate TemplateRespuestaError { get; set; }
        public DataTemplate TemplateRespuestaRevision { get; set; }
        public DataTemplate TemplateFinal { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Anything that is not an ExamenItem, null included, falls through to TemplateFinal
            // below.
            ExamenItem examenItem = item as ExamenItem;

            if (examenItem != null)
            {
                switch (examenItem.TipoExamenItem)
                {
                    case TipoExamenItem.Cabecera:
                        return TemplateCabecera;
                    case TipoExamenItem.CabeceraAcierto:
                        return TemplateCabeceraAcierto;
                    case TipoExamenItem.CabeceraError:
                        return TemplateCabeceraError;
                    case TipoExamenItem.Pregunta:
                        return TemplatePregunta;
                    case TipoExamenItem.Respuesta:
                        return TemplateRespuesta;
                    case TipoExamenItem.RespuestaAcierto:
                        return TemplateRespuestaAcierto;
                    case TipoExamenItem.RespuestaError:
                        return TemplateRespuestaError;
                    case TipoExamenItem.RespuestaRevision:
                        return TemplateRespuestaRevision;
                    case TipoExamenItem.Final:
                    // Final and any enum value not listed above share TemplateFinal.
                    default:
                        return TemplateFinal;
                    }
            }
            return TemplateFinal;
        }
    }
}
