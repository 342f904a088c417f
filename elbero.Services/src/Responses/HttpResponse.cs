/*
 * Internal carrier for a raw response body; the only way to build one is CreateOk, which marks it
 * successful by setting resolucion to WS_OK.
 */
namespace elbero.Services.Responses
{
    internal class HttpResponse : BaseResponse
    {
        public string Json { get; set; }

        private HttpResponse()
        {
            Json = "";
            desc_res = "";
        }

        internal static HttpResponse CreateOk(string json)
        {
            return new HttpResponse() { Json = json, resolucion = WS_OK };
        }
    }
}
