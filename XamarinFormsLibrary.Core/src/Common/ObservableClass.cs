/*
 * Base for plain objects whose properties bindings follow: a setter helper raises
 * PropertyChanged only when the value really changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace XamarinFormsLibrary.Common
{
    public abstract class ObservableClass : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void ChangeObservableProperty<T>(ref T previous, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(previous, value))
                return;

            previous = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
