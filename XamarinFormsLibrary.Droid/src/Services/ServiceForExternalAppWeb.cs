/*
 * Reports whether any installed activity can handle a VIEW intent for the given url, without
 * launching it.
 */
using System;
using System.Threading.Tasks;
using static XamarinFormsLibrary.Services.ExternalAppsService;

namespace XamarinFormsLibrary.Droid.Services
{
    public class ServiceForExternalAppWeb : ExternalAppWeb
    {
        public override Task<bool> CanOpen(string url)
        {
            var can = false;
            // Any exception while building or resolving the intent leaves the result false.
            try
            {
                var context = Android.App.Application.Context;
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                intent.SetData(global::Android.Net.Uri.Parse(url));
                intent.SetFlags(Android.Content.ActivityFlags.ClearTop);
                intent.SetFlags(Android.Content.ActivityFlags.NewTask);
                // ResolveActivity returns null when no app matches the intent.
                can = intent.ResolveActivity(context.PackageManager) != null;
            }
            catch (Exception)
            {
            }

            return Task.FromResult(can);
        }
    }
}
