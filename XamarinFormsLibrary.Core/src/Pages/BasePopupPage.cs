/*
 * Rg.Plugins.Popup page base that turns lifecycle events into bindable ICommand properties,
 * exposes device safe-area insets as read-only bindable thicknesses, and builds its Content from a
 * ControlTemplate. Safe areas come from a DeviceService resolved through the app locator, once in
 * the constructor and again on each appearing. Setting ContentTemplate replaces Content with a
 * newly created view. One tracked child element is kept in step with the page's BindingContext as
 * children are added or removed and as the context changes.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XamarinFormsLibrary.Controls;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Services;

namespace XamarinFormsLibrary.Pages
{
    public class BasePopupPage : PopupPage
    {
        /// <summary>
        /// Child whose BindingContext mirrors the page's; set only from OnChildAdded when a
        /// ControlTemplate is present, and cleared on any child removal.
        /// </summary>
        private Element _child;

        /// <summary>
        /// A given dictionary is passed to ReplaceResources on the app-wide resources, so it
        /// affects the whole app and not just this page; safe areas are then read so bindings have
        /// values before the first appearing.
        /// </summary>
        public BasePopupPage(ResourceDictionary current = null)
        {
            if (current != null)
            {
                AppResources.ReplaceResources(current);
            }
            this.SetSafeArea();
        }

        #region PROPERTIES

        /// <summary>
        /// When set, this runs on a hardware back press instead of the default handling; see
        /// OnBackButtonPressed.
        /// </summary>
        public ICommand BackButtonCommand
        {
            get => this.GetValue<ICommand>(BackButtonCommandProperty);
            set => this.SetValue(BackButtonCommandProperty, value);
        }

        public object BackButtonCommandParameter
        {
            get => this.GetValue<object>(BackButtonCommandParameterProperty);
            set => this.SetValue(BackButtonCommandParameterProperty, value);
        }

        public ICommand OnResumeCommand
        {
            get => this.GetValue<ICommand>(OnResumeCommandProperty);
            set => this.SetValue(OnResumeCommandProperty, value);
        }

        public ICommand OnSleepCommand
        {
            get => this.GetValue<ICommand>(OnSleepCommandProperty);
            set => this.SetValue(OnSleepCommandProperty, value);
        }

        public ICommand OnShowCommand
        {
            get => this.GetValue<ICommand>(OnShowCommandProperty);
            set => this.SetValue(OnShowCommandProperty, value);
        }

        public ICommand OnAppearingCommand
        {
            get => this.GetValue<ICommand>(OnAppearingCommandProperty);
            set => this.SetValue(OnAppearingCommandProperty, value);
        }

        public ICommand OnDisappearingCommand
        {
            get => this.GetValue<ICommand>(OnDisappearingCommandProperty);
            set => this.SetValue(OnDisappearingCommandProperty, value);
        }

        /// <summary>
        /// Runs only on the first appearing, because OnAppearing sets it to null after executing
        /// it.
        /// </summary>
        public ICommand OnFirtShowCommand
        {
            get => this.GetValue<ICommand>(OnFirtShowCommandProperty);
            set => this.SetValue(OnFirtShowCommandProperty, value);
        }

        public static readonly BindableProperty BackButtonCommandProperty =
            BindableProperty.Create(nameof(BackButtonCommand),
                typeof(ICommand), typeof(BasePopupPage), null, BindingMode.OneWay);

        public static readonly BindableProperty BackButtonCommandParameterProperty =
           BindableProperty.Create(nameof(BackButtonCommandParameter),
               typeof(object), typeof(BasePopupPage), null, BindingMode.OneWay);

       

        public static readonly BindableProperty OnResumeCommandProperty =
            BindableProperty.Create(nameof(OnResumeCommand),
                typeof(ICommand), typeof(BasePopupPage), null, BindingMode.OneWay);

        public static readonly BindableProperty OnSleepCommandProperty =
            BindableProperty.Create(nameof(OnSleepCommand),
                typeof(ICommand), typeof(BasePopupPage), null, BindingMode.OneWay);

        public static readonly BindableProperty OnShowCommandProperty =
            BindableProperty.Create(nameof(OnShowCommand),
                typeof(ICommand), typeof(BasePopupPage), null, BindingMode.OneWay);

        public static readonly BindableProperty OnAppearingCommandProperty =
            BindableProperty.Create(nameof(OnAppearingCommand),
                typeof(ICommand), typeof(BasePopupPage), null, BindingMode.OneWay);

        public static readonly BindableProperty OnDisappearingCommandProperty =
          BindableProperty.Create(nameof(OnDisappearingCommand),
              typeof(ICommand), typeof(BasePopupPage), null, BindingMode.OneWay);
        
        public static readonly BindableProperty OnFirtShowCommandProperty =
        BindableProperty.Create(nameof(OnFirtShowCommand),
            typeof(ICommand), typeof(BasePopupPage), null, BindingMode.OneWay);

        /// <summary>
        /// Top inset only, for example a device top inset of 44 gives (0,44,0,0); the setter is
        /// private and goes through the property key.
        /// </summary>
        public Thickness TopSafeArea
        {
            get => this.GetValue<Thickness>(TopSafeAreaProperty);
            private set => this.SetValue(TopSafeAreaPropertyKey, value);
        }

        public static readonly BindablePropertyKey TopSafeAreaPropertyKey =
            BindableProperty.CreateReadOnly(nameof(TopSafeArea),
                typeof(Thickness), typeof(BasePopupPage), default(Thickness), BindingMode.OneWay);

        public static readonly BindableProperty TopSafeAreaProperty =
            TopSafeAreaPropertyKey.BindableProperty;

        public Thickness BottomSafeArea
        {
            get => this.GetValue<Thickness>(BottomSafeAreaProperty);
            private set => this.SetValue(BottomSafeAreaPropertyKey, value);
        }
        public static readonly BindablePropertyKey BottomSafeAreaPropertyKey =
            BindableProperty.CreateReadOnly(nameof(BottomSafeArea),
                typeof(Thickness), typeof(BasePopupPage), default(Thickness), BindingMode.OneWay);

        public static readonly BindableProperty BottomSafeAreaProperty =
            BottomSafeAreaPropertyKey.BindableProperty;

        /// <summary>
        /// Both insets together; TopSafeArea and BottomSafeArea are split from it in SetSafeArea.
        /// </summary>
        public Thickness SafeArea
        {
            get => this.GetValue<Thickness>(SafeAreaProperty);
            private set => this.SetValue(SafeAreaPropertyKey, value);
        }

        public static readonly BindablePropertyKey SafeAreaPropertyKey =
            BindableProperty.CreateReadOnly(nameof(SafeArea),
                typeof(Thickness), typeof(BasePopupPage), default(Thickness), BindingMode.OneWay);

        public static readonly BindableProperty SafeAreaProperty =
            SafeAreaPropertyKey.BindableProperty;

        public ControlTemplate ContentTemplate
        {
            get => this.GetValue<ControlTemplate>(ContentTemplateProperty);
            set => this.SetValue(ContentTemplateProperty, value);
        }
        
        /// <summary>
        /// Assigning a template triggers ContentTemplatePropertyChanged, which rebuilds Content at
        /// once.
        /// </summary>
        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(ControlTemplate), typeof(BasePopupPage), defaultValue: default(ControlTemplate), defaultBindingMode: BindingMode.OneWay, propertyChanged: ContentTemplatePropertyChanged);

        private static void ContentTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is BasePopupPage x)
            {
                x.ChangedContentTemplate();
            }
        }

        #endregion PROPERTIES

        #region UI

        /// <summary>
        /// Assigns and raises PropertyChanged only when the values differ by Equals, checked from
        /// whichever side is non-null, so null to null raises nothing. Example: previous "a" and
        /// value "a" change nothing; previous null and value "b" store "b" and notify. The property
        /// name defaults to the calling member's name.
        /// </summary>
        protected void ChangeObservableProperty<T>(ref T previous, T value, [CallerMemberName] string propertyName = null)
        {
            if ((value != null && !value.Equals(previous)) || (previous != null && !previous.Equals(value)))
            {
                previous = value;
                OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// App-wide resource dictionary; reading it needs TcApp.Current to be set, or it throws.
        /// </summary>
        protected ResourceDictionary AppResources => TcApp.Current.Resources;

        /// <summary>
        /// The new child is tracked only when a ControlTemplate (not ContentTemplate) is set, and
        /// it then receives the page's BindingContext.
        /// </summary>
        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (ControlTemplate != null)
            {
                SetChild(child);
            }
        }

        /// <summary>
        /// Clears the tracked child whichever element was removed, resetting its BindingContext to
        /// null.
        /// </summary>
        protected override void OnChildRemoved(Element child)
        {
            base.OnChildRemoved(child);
            SetChild(null);
        }

        /// <summary>
        /// Passing the tracked child again pushes the new page BindingContext down to it.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SetChild(_child);
        }

        /// <summary>
        /// A previously tracked, different child loses its BindingContext before the new one takes
        /// the page's; passing the same child only refreshes its context, and null only detaches.
        /// </summary>
        private void SetChild(Element child)
        {
            if (_child != null && child != _child)
            {
                _child.BindingContext = null;
                _child = null;
            }

            _child = child;
            if (_child != null)
            {
                _child.BindingContext = BindingContext;
            }
        }

        /// <summary>
        /// A set command consumes the back press: it runs with BackButtonCommandParameter and true
        /// is returned, so base handling is skipped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (BackButtonCommand != null)
            {
                BackButtonCommand.Execute(BackButtonCommandParameter);
                return true;
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Public methods, not overrides, so they fire only when a caller invokes them; resume also
        /// fires the Show command, as appearing does.
        /// </summary>
        public void OnResume()
        {
            OnResumeCommand?.Execute(null);
            OnShowCommand?.Execute(null);
        }

        public void OnSleep()
        {
            OnSleepCommand?.Execute(null);
        }

        /// <summary>
        /// Order is Appearing, Show, then the first-show command, which is nulled so later
        /// appearings skip it; safe areas are re-read each time.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            OnAppearingCommand?.Execute(null);
            OnShowCommand?.Execute(null);
            OnFirtShowCommand?.Execute(null);
            OnFirtShowCommand = null;
            SetSafeArea();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            OnDisappearingCommand?.Execute(null);
        }

        /// <summary>
        /// Without an app, locator or DeviceService instance nothing is assigned and all three keep
        /// their last values, zero thickness by default. Example: top 44 and bottom 34 give
        /// SafeArea (0,44,0,34), TopSafeArea (0,44,0,0) and BottomSafeArea (0,0,0,34).
        /// </summary>
        private void SetSafeArea()
        {
            var device = TcApp.Current?.Locator?.GetInstance<DeviceService>();

            if (device != null)
            {
                SafeArea = new Thickness(0, device.TopSafeArea, 0, device.BottonSafeArea);
                TopSafeArea = new Thickness(0, SafeArea.Top, 0, 0);
                BottomSafeArea = new Thickness(0, 0, 0, SafeArea.Bottom);
            }
        }

        /// <summary>
        /// A null template leaves the current Content in place; created content that is not a View
        /// sets Content to null.
        /// </summary>
        protected virtual void ChangedContentTemplate()
        {
            if (ContentTemplate != null)
            {
                Content = ContentTemplate.CreateContent() as View;
            }
        }

        #endregion  UI
    }
}
