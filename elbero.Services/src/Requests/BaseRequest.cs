/*
 * Request body sent with service calls; it carries only the device's user agent.
 */
namespace elbero.Services.Requests
{
    public class BaseRequest
    {
        public string userAgent { get; set; }
    }
}
