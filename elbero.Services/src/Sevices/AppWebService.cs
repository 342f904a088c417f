/*
 * Fetches the app's exam data over HTTP and wraps each outcome in a typed result. GetUrlExamen
 * first downloads a small JSON document and stores its UrlPreguntas value in Url. GetElbeRo then
 * runs on a worker thread, GETs that address through GetRemoteCcseUrl, and CreateResponse
 * deserializes the body into an ElberoResponse, carrying any failure as an EnumWebservice code.
 * GetRecomendaciones goes through GetDataAsync and yields a plain RecomendacionResponse, or null
 * on failure. ServerUrl lets an environment variable redirect both fixed addresses, and two
 * private flags switch to local data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using elbero.Services.Requests;
using elbero.Services.Responses;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Services;

namespace elbero.Services.Sevices
{
    /// <summary>
    /// Outcome codes for service calls; Ok has to stay 0, because Response.CreateOk records
    /// default(E) as the outcome, which for this enum is Ok.
    /// </summary>
    public enum EnumWebservice
    {
        Ok = 0,
        Err = -1,
        ConnectionErr = -2,
        JsonDeserializeErr = -3,

    }

    public class AppWebService : WebService
    {

        private readonly DeviceService _deviceService;
        const string CONTENT_TYPE = "application/json";
        /// <summary>
        /// Seconds; OnConfigureHttpClient turns 30 into a 30-second client timeout.
        /// </summary>
        const int TIMEOUT = 30;
        const string URL_JSON = "https://exams.testcenter.example/AppCCSE/recomendaciones.json";
        const string URL_EXAMS = "https://exams.testcenter.example/AppCCSE/preguntas.json";
        const string TOKEN = "YOUR_TOKEN_HERE";
        /// <summary>
        /// Local copy of the recommendations document, read by GetDataAsync only when dummyJson is
        /// true; Json.NET matches its FechaModificacion key to fechaModificacion regardless of
        /// case.
        /// </summary>
        const string recom = "{\n    \"FechaModificacion\": \"04/12/2108\",\n    \"disclaimer\": \"Estos datos son de una simulación de una prueba y no tienen validez legal …\",\n    \"recomendaciones\": [\n      {\n        \"texto\": \"Centro de exámenes\",\n        \"url\": \"https://www.testcenter.example/\",\n        \"tipo\":\"enlace\"\n      },\n      {\n        \"texto\": \"Epecificaciones de la prueba CCSE\",\n        \"url\": \"https://exams.testcenter.example/es/ccse/especificaciones.pdf\",\n        \"tipo\":\"documento\"\n      },\n      {\n        \"texto\": \"Glosario multilingue\",\n        \"url\": \"https://exams.testcenter.example/es/ccse/glosario.pdf\",\n        \"tipo\":\"documento\"\n      },\n      {\n        \"texto\": \"Modelo de prueba\",\n        \"url\": \"https://exams.testcenter.example/es/ccse/modelo1.doc\",\n        \"tipo\":\"documento\"\n      },\n      {\n        \"texto\": \"Abierto los plazos de matriculación ...\",\n        \"tipo\":\"texto\"\n      },\n      {\n        \"texto\": \"Guía de la prueba CCSE: la guía de la prueba CCSE se dirige a profesionales de la enseñanza de ELE, formadores de candidatos, prescriptores y candidatos, interesados en conocer información detallada sobre la prueba. Incluye una descripción de la estructura de la prueba y de las tareas que la conforman; el sistema de calificación, así como el procedimiento de administración de la prueba CCSE.\",\n        \"tipo\":\"texto\"\n      }\n    ]\n}";
        /// <summary>
        /// When true, GetDataAsync skips the network and deserializes the embedded recom text.
        /// </summary>
        private bool dummyJson = false;
        /// <summary>
        /// When true, GetElbeRo skips the network and returns a made-up success wrapping an empty
        /// body.
        /// </summary>
        private bool dummyPreguntas = false;
        /// <summary>
        /// Question-file address: starts empty, is filled by GetUrlExamen, becomes null if that
        /// lookup fails, and is read by GetElbeRo.
        /// </summary>
        string Url = "";

        public AppWebService (DeviceService deviceService, JsonService jsonService) : base (jsonService)
        {
            _deviceService = deviceService;
        }

        /// <summary>
        /// Answers false for every key the base class passes in.
        /// </summary>
        protected override bool IgnoreSSlCertificates(string key)
        {
            return false;
        }

        /// <summary>
        /// Gives each client configured through this hook a 30-second timeout from TIMEOUT;
        /// GetRemoteCcseUrl builds its own HttpClient and does not pass through here.
        /// </summary>
        protected override HttpClient OnConfigureHttpClient(string key, HttpClient client)
        {
            client.Timeout = new TimeSpan(0, 0, TIMEOUT);
            return client;
        }

        /// <summary>
        /// Resolves to the wrapped ElberoResponse, or to null when no address is known, for example
        /// when GetUrlExamen has not finished or has failed, since GetRemoteCcseUrl returns null
        /// for an empty address.
        /// </summary>
        public Task<AppWebServiceResponse<ElberoResponse>> GetElbeRo(string fechaActual)
        {
            return Task.Factory.StartNew(() =>
            {

                if (dummyPreguntas)
                {
                    // The fake success still goes through CreateResponse, so the empty Json body
                    // is deserialized just like a real one.
                    AppWebServiceResponse<HttpResponse> dummyHttpResponse =
                        AppWebServiceResponse<HttpResponse>.CreateOk(HttpResponse.CreateOk(""), "");
                    return CreateResponse<ElberoResponse>(dummyHttpResponse);
                }

                var urlApi = Url;

                // The serialized request only reaches the debug log; the GET below sends no body.
                var request = new BaseRequest()
                {
                    userAgent = _deviceService.UserAgent
                };

                var stringRequest = ToJson(request);

                AppWebServiceResponse<HttpResponse> response = GetRemoteCcseUrl(urlApi, stringRequest);

                if (response != null)
                {
                    return CreateResponse<ElberoResponse>(response);
                }

                return null;

            });
        }

        /// <summary>
        /// Blocks on .Result, so it must run off the UI thread, as GetElbeRo does through
        /// Task.Factory.StartNew.
        /// </summary>
        private AppWebServiceResponse<HttpResponse> GetRemoteCcseUrl(string url, string stringRequest)
        {
            // Ends as Ok wrapping the body text or as ConnectionErr with a description; null is
            // returned only for an empty address.
            AppWebServiceResponse<HttpResponse> serviceResponse = null;

            if (url.IsNullOrEmpty())
            {
                return null;
            }

            // A fresh handler and client for each call; disposing the client at the end of the
            // using block also releases the handler it was given.
            var httpClientHandler = new HttpClientHandler();

            using (HttpClient client = new HttpClient(httpClientHandler))
            {
                try
                {
                    // Errors raised inside GetAsync, a timeout among them, come out of .Result
                    // wrapped in AggregateException, so they skip the HttpRequestException catch
                    // and land in the general one.
                    var myHttpResult = client.GetAsync(url).Result;
                    // Throws HttpRequestException on a non-success status, which goes to the first
                    // catch and ends in a connection error.
                    myHttpResult.EnsureSuccessStatusCode();
                    string json = myHttpResult.Content.ReadAsStringAsync().Result;
                    ShowDebugInfo(url, stringRequest, myHttpResult, json, null);

                    // An empty body with a success status still counts as a failure and is
                    // reported as ConnectionErr.
                    if (json.IsNullOrEmpty())
                    {
                        serviceResponse = AppWebServiceResponse<HttpResponse>
                            .CreateErr(EnumWebservice.ConnectionErr, "JsonDeserializeException");
                    }
                    else
                    {
                        // Because HttpResponse.CreateOk sets resolucion to WS_OK, the wrapper's
                        // Out reads Ok.
                        serviceResponse = AppWebServiceResponse<HttpResponse>.CreateOk(HttpResponse.CreateOk(json), "");
                    }
                }
                catch (HttpRequestException httpRequestException)
                {
                    // This path writes to the console instead of going through ShowDebugInfo.
                    Console.WriteLine("\nException Caught!");
                    Console.WriteLine("Message :{0} ", httpRequestException.Message);
                    serviceResponse =
                        AppWebServiceResponse<HttpResponse>.CreateErr(EnumWebservice.ConnectionErr, httpRequestException.ToString());

                }
                catch (Exception exception)
                {
                    ShowDebugInfo(url, stringRequest, null, null, exception);
                    serviceResponse =
                        AppWebServiceResponse<HttpResponse>.CreateErr(EnumWebservice.ConnectionErr, exception.ToString());
                }

            }

            return serviceResponse;
        }

        /// <summary>
        /// A malformed ELBERO_SERVER makes the Uri constructor in ServerUrl throw straight to the
        /// caller, before GetDataAsync and its catch are reached.
        /// </summary>
        public Task<RecomendacionResponse> GetRecomendaciones()
        {
            return GetDataAsync(ServerUrl(URL_JSON));
        }

        /// <summary>
        /// Has to be awaited before GetElbeRo, because it sets the address that call reads.
        /// </summary>
        public async Task GetUrlExamen()
        {
            // Stores null when the lookup fails, which leaves GetElbeRo with nothing to fetch.
            Url = await GetUrlAsync(ServerUrl(URL_EXAMS));
        }

        /// <summary>
        /// The setting ELBERO_SERVER (an environment variable, such as http://127.0.0.1:8765) puts
        /// another server in place of the default one; the path stays the same.
        /// </summary>
        private static string ServerUrl(string url)
        {
            var server = Environment.GetEnvironmentVariable("ELBERO_SERVER");
            return server.IsNullOrEmpty() ? url : new Uri(new Uri(server), new Uri(url).PathAndQuery).ToString();
        }


        #region private methods
        /// <summary>
        /// Serializes with Json.NET; null settings keep the serializer defaults, so null properties
        /// are written unless ignoreNull is true.
        /// </summary>
        private string ToJson<T>(T request, bool ignoreNull = false) where T : BaseRequest, new()
        {
            JsonSerializerSettings settings = null;

            if (ignoreNull)
            {
                settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };
            }

            return JsonConvert.SerializeObject(request, settings);
        }

        /// <summary>
        /// Builds one log entry. The status-code line appears only when a response is given, and
        /// the response text is the exception if there is one, else the non-empty json, else
        /// "err!"; an exception with no response therefore logs the url, the request and the
        /// exception text.
        /// </summary>
        private void ShowDebugInfo(string url, string stringRequest,
            HttpResponseMessage response = null, string json = null, Exception exception = null)
        {
            string stringResponse = "\n     response: err!";

            string strHttpStatusCode = "";
            if (response != null)
            {
                strHttpStatusCode = $"\n     httpStatusCode: {(int)response.StatusCode}";
            }
            if (exception != null)
            {
                stringResponse = $"\n     response: {exception}";
            }
            else if (!json.IsNullOrEmpty())
            {
                stringResponse = $"\n     response: " + json;
            }
            LogService.WriteLine("call service url: " + url + "\n     request: " + stringRequest + strHttpStatusCode + stringResponse);
        }

        /// <summary>
        /// Only an Ok outcome is deserialized, with JSON nulls ignored; a parse failure becomes
        /// JsonDeserializeErr carrying the exception text, and any other outcome keeps its code and
        /// description through ConvertErr. A non-null resolucion argument replaces the value the
        /// body supplied.
        /// </summary>
        private AppWebServiceResponse<T> CreateResponse<T>(AppWebServiceResponse<HttpResponse> response, string resolucion = null) where T : BaseResponse
        {
            AppWebServiceResponse<T> result;

            if (response.Out == EnumWebservice.Ok)
            {
                try
                {
                    result = AppWebServiceResponse<T>.CreateOk(
                        JsonConvert.DeserializeObject<T>(response.Value.Json,
                            new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), "");
                    // After deserialization the value's own resolucion decides Out, so a body
                    // whose resolucion is missing or not "000000" reads as Err even though it was
                    // wrapped with CreateOk.
                    if (resolucion != null)
                    {
                        BaseResponse value = result?.Value;
                        if (value != null)
                            value.resolucion = resolucion;
                    }

                }
                catch (Exception ex)
                {
                    LogService.WriteLine($"err json deserialize: {ex}");
                    result =
                        AppWebServiceResponse<T>.CreateErr(EnumWebservice.JsonDeserializeErr,
                            ex.ToString());
                }
            }
            else
            {
                result = response.ConvertErr<T>();
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Returns null on a non-success status, on a request failure and on an unreadable body; of
        /// these, only the thrown exceptions are logged.
        /// </summary>
        public async Task<RecomendacionResponse> GetDataAsync(string url)
        {
            RecomendacionResponse result = null;

            if (dummyJson)
            {
                result = JsonConvert.DeserializeObject<RecomendacionResponse>(recom);
            }
            else
            {
                using (HttpClient oHttpClient = GetHttpClient(url))
                {
                    try
                    {
                        HttpResponseMessage oResponse = await oHttpClient.GetAsync(url);

                        if (oResponse.IsSuccessStatusCode)
                        {
                            result = JsonConvert.DeserializeObject<RecomendacionResponse>(await oResponse.Content.ReadAsStringAsync());
                        }
                    }
                    catch (Exception e)
                    {
                        ShowDebugInfo(url, "GetDataAsync", null, null, e);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Any failure gives null: a non-success status does so silently, and an exception does so
        /// after being logged. A JSON body of null makes urlResponse null, and the
        /// NullReferenceException from reading UrlPreguntas also ends in the catch.
        /// </summary>
        public async Task<string> GetUrlAsync(string url)
        {
            using (HttpClient oHttpClient = GetHttpClient(url))
            {
                try
                {
                    HttpResponseMessage oResponse = await oHttpClient.GetAsync(url);

                    if (oResponse.IsSuccessStatusCode)
                    {
                        var urlResponse = JsonConvert.DeserializeObject<UrlPreguntasResponse>(await oResponse.Content.ReadAsStringAsync());
                        return urlResponse.UrlPreguntas;
                    }
                }
                catch (Exception e)
                {
                    ShowDebugInfo(url, "GetUrlAsync", null, null, e);
                }
            }

            return null;
        }

    }
    
}
