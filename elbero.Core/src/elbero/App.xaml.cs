/*
 * Builds the app's resources, flags narrow screens, merges the main theme and starts the app with
 * the "Locator" resource; it also exposes typed navigation, locator and analytics services and a
 * static hook that registers services and sets string localization.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using elbero.Core.Services;

using XamarinFormsLibrary;
using XamarinFormsLibrary.Services;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.i18n;
using Xamarin.Essentials;
using XamarinFormsLibrary.Common;
using System;



namespace elbero
{
	public partial class App : TcApp
	{
		public App ()
		{
			InitializeComponent ();
			// SmallSize reads Resources, so this must follow InitializeComponent; a 600-pixel
			// width checks it, while 650 or more clears it.
			SmallSize.Checked = DeviceDisplay.MainDisplayInfo.Width < 650;
			Resources.MergeAll (GetStyles ());
			Init (Resources.SafeValue<Core.Services.LocatorService>("Locator"));

		}

		public new Core.Services.NavigationService Navigation => base.Navigation.Convert<Core.Services.NavigationService> ();

		public new Core.Services.LocatorService Locator => base.Locator.Convert<Core.Services.LocatorService> ();

        public AnalyticsService Analytics => base.Locator.GetInstance<AnalyticsService>();

        public static new App Current => Application.Current.Convert<App> ();

		public static void RegisterAll(Action<XamarinFormsLibrary.Services.LocatorService> execute)
		{
            Core.Services.LocatorService.RegisterAll(loc =>
            {
                LogService.WriteLine("Se registran los servicios");
                // Caller registrations run before the lookup below, so a localization service they
                // add is picked up.
                execute?.Invoke(loc);

				var ls = loc.GetInstance<elbero.Core.i18n.LocalizableService>();
                // With none registered, CurrentLocalize keeps its earlier value.
                if (ls != null){
                    StringExtension.CurrentLocalize = ls;
				}

            });
		}

		public SwhitchState SmallSize => Resources.SafeValue<SwhitchState>("SmallSize");

		ResourceDictionary GetStyles()
		{
			return new Core.Styles.MainTheme();
		}

	}
}
