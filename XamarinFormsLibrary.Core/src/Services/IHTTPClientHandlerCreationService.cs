/*
 * Contract for a platform service that supplies the HttpClientHandler returned by
 * GetInsecureHandler.
 */
using System.Net.Http;

namespace XamarinFormsLibrary.Services
{
    public interface IHTTPClientHandlerCreationService
    {
        HttpClientHandler GetInsecureHandler();
    }
}
