/*
 * Base Xamarin.Forms application that merges caller resources, keeps a snapshot of them, and later
 * wires up the service locator and navigation. The constructor merges the custom resources and
 * stores a snapshot of all resources in _preview. Init, called from a derived app, passes that
 * snapshot to MergeIfNotExist, stores the locator and navigation service, registers default
 * services, sets MainPage from the navigation's initial page and logs debug data. Sleep and resume
 * are forwarded to the current page's OnSleep or OnResume when Convert gives a BasePage or
 * BasePopupPage. Safe-area resources need Locator, so Init must run first.
 */
using XamarinFormsLibrary.Pages;
using XamarinFormsLibrary.Services;
using System;
using System.Net;
using System.Net.Security;
using System.Globalization;
using XamarinFormsLibrary.Extensions;
using Rg.Plugins.Popup.Services;

namespace XamarinFormsLibrary
{
    public partial class TcApp : Xamarin.Forms.Application
    {
        /// <summary>
        /// Snapshot taken at construction, after the custom resources are merged, so it includes
        /// them; MergeBaseDictionary hands it back to Resources when Init runs.
        /// </summary>
        Xamarin.Forms.ResourceDictionary _preview;

        public TcApp(Xamarin.Forms.ResourceDictionary customResources = null)
        {
            InitializeComponent();

            Resources.MergeAll(customResources);

            _preview = Resources.GetAllResources();
        }


        protected void Init(LocatorService locator, NavigationService navigation = null)
        {

            MergeBaseDictionary();

            Locator = locator;

            // An explicit navigation service wins over the locator's; if both are null, Navigation
            // stays null, no page is built and MainPage is left as it was.
            Navigation = navigation ?? locator?.GetInstance<NavigationService>();

            RegisterForLocatorService(locator);

            var page = Navigation?.InitPage();
            if (page != null)
                MainPage = page;

            DebugInfo();
        }

        protected override void OnSleep()
        {
            // Both conversions are tried on the same page; a page of neither type gets nothing,
            // and with no navigation or no current page the whole chain is skipped.
            Navigation?.Current?.Convert<BasePage>()?.OnSleep();
            Navigation?.Current?.Convert<BasePopupPage>()?.OnSleep();
        }

        protected override void OnResume()
        {
            Navigation?.Current?.Convert<BasePage>()?.OnResume();
            Navigation?.Current?.Convert<BasePopupPage>()?.OnResume();
        }

        public void MergeBaseDictionary()
        {
            Resources.MergeIfNotExist(_preview);

        }

        public NavigationService Navigation { get; private set; }

        public static TcApp Current
        {
            get { return Xamarin.Forms.Application.Current as TcApp; }
        }

        public LocatorService Locator { get; private set; }


        /// <summary>
        /// Certificate all SSL callbacks.
        /// </summary>
        public void CertificateAllSSLCallbacks()
        {
            // The added handler accepts a certificate only when sslPolicyErrors is None, and each
            // call adds one more handler.
            ServicePointManager.ServerCertificateValidationCallback +=
                (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }


        protected virtual void DebugInfo()
        {
            LogService.WriteLine("Curren language: " + CultureInfo.CurrentCulture?.Name);
            LogService.WriteLine(Locator?.GetInstance<DeviceService>()?.GetDebugData());
        }

        public void RegisterForLocatorService(LocatorService locator)
        {
            locator.RegisterDefaultServices();

            LogService.WriteLine("Se registran los servicios de XamarinFormsLibrary.Core.");
        }

        public void SetSafeAreaResources(string safeAreaKey = null, 
                                         string safeAreaTopKey = null,
                                         string safeAreaBottomKey = null)
        {
            // Locator is set only by Init, so calling this earlier dereferences null and throws.
            var services = Locator.GetInstance<DeviceService>();

            if (services != null)
            {
                // A key is written only if it already exists in Resources, so placeholders must be
                // declared first. With insets 44 and 34, the combined key gets Thickness(0, 44, 0,
                // 34), the top key gets 44 and the bottom key gets 34.
                if (safeAreaKey != null && Resources.ContainsKey(safeAreaKey))
                    Resources[safeAreaKey] = new Xamarin.Forms.Thickness(0, services.TopSafeArea, 0, services.BottonSafeArea);

                if (safeAreaTopKey != null && Resources.ContainsKey(safeAreaTopKey))
                    Resources[safeAreaTopKey] =  services.TopSafeArea;

                if (safeAreaBottomKey != null && Resources.ContainsKey(safeAreaBottomKey))
                    Resources[safeAreaBottomKey] =  services.BottonSafeArea;
            }
        }
    }
}
