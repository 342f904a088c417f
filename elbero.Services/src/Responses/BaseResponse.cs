/*
 * Status fields common to service replies; IsOk holds only when resolucion equals "000000"
 * exactly, so null or any other code counts as failure.
 */
namespace elbero.Services.Responses
{
    public class BaseResponse
    {
        internal const string WS_OK = "000000";
        public object cookie { get; set; }
        public string desc_res { get; set; }
        public object securityContext { get; set; }
        public string resolucion { get; set; }
        public string user { get; set; }
        public string password { get; set; }

        public bool IsOk => WS_OK.Equals(this.resolucion);

    }
}
