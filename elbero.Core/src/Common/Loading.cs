/*
 * Wraps an Acr.UserDialogs progress dialog, exposing only whether it is showing and a way to hide
 * it; title and percentage reach the dialog but stay private.
 */
using Acr.UserDialogs;

namespace elbero.Core.Common
{
    public class Loading
    {
        private IProgressDialog _dialog;

        /// <summary>
        /// Internal, so only code in this assembly can wrap a dialog.
        /// </summary>
        internal Loading(IProgressDialog dialog)
        {
            _dialog = dialog;
        }

        private string Title
        {
            get { return _dialog.Title; }
            set { _dialog.Title = value; }
        }

        private int PercentComplete
        {
            get { return _dialog.PercentComplete; }
            set { _dialog.PercentComplete = value; }
        }

        public bool IsShowing
        {
            get { return _dialog.IsShowing; }
        }

        public void Hide()
        {
            _dialog.Hide();
        }
    }
}
