/*
 * Analytics events go to the device's log; the app is joined to no analytics service.
 */
using System.Collections.Generic;
using System.Linq;
using elbero.Core.Services;
using XamarinFormsLibrary.Services;

[assembly: Xamarin.Forms.Dependency(typeof(elbero.Droid.ServiceForAnalytics))]

namespace elbero.Droid
{
    public class ServiceForAnalytics : IAnalyticsService
    {
        public void LogEvent(string eventId) => LogService.WriteLine("analytics: " + eventId);

        public void LogEvent(string eventId, string paramName, string value) => LogService.WriteLine($"analytics: {eventId} {paramName}={value}");

        /// <summary>
        /// Each pair is written as key=value and the pairs are joined by spaces, so an event "id"
        /// with {a:1, b:2} logs "analytics: id a=1 b=2"; a null dictionary makes Select throw.
        /// </summary>
        public void LogEvent(string eventId, IDictionary<string, string> parameters)
            => LogService.WriteLine($"analytics: {eventId} " + string.Join(" ", parameters.Select(p => $"{p.Key}={p.Value}")));
    }
}
