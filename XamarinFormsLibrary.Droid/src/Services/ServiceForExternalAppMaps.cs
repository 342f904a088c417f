/*
 * Opens the device's maps app at a point or an address through a geo: intent.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using XamarinFormsLibrary.Services;
using static XamarinFormsLibrary.Services.ExternalAppsService;

namespace XamarinFormsLibrary.Droid.Services
{
    public class ServiceForExternalAppMaps : ExternalAppMaps
    {
        /// <summary>
        /// Latitude 40.5, longitude -3.7 and name "Home" give "geo:40.5,-3.7?q=40.5,-3.7(Home)";
        /// the invariant culture keeps the decimal point a dot whatever the device language.
        /// </summary>
        public override Task<bool> NavigateTo(string name, double latitude, double longitude)
        {
            var point = latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture);
            // The name is encoded so spaces and brackets in it don't break the query; a blank name
            // adds no label.
            var label = string.IsNullOrWhiteSpace(name) ? "" : "(" + Android.Net.Uri.Encode(name) + ")";
            return Open("geo:" + point + "?q=" + point + label);
        }

        public override Task<bool> NavigateTo(string name, string street, string city, string state, string zip, string country, string countryCode)
        {
            // Blank parts are left out so no empty ", ," appears; countryCode is not used.
            var address = string.Join(", ", new[] { name, street, city, state, zip, country }.Where(part => !string.IsNullOrWhiteSpace(part)));
            // "geo:0,0?q=" asks the maps app to search the address text rather than go to a point.
            return Open("geo:0,0?q=" + Android.Net.Uri.Encode(address));
        }

        private Task<bool> Open(string geo)
        {
            try
            {
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(geo));
                // NewTask is needed because the activity is started from the application context,
                // not from an activity.
                intent.SetFlags(Android.Content.ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                // Any failure, such as no app handling geo: links, is logged and returned as false
                // instead of thrown.
                LogService.WriteLine("Unable to open maps: " + ex.Message);
                return Task.FromResult(false);
            }
        }
    }
}
