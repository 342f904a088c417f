/*
 * Base of an app's navigation: the app builds its first page in InitPage and gives the
 * INavigation its pages live in. CreatePage builds a page, whose XAML takes its view model from
 * the locator, and hands that view model to an optional set-up before the page is shown. Current
 * is the page on top: the last popup if one is open, else the last modal page, else the top of
 * the navigation stack.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Services
{
    public abstract class NavigationService
    {
        public abstract Page InitPage();

        protected abstract INavigation Navigation { get; }

        public Page Current =>
            (Page)PopupNavigation.Instance.PopupStack.LastOrDefault()
            ?? Navigation?.ModalStack.LastOrDefault()
            ?? Navigation?.NavigationStack.LastOrDefault();

        public Page PageRoot => Navigation?.NavigationStack.FirstOrDefault();

        public bool IsPreviousPages => Navigation?.NavigationStack.Count > 1;

        public bool HasShowPopup() => PopupNavigation.Instance.PopupStack.Count > 0;

        protected TPage CreatePage<TPage, TViewModel>(Action<TViewModel> init = null)
            where TPage : Page, new()
            where TViewModel : class
        {
            var page = new TPage();
            if (page.BindingContext is TViewModel viewModel)
                init?.Invoke(viewModel);
            return page;
        }

        protected Task Show(Page page) => Navigation.PushAsync(page);
    }
}
