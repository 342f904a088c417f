/*
 * Joins several ValidationBehavior instances so a whole form has one validity state. Members
 * register when they are attached, and each of their triggers calls Update. Update validates every
 * member in registration order and publishes IsValid, IsNotValid, FirstMessage and AllMessages. A
 * change of IsValid raises IsValidChanged and switches the attached view's style between
 * DefaultStyle and ErrorStyle. Setting IsReload revalidates all members, and setting IsClean
 * clears them all and resets itself.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using System;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Controls;
using System.Text;

namespace XamarinFormsLibrary.Behaviours
{
    public class ValidationGroupBehavior : BehaviorBase<View>
    {
        /// <summary>
        /// Filled by the members' Add calls in the order they were attached, and that order decides
        /// FirstMessage. List.Remove drops only the first matching entry.
        /// </summary>
        private IList<ValidationBehavior> _validationBehaviors;
        /// <summary>
        /// Set while Update runs, so an Update reached again from handlers raised during validation
        /// returns at once instead of recursing.
        /// </summary>
        private bool _isRunning;
        #region Properties

        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(
            "IsValid", typeof(bool), typeof(ValidationGroupBehavior), true, BindingMode.TwoWay, null,IsValidPropertyChanged);
        public bool IsValid
        {
            get { return GetValue<bool>(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }
        /// <summary>
        /// Xamarin.Forms calls this only when IsValid actually changes, so the event, IsNotValid
        /// and the style each update once per transition. It writes IsNotValidProperty directly,
        /// which skips the IsNotValid setter that would write IsValidProperty again.
        /// </summary>
        private static void IsValidPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ValidationGroupBehavior behavior = bindable as ValidationGroupBehavior;

            if (behavior != null)
            {
                behavior.IsValidChanged?.Invoke(behavior, EventArgs<bool>.Create(behavior.IsValid));
                behavior.SetValue(IsNotValidProperty, !behavior.IsValid);
                behavior.RefreshStyles();
            }
        }

        public static readonly BindableProperty IsNotValidProperty = BindableProperty.Create(
            "IsNotValid", typeof(bool), typeof(ValidationGroupBehavior), false, BindingMode.TwoWay);
        /// <summary>
        /// Setting this from code also sets IsValid to the opposite value. A binding writes
        /// IsNotValidProperty directly and does not pass through this setter.
        /// </summary>
        public bool IsNotValid
        {
            get { return GetValue<bool>(IsNotValidProperty); }
            set
            {
                SetValue(IsNotValidProperty, value);
                SetValue(IsValidProperty, !value);
            }
        }

        public static readonly BindableProperty AllMessagesProperty = BindableProperty.Create(
            "AllMessages", typeof(string), typeof(ValidationGroupBehavior), "", BindingMode.TwoWay);
        public string AllMessages
        {
            get { return GetValue<string>(AllMessagesProperty); }
            set { SetValue(AllMessagesProperty, value); }
        }

        public static readonly BindableProperty FirstMessageProperty = BindableProperty.Create(
           "FirstMessage", typeof(string), typeof(ValidationGroupBehavior), "", BindingMode.TwoWay);
        public string FirstMessage
        {
            get { return GetValue<string>(FirstMessageProperty); }
            set { SetValue(FirstMessageProperty, value); }
        }

        /// <summary>
        /// The callback runs only on a change to true, and nothing here resets the value, so
        /// IsReload must go back to false before another reload.
        /// </summary>
        public static readonly BindableProperty IsReloadProperty = BindableProperty.Create(
           "IsReload", typeof(bool), typeof(ValidationGroupBehavior), false, BindingMode.TwoWay,null, IsReloadChanged);
        public bool IsReload
        {
            get { return GetValue<bool>(IsReloadProperty); }
            set { SetValue(IsReloadProperty, value); }
        }
        private static void IsReloadChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ValidationGroupBehavior behavior && newValue is true)
                behavior.Update();
        }

        /// <summary>
        /// ToClear sets IsClean back to false, so each later true clears the group again.
        /// </summary>
        public static readonly BindableProperty IsCleanProperty = BindableProperty.Create(
            "IsClean", typeof(bool), typeof(ValidationGroupBehavior), default(bool), BindingMode.TwoWay, null, IsCleanChanged);

        public bool IsClean
        {
            get { return GetValue<bool>(IsCleanProperty); }
            set { SetValue(IsCleanProperty, value); }
        }
        private static void IsCleanChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ValidationGroupBehavior behavior && newValue is true)
                behavior.ToClear();
        }
        public event EventHandler<EventArgs<bool>> IsValidChanged;

        #endregion

        public ValidationGroupBehavior()
        {
            _validationBehaviors = new List<ValidationBehavior>();
        }

        #region Methods Public
        public static readonly BindableProperty ErrorStyleProperty = BindableProperty.Create(
            "ErrorStyle", typeof(Style), typeof(ValidationGroupBehavior), null, BindingMode.TwoWay);
        public Style ErrorStyle
        {
            get { return GetValue<Style>(ErrorStyleProperty); }
            set { SetValue(ErrorStyleProperty, value); }
        }

        public static readonly BindableProperty DefaultStyleProperty = BindableProperty.Create(
            "DefaultStyle", typeof(Style), typeof(ValidationGroupBehavior), null, BindingMode.TwoWay);
        public Style DefaultStyle
        {
            get { return GetValue<Style>(DefaultStyleProperty); }
            set { SetValue(DefaultStyleProperty, value); }
        }

        public void Add(ValidationBehavior validationBehavior)
        {
            _validationBehaviors.Add(validationBehavior);
        }


        public void Remove(ValidationBehavior validationBehavior)
        {
            _validationBehaviors.Remove(validationBehavior);
        }

        /// <summary>
        /// Validates every member without stopping at the first failure, so each field gets its own
        /// style and message. Example: member A valid, B failing with "Required" and C failing with
        /// "Invalid format" give IsValid false, FirstMessage "Required", and AllMessages with both
        /// messages on separate lines.
        /// </summary>
        public void Update()
        {
            if (_isRunning)
                return;

            _isRunning = true;

            bool valid = true;
            StringBuilder allMessages = new StringBuilder();
            string firstMessage = "";
            foreach (var validationBehavior in _validationBehaviors)
            {
                var isValid = validationBehavior.Validate();
                valid &= isValid;

                if (!isValid)
                {
                    allMessages.AppendLine(validationBehavior.Message);
                    // Keeps the first recorded message, but if a failing member's Message is
                    // empty, a later member's message can still become FirstMessage.
                    firstMessage = firstMessage.IsNullOrEmpty()? validationBehavior.Message : firstMessage;
                }
            }

            // IsValid is set once after the loop, so IsValidChanged and the style change happen at
            // most once per Update.
            IsValid = valid;
            FirstMessage = firstMessage;
            AllMessages = allMessages.ToString();

            _isRunning = false;
        }


        #endregion

        #region Methods Protected inherit
        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            // Copies the view's BindingContext so that bindings on the group's bindable properties
            // resolve against it.
            bindable.BindingContextChanged += AssociatedObjectBindingContextChanged;
        }
        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= AssociatedObjectBindingContextChanged;
        }
        #endregion

        /// <summary>
        /// Clears the members without validating them. Setting IsValid to true reapplies
        /// DefaultStyle through its change callback only if the group was invalid.
        /// </summary>
        private void ToClear()
        {
            foreach (var behavior in _validationBehaviors)
                behavior.ToClear();

            AllMessages = "";
            FirstMessage = "";
            IsValid = true;
            IsClean = false;
        }

        /// <summary>
        /// Styles the view that this group behavior is attached to, not the member views. A null
        /// style for the current state leaves that view's style unchanged.
        /// </summary>
        private void RefreshStyles()
        {
            var style = IsValid ? DefaultStyle : ErrorStyle ;

            if (AssociatedObject != null && style != null)
                AssociatedObject.Style = style;
        }

        private void AssociatedObjectBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = AssociatedObject.BindingContext;
        }

    }
}
