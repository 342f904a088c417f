/*
 * Navigation page base that can replace application resources when it is created and gives
 * subclasses a setter that raises PropertyChanged only on a real change.
 */
using XamarinFormsLibrary.Extensions;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Pages
{
    public class BaseNavigationPage : NavigationPage
    {
        public BaseNavigationPage(Xamarin.Forms.Page pag,  ResourceDictionary current = null) : base(pag)
        {
            if(current !=null)
                AppResources.ReplaceResources(current, true);
        }

        /// <summary>
        /// Equality is tested from whichever side is not null. A value replacing null, or null
        /// replacing a value, raises the event; two nulls do not.
        /// </summary>
        protected void ChangeObservableProperty<T>(ref T previous, T value, [CallerMemberName] string propertyName = null)
        {
            if ((value != null && value.Equals(previous)) ||
                     (previous != null && previous.Equals(value)) || (value == null && previous == null))
                return;

            previous = value;
            OnPropertyChanged(propertyName);
        }

        protected ResourceDictionary AppResources
        {
            get { return TcApp.Current.Resources; }
        }
    }
}
