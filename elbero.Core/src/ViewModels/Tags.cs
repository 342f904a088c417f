/*
 * Fixed string identifiers for pages and for menu clicks, each exposed as a read-only property
 * that returns the same literal on every read. Page identifiers sit directly on Tags, while the
 * nested MenuPageEvent groups the identifiers for menu clicks. Nothing here holds state or
 * performs any work.
 */
using System;

namespace elbero.Core.ViewModels
{
   /// <summary>
   /// The class is internal, so these identifiers can be read only from code in the same assembly.
   /// </summary>
   internal static class Tags
    {
        internal static String SplashPage
        {
            get
            {
                return "PAGE_SPLASH";
            }
        }

        internal static String RevisarPreguntasPage
        {
            get
            {
                return "PAGE_REVISAR_PREGUNTAS";
            }
        }

        internal static String RevisarExamenPage
        {
            get
            {
                return "PAGE_REVISAR_EXAMEN";
            }
        }

        internal static String RecomendacionesPage
        {
            get
            {
                return "PAGE_RECOMENDACIONES";
            }
        }

        internal static String PreguntasResultadoPage
        {
            get
            {
                return "PAGE_PREGUNTAS_RESULTADO";
            }
        }

        internal static String PreguntasPage
        {
            get
            {
                return "PAGE_PREGUNTAS";
            }
        }

        internal static String ExamenPage
        {
            get
            {
                return "PAGE_EXAMEN";
            }
        }

        /// <summary>
        /// The literal says ESTADISTICAS while the property says EstadisticaExamen, so search for
        /// the literal, not the property name, when matching stored values.
        /// </summary>
        internal static String EstadisticaExamenPage
        {
            get
            {
                return "PAGE_ESTADISTICAS_EXAMEN";
            }
        }

        internal static String MenuPage
        {
            get
            {
                return "PAGE_MENU";
            }
        }

        /// <summary>
        /// The property names do not match their literals: DoPrueba returns the EXAMEN click and
        /// DoResultados returns the statistics click. Renaming a property leaves the emitted value
        /// unchanged, while editing a literal changes it.
        /// </summary>
        internal static class MenuPageEvent
        {
            internal static String DoPrueba
            {
                get
                {
                    return "MENU_CLICK_EXAMEN";
                }
            }

            internal static String DoPreguntas
            {
                get
                {
                    return "MENU_CLICK_PREGUNTAS";
                }
            }

            internal static String DoResultados
            {
                get
                {
                    return "MENU_CLICK_ESTADISTICAS_EXAMEN";
                }
            }

            internal static String DoRecomendaciones
            {
                get
                {
                    return "MENU_CLICK_RECOMENDACIONES";
                }
            }
        }
    }
}
