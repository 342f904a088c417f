/*
 * Validates one property of the view it is attached to. It reads that property's value by
 * reflection as a string and runs the Validators in order. On the first failure it shows that
 * validator's Message and applies ErrorStyle; otherwise it clears Message and applies
 * DefaultStyle. Validation starts from the view events chosen in ValidateMode, from setting
 * IsReload to true, or on the first read of IsValid. If Group is set before the behavior is
 * attached, the behavior registers with that group, and its triggers run the group's Update, which
 * revalidates every member instead of only this one.
 */
using System;
using Xamarin.Forms;
using XamarinFormsLibrary.Behaviours.Validators;
using XamarinFormsLibrary.Controls;
using System.Collections.ObjectModel;

namespace XamarinFormsLibrary.Behaviours
{
    /// <summary>
    /// Combined in ValidateMode to choose which view events start validation. OnPropertyChanged
    /// is 0, the default, and holds only when no other value is chosen.
    /// </summary>
    [Flags]
    public enum RaiseValidationType
    {
        OnPropertyChanged = 0x0000,
        OnLostFocus = 0x0001,
        OnGetFocus = 0x0002,
        OnMaxLeng = 0x0004
    };

    public class ValidationBehavior : BehaviorBase<View>
    {
        /// <summary>
        /// Null means not validated yet, in which case the IsValid getter runs Validate once to
        /// fill it.
        /// </summary>
        private bool? _isValid;
        private string _errorMessage;
        private bool _isReload;

        public event EventHandler<EventArgs<bool>> IsValidChanged;

        /// <summary>
        /// Setting this to true runs ToClear. Xamarin.Forms invokes the callback only when the
        /// value changes, so IsClean must become false before another true clears again.
        /// </summary>
        public static readonly BindableProperty IsCleanProperty = BindableProperty.Create(
            "IsClean", typeof(bool), typeof(ValidationBehavior), default(bool), BindingMode.TwoWay, null, IsCleanChanged);

        public bool IsClean
        {
            get { return GetValue<bool>(IsCleanProperty); }
            set { SetValue(IsCleanProperty, value); }
        }
        private static void IsCleanChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ValidationBehavior behavior && newValue is true)
                behavior.ToClear();
        }

        public String PropertyName { get; set; }
        /// <summary>
        /// Must be assigned before the behavior is attached, because registration with the group
        /// happens only in OnAttachedTo.
        /// </summary>
        public ValidationGroupBehavior Group { get; set; }
        public RaiseValidationType ValidateMode { get; set; }
        public Style ErrorStyle { get; set; }
        public Style DefaultStyle { get; set; }
        /// <summary>
        /// Validators are checked in collection order and the first failing one decides Message, so
        /// put first the rule whose message should win.
        /// </summary>
        public ObservableCollection<IValidator> Validators { get; set; } = new ObservableCollection<IValidator>();

        public bool IsValid
        {
            get
            {
                if (!_isValid.HasValue)
                    _isValid = Validate();

                return _isValid.GetValueOrDefault();
            }
            private set
            {
                // IsNotValid is notified and IsValidChanged is raised only when
                // ChangeObservableProperty reports a change, so repeating the same result raises
                // nothing.
                if (ChangeObservableProperty(ref _isValid, value, "IsValid"))
                {
                    OnPropertyChanged("IsNotValid");
                    IsValidChanged?.Invoke(this, EventArgs<bool>.Create(value));
                }
            }
        }
        public String Message
        {
            get
            {
                return _errorMessage;
            }

            private set
            {
                ChangeObservableProperty<String>(ref _errorMessage, value, "Message");
            }
        }
        /// <summary>
        /// Setting this to true revalidates only this behavior, even inside a group, and the value
        /// stays true until it is set otherwise.
        /// </summary>
        public bool IsReload
        {
            get
            {
                return _isReload;
            }

            set
            {
                ChangeObservableProperty<bool>(ref _isReload, value, "IsReload");

                if (_isReload)
                    Validate();
            }
        }
        public bool IsNotValid
        {
            get { return !IsValid; }
        }

        public int Maxlength { get; set; }

        /// <summary>
        /// With an empty Validators collection the result is true and Message is "". Example: with
        /// RequiredValidator followed by FormatValidator and the value "", the first check fails,
        /// Message becomes "This field is required", and FormatValidator is never called.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;
            string message = "";
            string value = ActualValue;

            foreach (var validator in Validators)
            {
                var isValid = validator.Check(value);
                valid &= isValid;

                if (!isValid)
                {
                    message = validator.Message;
                    break;
                }
            }

            // Style and Message are set before IsValid, so IsValidChanged handlers already see the
            // new message and style.
            if (!valid)
            {
                ApplyStyle(ErrorStyle, AssociatedObject);
                Message = message;
            }
            else
            {
                ApplyStyle(DefaultStyle, AssociatedObject);
                Message = "";
            }

            IsValid = valid;
            return valid;
        }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);

            if (ValidateMode == RaiseValidationType.OnPropertyChanged ||
                ValidateMode.HasFlag(RaiseValidationType.OnMaxLeng))
                AssociatedObject.PropertyChanged += OnPropertyChanged;

            if (ValidateMode.HasFlag(RaiseValidationType.OnLostFocus))
                AssociatedObject.Unfocused += OnUnFocused;

            if (ValidateMode.HasFlag(RaiseValidationType.OnGetFocus))
                AssociatedObject.Focused += OnUnFocused;

            // Behaviors do not inherit the view's BindingContext, so it is copied on every change
            // to let the binding on IsClean resolve.
            bindable.BindingContextChanged += AssociatedObjectBindingContextChanged;

            if (Group != null)
                Group.Add(this);

        }
        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);

            if (ValidateMode == RaiseValidationType.OnPropertyChanged ||
                ValidateMode.HasFlag(RaiseValidationType.OnMaxLeng))
                AssociatedObject.PropertyChanged -= OnPropertyChanged;

            if (ValidateMode.HasFlag(RaiseValidationType.OnLostFocus))
                AssociatedObject.Unfocused -= OnUnFocused;

            if (ValidateMode.HasFlag(RaiseValidationType.OnGetFocus))
                AssociatedObject.Focused -= OnUnFocused;

            AssociatedObject.BindingContextChanged -= AssociatedObjectBindingContextChanged;

            // Leaves the group and drops the reference, so reattaching needs Group to be set
            // again.
            if (Group != null)
            {
                Group.Remove(this);
                Group = null;
            }



        }
        /// <summary>
        /// PropertyName must be set once attached, because Type.GetProperty throws on a null name.
        /// A missing property, a null value or a non-string value all read as "".
        /// </summary>
        private string ActualValue
        {
            get
            {
                return AssociatedObject?.GetType()?.GetProperty(PropertyName)?.GetValue(AssociatedObject) as string ?? "";
            }
        }
        /// <summary>
        /// Shared handler for focus events and property changes, and it never reads e. Inside a
        /// group, Group.Update validates all members, including this one, and refreshes the group's
        /// messages.
        /// </summary>
        private void OnUnFocused(object sender, FocusEventArgs e)
        {
            if (Group != null)
                Group.Update();
            else
                Validate();

        }
        /// <summary>
        /// Only changes to the property named by PropertyName start validation; the view's other
        /// property notifications are ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ValidateMode == RaiseValidationType.OnPropertyChanged && e.PropertyName == PropertyName)
                OnUnFocused(sender, null);
            else if (ValidateMode.HasFlag(RaiseValidationType.OnMaxLeng) && e.PropertyName == PropertyName && ActualValue.Length == Maxlength)
                OnUnFocused(sender, null);
        }
        private void AssociatedObjectBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = this.AssociatedObject.BindingContext;

        }
        /// <summary>
        /// A null style leaves the view's current style in place, so an unset ErrorStyle or
        /// DefaultStyle means no visual change.
        /// </summary>
        private void ApplyStyle(Style style, View view)
        {
            if (view != null && style != null)
                view.Style = style;
        }

        /// <summary>
        /// Resets to a valid state with no message, without running any validator. IsValidChanged
        /// fires only if ChangeObservableProperty sees a change, for example from false or from not
        /// yet validated.
        /// </summary>
        public void ToClear()
        {
            IsValid = true;
            Message = "";
            ApplyStyle(DefaultStyle, AssociatedObject);
        }


    }
}
