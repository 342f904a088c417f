/*
 * Base of the app's web clients. GetHttpClient builds a client for the given key (an address or
 * any name the subclass uses): with IgnoreSSlCertificates on, its handler comes from the
 * platform's IHTTPClientHandlerCreationService; OnConfigureHttpClient then lets the subclass set
 * the timeout, headers and the like.
 */
using System.Net.Http;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Services
{
    public abstract class WebService
    {
        protected readonly JsonService JsonService;

        protected WebService(JsonService jsonService)
        {
            JsonService = jsonService;
        }

        protected virtual bool IgnoreSSlCertificates(string key) => false;

        protected virtual HttpClient OnConfigureHttpClient(string key, HttpClient client) => client;

        protected HttpClient GetHttpClient(string key)
        {
            var handler = IgnoreSSlCertificates(key)
                ? DependencyService.Get<IHTTPClientHandlerCreationService>()?.GetInsecureHandler()
                : null;

            return OnConfigureHttpClient(key, handler == null ? new HttpClient() : new HttpClient(handler));
        }
    }
}
