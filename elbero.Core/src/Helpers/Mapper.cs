/*
 * Converts web service response objects into the app's model entities, and moves recommendations
 * to and from JSON with Json.NET. PruebaToEntity walks the response tree downwards, calling
 * PreguntaToEntity for each question, which calls RespuestaToEntity for each answer.
 * PreguntaToPreguntaExamen wraps a model question for use in an exam. GetRecomendacionAlmacenada
 * reads recommendations kept as JSON in app settings under RECOMENDACIONES_JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using elbero.Core.Models;
using elbero.Services.Responses;

namespace elbero.Core.Helpers
{
    public static class Mapper
    {
        /// <summary>
        /// A null response gives an empty Prueba rather than null, with Preguntas not assigned
        /// here.
        /// </summary>
        public static Prueba PruebaToEntity(ElberoResponse elberoResponse)
        {
            Prueba prueba = new Prueba();

            if (elberoResponse != null)
            {
                prueba.Pagina = elberoResponse.pagina;
                prueba.TotalPaginas = elberoResponse.totalPaginas;
                // The top-level date must match "yyyy-MM-dd HH:mm:ss" exactly; ParseExact throws
                // on any other shape or on null.
                prueba.FechaModificacion = DateTime.ParseExact(elberoResponse.fechaModificacion, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                prueba.TotalPreguntas = elberoResponse.totalPreguntas;

                prueba.Preguntas = new List<Pregunta>();
                // Expects a non-null preguntas list; questions are mapped and added in response
                // order.
                foreach (PreguntaResponse pregunta in elberoResponse.preguntas)
                {
                    prueba.Preguntas.Add(PreguntaToEntity(pregunta));
                }
            }
            return prueba;
        }

        public static Pregunta PreguntaToEntity(PreguntaResponse preguntaResponse)
        {
            Pregunta pregunta = new Pregunta();

            if (preguntaResponse != null)
            {
                pregunta.Id = preguntaResponse.id;
                pregunta.Tematica = preguntaResponse.tematica;
                pregunta.Texto = preguntaResponse.texto;
                pregunta.Baja = preguntaResponse.baja;
                // Question dates are optional and use the compact "yyyyMMddHHmmss" form; when
                // absent, FechaModificacion is left untouched.
                if(preguntaResponse.fechaModificacion!=null)
                    pregunta.FechaModificacion = DateTime.ParseExact(preguntaResponse.fechaModificacion, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);

                pregunta.Respuestas = new List<Respuesta>();
                // Expects a non-null respuestas list, mapped in order.
                foreach (RespuestaResponse respuesta in preguntaResponse.respuestas)
                {
                    pregunta.Respuestas.Add(RespuestaToEntity(respuesta));
                }
            }
            return pregunta;
        }

        public static Respuesta RespuestaToEntity(RespuestaResponse respuestaResponse)
        {
            Respuesta respuesta = new Respuesta();

            if (respuestaResponse != null)
            {
                respuesta.Id = respuestaResponse.id;
                respuesta.Texto = respuestaResponse.texto;
                respuesta.Correcta = respuestaResponse.correcta;
            }
            return respuesta;
        }

        /// <summary>
        /// Extension method needing a non-null question with a non-null Respuestas list. The
        /// Pregunta is referenced as is, and each answer gets a new RespuestaExamen that points at
        /// the same Respuesta and copies its correct and selected flags.
        /// </summary>
        public static PreguntaExamen PreguntaToPreguntaExamen(this Pregunta pregunta)
        {
            PreguntaExamen preguntaExamen = new PreguntaExamen();
            preguntaExamen.Pregunta = pregunta;
            preguntaExamen.RespuestasExamen = new List<RespuestaExamen>();

            foreach (Respuesta respuesta in pregunta.Respuestas)
            {
                RespuestaExamen respuestaExamen = new RespuestaExamen();
                respuestaExamen.Respuesta = respuesta;
                respuestaExamen.Correcta = respuesta.Correcta;
                respuestaExamen.Seleccionada = respuesta.Seleccionada;

                preguntaExamen.RespuestasExamen.Add(respuestaExamen);
            }
            return preguntaExamen;
        }

        public static RecomendacionFile RecomendacionRequestToRecomendacion(RecomendacionResponse recomendacionResponse)
        {
            RecomendacionFile recomendacionFile = new RecomendacionFile();
            
            if (recomendacionResponse != null)
            {
                // Recommendation dates carry only a day in "dd/MM/yyyy" form, so the parsed time
                // is midnight.
                recomendacionFile.FechaModificacion = DateTime.ParseExact(recomendacionResponse.fechaModificacion, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                recomendacionFile.Disclaimer = recomendacionResponse.disclaimer;

                recomendacionFile.Recomendaciones = new List<Recomendacion>();
                foreach (RecomendacionItemResponse item in recomendacionResponse.recomendaciones)
                {
                    Recomendacion recomendacion = new Recomendacion();
                    recomendacion.Texto = item.texto;
                    recomendacion.URL = item.url;
                    // Type strings match case-sensitively; "enlace" and "documento" map to their
                    // kinds, and anything else, null included, becomes Texto.
                    if ("enlace".Equals(item.tipo)) 
                    {
                        recomendacion.TipoRecomendacion = TipoRecomendacion.Enlace;
                    } 
                    else if ("documento".Equals(item.tipo)) 
                    {
                        recomendacion.TipoRecomendacion = TipoRecomendacion.Documento;
                    } 
                    else 
                    {
                        recomendacion.TipoRecomendacion = TipoRecomendacion.Texto;
                    }

                    recomendacionFile.Recomendaciones.Add(recomendacion);
                }
            }
            return recomendacionFile;
        }

        /// <summary>
        /// Produces JSON in the shape JsonToRecomendacionFile reads back.
        /// </summary>
        public static string RecomendacionFileToJson(RecomendacionFile recomendacionFile)
        {
            //-> String JSON
            return JsonConvert.SerializeObject(recomendacionFile);
        }

        /// <summary>
        /// Parses raw service JSON into the response shape that RecomendacionRequestToRecomendacion
        /// then maps.
        /// </summary>
        public static RecomendacionResponse JsonToRecomendacionResponse(string content)
        {
            return JsonConvert.DeserializeObject<RecomendacionResponse>(content);
        }

        public static RecomendacionFile JsonToRecomendacionFile(string content)
        {
            return JsonConvert.DeserializeObject<RecomendacionFile>(content);
        }

        public static RecomendacionFile GetRecomendacionAlmacenada()
        {
            RecomendacionFile recomendacionFile = new RecomendacionFile();

            // With no stored setting the result is an empty RecomendacionFile; any exception while
            // reading or parsing is swallowed and also leaves that empty object.
            try
            {
                string recomendaciones = AppSettings.GetStringProperty("RECOMENDACIONES_JSON");

                if (recomendaciones != null)
                {
                    recomendacionFile = JsonToRecomendacionFile(recomendaciones);
                }
            }
            catch
            {
                ;
            }
            return recomendacionFile;
        }
    }
}
