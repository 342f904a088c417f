/*
 * Popup loading overlay that shows a message and a progress percentage and implements ILoading on
 * top of BasePopupPage. Show creates it and pushes it through PopupNavigation; the page is its own
 * BindingContext, so its template binds to Mensaje, PercentComplete and IsShowing. IsShowing turns
 * true on appearing and gates Hide, which removes the popup at most once and logs failures instead
 * of throwing.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Services;

namespace XamarinFormsLibrary.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingModalPage : BasePopupPage, ILoading
    {
        /// <summary>
        /// Returns only after the push has completed.
        /// </summary>
        public static async Task<LoadingModalPage> Show(string menssage, ResourceDictionary configure = null)
        {
            var page = new LoadingModalPage(configure)
            {
                Mensaje = menssage
            };
            await PopupNavigation.Instance.PushAsync(page);
            return page;
        }

        /// <summary>
        /// Default styles and template are merged before the caller's dictionary is applied, and
        /// all of it happens before InitializeComponent, since the XAML uses
        /// LoadingModalPageTemplate as a static resource; base() gets no dictionary, so the
        /// replacement runs only here.
        /// </summary>
        private LoadingModalPage(ResourceDictionary current)
            : base()
        {
            AppResources.MergeIfNotExist(new LoadingModalPageStyles());
            AppResources.MergeIfNotExist(new LoadingModalPageTemplate());

            if (current != null)
            {
                this.AppResources.ReplaceResources(current);
            }

            InitializeComponent();
            BindingContext = this;
        }

        private string _mensaje;
        public string Mensaje
        {
            get => _mensaje;
            set => this.ChangeObservableProperty(ref _mensaje, value);
        }

        private bool _isShowing;
        public bool IsShowing
        {
            get => _isShowing;
            set => this.ChangeObservableProperty(ref _isShowing, value);
        }

        private int _percentComplete;
        public int PercentComplete
        {
            get => _percentComplete;
            set => this.ChangeObservableProperty(ref _percentComplete, value);
        }

        string ILoading.Title { get => Mensaje; set => Mensaje = value; }
        int ILoading.PercentComplete { get => PercentComplete; set => PercentComplete = value; }
        bool ILoading.IsShowing => IsShowing;

        async Task ILoading.Hide()
        {
            await Hide();
        }

        /// <summary>
        /// IsShowing is cleared before the await, so a second call during removal does nothing;
        /// until OnAppearing has set it, Hide does nothing.
        /// </summary>
        public async Task Hide()
        {
            if (IsShowing)
            {
                IsShowing = false;
                try
                {
                    await PopupNavigation.Instance.RemovePageAsync(this);
                }
                catch (Exception ex)
                {
                    LogService.WriteLine($"ERR to close popup -> {ex}");
                }
            }
        }

        /// <summary>
        /// Returns false without calling the base, so BackButtonCommand is never run for this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.IsShowing = true;
        }
    }
}
