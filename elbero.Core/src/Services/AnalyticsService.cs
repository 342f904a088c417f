/*
 * Forwards view and event names to the platform IAnalyticsService resolved through
 * DependencyService, logging an event as "view:event" joined with a colon.
 */
namespace elbero.Core.Services
{
    public class AnalyticsService
    {

        public AnalyticsService()
        {
        }

        public async void TrackView(string viewName)
        {
            Xamarin.Forms.DependencyService.Get<IAnalyticsService>().LogEvent(viewName);
        }

        public async void TrackEvent(string viewName, string eventName)
        {
            Xamarin.Forms.DependencyService.Get<IAnalyticsService>().LogEvent(viewName + ":" + eventName);

        }
    }
}
