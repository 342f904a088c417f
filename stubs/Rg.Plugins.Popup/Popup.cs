/*
 * Stand-in for Rg.Plugins.Popup, which no registry here serves: a popup page is a ContentPage,
 * and PopupNavigation keeps the stack of open popups. Pushing parents the page to the
 * application (so its dynamic resources resolve) and makes it appear; removing makes it
 * disappear and unparents it. Showing the stack on screen is the platform's part.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool HasSystemPadding { get; set; } = true;

        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationStack();

        class PopupNavigationStack : IPopupNavigation
        {
            readonly List<PopupPage> _stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => _stack;

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                page.Parent = Application.Current;
                _stack.Add(page);
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (_stack.Remove(page))
                {
                    page.SendDisappearing();
                    page.Parent = null;
                }
                return Task.CompletedTask;
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>
    /// Holds the namespace the library imports; none of its members is called.
    /// </summary>
    public static class NavigationExtension
    {
    }
}
