/*
 * Stand-in for Acr.UserDialogs, which no registry here serves: the dialogs the app asks for
 * (alert, confirm, loading) and the settable Instance the platform fills in, as the real
 * package's Init does on the device. Showing them is the platform's part.
 */
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
    }

    public interface IProgressDialog
    {
        string Title { get; set; }
        int PercentComplete { get; set; }
        bool IsShowing { get; }
        void Hide();
    }

    public interface IUserDialogs
    {
        Task AlertAsync(AlertConfig config);
        Task<bool> ConfirmAsync(ConfirmConfig config);
        IProgressDialog Loading(string title = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }
}
