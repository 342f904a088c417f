/*
 * Base popup page that reports a view to the app's analytics service under its Tag each time it
 * appears.
 */
using elbero.Core.Services;
using XamarinFormsLibrary.Pages;

namespace elbero.Core.Pages
{
    public class CustomPopupPage : BasePopupPage
    {
        public AnalyticsService Analytics => App.Current.Analytics;

        public virtual void OnLoaded() { }

        private string _tag;

        public string Tag
        {
            get => _tag;
            set => ChangeObservableProperty(ref _tag, value);
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Popups with a null or empty Tag are not tracked.
            if (!string.IsNullOrEmpty(Tag))
            {
                Analytics.TrackView(Tag);
            }
        }
    }
}
