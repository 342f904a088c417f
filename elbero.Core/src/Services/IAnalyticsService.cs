/*
 * Contract for logging analytics events by id, with no parameters, one named parameter, or a
 * dictionary of them.
 */
using System.Collections.Generic;

namespace elbero.Core.Services
{
    public interface IAnalyticsService
    {
        void LogEvent(string eventId);
        void LogEvent(string eventId, string paramName, string value);
        void LogEvent(string eventId, IDictionary<string, string> parameters);
    }
}
