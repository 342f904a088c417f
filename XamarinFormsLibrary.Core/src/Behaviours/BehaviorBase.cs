/*
 * Base of the library's behaviours: keeps the view the behaviour is attached to in
 * AssociatedObject (null until attached), and gives subclasses a setter that raises
 * PropertyChanged only on a real change and reports whether it changed.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using XamarinFormsLibrary.Controls;

namespace XamarinFormsLibrary.Behaviours
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
        }

        /// <summary>
        /// The property's value as TValue, or its default when it holds another type.
        /// </summary>
        protected TValue GetValue<TValue>(BindableProperty property) => Controls.BindableObjectExtensions.GetValue<TValue>(this, property);

        /// <summary>
        /// Equal values, null to null included, leave the field as it is and return false.
        /// </summary>
        protected bool ChangeObservableProperty<TValue>(ref TValue previous, TValue value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(previous, value))
                return false;

            previous = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
