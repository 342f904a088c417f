/*
 * Content page base that exposes page lifecycle events and the hardware back button as bindable
 * commands, along with navigation-bar styling, read-only safe-area thicknesses and a swappable
 * content template. OnAppearing runs the appearing, show and first-show commands, then clears the
 * first-show command. OnResume and OnSleep are public and TcApp calls them on the current page.
 * Safe-area thicknesses come from the DeviceService in TcApp.Current's locator and are set once
 * per page, while SafeArea is still zero. Under a ControlTemplate, the child added last is
 * tracked, and the page's binding context is copied to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using XamarinFormsLibrary.Controls;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Services;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace XamarinFormsLibrary.Pages
{
    public class BasePage : ContentPage
    {
        /// <summary>
        /// Every property here is OneWay. The command properties default to null, and the lifecycle
        /// overrides skip a null command.
        /// </summary>
        public static readonly BindableProperty BackButtonCommandProperty = BindableProperty.Create("BackButtonCommand", typeof(ICommand), typeof(BasePage), default(ICommand), BindingMode.OneWay);
        public static readonly BindableProperty BackButtonCommandParameterProperty = BindableProperty.Create("BackButtonCommandParameter", typeof(object), typeof(BasePage), default(object), BindingMode.OneWay);
        public static readonly BindableProperty OnResumeCommandProperty = BindableProperty.Create("OnResumeCommand", typeof(ICommand), typeof(BasePage), default(ICommand), BindingMode.OneWay);
        public static readonly BindableProperty OnSleepCommandProperty = BindableProperty.Create("OnSleepCommand", typeof(ICommand), typeof(BasePage), default(ICommand), BindingMode.OneWay);
        public static readonly BindableProperty OnAppearingCommandProperty = BindableProperty.Create("OnAppearingCommand", typeof(ICommand), typeof(BasePage), default(ICommand), BindingMode.OneWay);
        public static readonly BindableProperty OnDisappearingCommandProperty = BindableProperty.Create("OnDisappearingCommand", typeof(ICommand), typeof(BasePage), default(ICommand), BindingMode.OneWay);
        public static readonly BindableProperty OnShowCommandProperty = BindableProperty.Create("OnShowCommand", typeof(ICommand), typeof(BasePage), default(ICommand), BindingMode.OneWay);
        /// <summary>
        /// A change is pushed into NavigationPage's title icon for this page by
        /// TitleIconPropertyChanged.
        /// </summary>
        public static readonly BindableProperty TitleIconProperty = BindableProperty.Create("TitleIcon", typeof(ImageSource), typeof(BasePage), default(ImageSource), BindingMode.OneWay, propertyChanged: TitleIconPropertyChanged);
        public static readonly BindableProperty GradientColorsNavigationBarProperty = BindableProperty.Create("GradientColorsNavigationBar", typeof(IEnumerable<Xamarin.Forms.Color>), typeof(BasePage), default(IEnumerable<Xamarin.Forms.Color>), BindingMode.OneWay);
        public static readonly BindableProperty GradientDirectionNavigationBarProperty = BindableProperty.Create("GradientDirectionNavigationBar", typeof(GradientDirection), typeof(BasePage), GradientDirection.TopToBottom, BindingMode.OneWay);
        public static readonly BindableProperty ImageBackgroundNavigationBarProperty = BindableProperty.Create("ImageBackgroundNavigationBar", typeof(ImageSource), typeof(BasePage), default(ImageSource), BindingMode.OneWay);
        /// <summary>
        /// Run at most once per assignment, because OnAppearing executes it and then sets the
        /// property to null.
        /// </summary>
        public static readonly BindableProperty OnFirtShowCommandProperty = BindableProperty.Create("OnFirtShowCommand", typeof(ICommand), typeof(BasePage), default(ICommand), BindingMode.OneWay);
        /// <summary>
        /// Read-only to outside code: only SetSafeArea writes these, through the private setters
        /// and their keys.
        /// </summary>
        public static readonly BindablePropertyKey TopSafeAreaPropertyKey = BindableProperty.CreateReadOnly("TopSafeArea", typeof(Xamarin.Forms.Thickness), typeof(BasePage), default(Xamarin.Forms.Thickness), BindingMode.OneWay);
        public static readonly BindableProperty TopSafeAreaProperty = TopSafeAreaPropertyKey.BindableProperty;
        public static readonly BindablePropertyKey BottomSafeAreaPropertyKey = BindableProperty.CreateReadOnly("BottomSafeArea", typeof(Xamarin.Forms.Thickness), typeof(BasePage), default(Xamarin.Forms.Thickness), BindingMode.OneWay);
        public static readonly BindableProperty BottomSafeAreaProperty = BottomSafeAreaPropertyKey.BindableProperty;
        public static readonly BindablePropertyKey SafeAreaPropertyKey = BindableProperty.CreateReadOnly("SafeArea", typeof(Xamarin.Forms.Thickness), typeof(BasePage), default(Xamarin.Forms.Thickness), BindingMode.OneWay);
        public static readonly BindableProperty SafeAreaProperty = SafeAreaPropertyKey.BindableProperty;
        /// <summary>
        /// Setting a template rebuilds Content at once through the virtual ChangedContentTemplate.
        /// </summary>
        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create("ContentTemplate", typeof(ControlTemplate), typeof(BasePage), default(ControlTemplate), BindingMode.OneWay, propertyChanged: ContentTemplatePropertyChanged);

        public ICommand BackButtonCommand
        {
            get
            {
                return this.GetValue<ICommand>(BackButtonCommandProperty);
            }
            set
            {
                SetValue(BackButtonCommandProperty, value);
            }
        }

        public object BackButtonCommandParameter
        {
            get
            {
                return this.GetValue<object>(BackButtonCommandParameterProperty);
            }
            set
            {
                SetValue(BackButtonCommandParameterProperty, value);
            }
        }

        public ICommand OnResumeCommand
        {
            get
            {
                return this.GetValue<ICommand>(OnResumeCommandProperty);
            }
            set
            {
                SetValue(OnResumeCommandProperty, value);
            }
        }

        public ICommand OnSleepCommand
        {
            get
            {
                return this.GetValue<ICommand>(OnSleepCommandProperty);
            }
            set
            {
                SetValue(OnSleepCommandProperty, value);
            }
        }

        public ICommand OnAppearingCommand
        {
            get
            {
                return this.GetValue<ICommand>(OnAppearingCommandProperty);
            }
            set
            {
                SetValue(OnAppearingCommandProperty, value);
            }
        }

        public ICommand OnDisappearingCommand
        {
            get
            {
                return this.GetValue<ICommand>(OnDisappearingCommandProperty);
            }
            set
            {
                SetValue(OnDisappearingCommandProperty, value);
            }
        }

        public ICommand OnShowCommand
        {
            get
            {
                return this.GetValue<ICommand>(OnShowCommandProperty);
            }
            set
            {
                SetValue(OnShowCommandProperty, value);
            }
        }

        public Xamarin.Forms.ImageSource TitleIcon
        {
            get
            {
                return this.GetValue<ImageSource>(TitleIconProperty);
            }
            set
            {
                SetValue(TitleIconProperty, value);
            }
        }

        static void TitleIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is BasePage basePage)
            {
                // A failure while setting the icon is logged with the page type rather than thrown
                // out of the property change.
                try
                {
                    NavigationPage.SetTitleIconImageSource(basePage, basePage.TitleIcon);
                }
                catch (Exception ex)
                {
                    LogService.WriteLine(string.Format("Not set TitleIcon-> {0}; err-> {1}", basePage?.GetType()?.ToString(), ex));
                }
            }
        }

        public IEnumerable<Xamarin.Forms.Color> GradientColorsNavigationBar
        {
            get
            {
                return this.GetValue<IEnumerable<Xamarin.Forms.Color>>(GradientColorsNavigationBarProperty);
            }
            set
            {
                SetValue(GradientColorsNavigationBarProperty, value);
            }
        }

        public GradientDirection GradientDirectionNavigationBar
        {
            get
            {
                return this.GetValue<GradientDirection>(GradientDirectionNavigationBarProperty);
            }
            set
            {
                SetValue(GradientDirectionNavigationBarProperty, value);
            }
        }

        public Xamarin.Forms.ImageSource ImageBackgroundNavigationBar
        {
            get
            {
                return this.GetValue<ImageSource>(ImageBackgroundNavigationBarProperty);
            }
            set
            {
                SetValue(ImageBackgroundNavigationBarProperty, value);
            }
        }

        public ICommand OnFirtShowCommand
        {
            get
            {
                return this.GetValue<ICommand>(OnFirtShowCommandProperty);
            }
            set
            {
                SetValue(OnFirtShowCommandProperty, value);
            }
        }


        public Xamarin.Forms.Thickness TopSafeArea
        {
            get { return this.GetValue<Thickness>(TopSafeAreaProperty); }
            private set { SetValue(TopSafeAreaPropertyKey, value); }
        }

        public Xamarin.Forms.Thickness BottomSafeArea
        {
            get { return this.GetValue<Thickness>(BottomSafeAreaProperty); }
            private set { SetValue(BottomSafeAreaPropertyKey, value); }
        }

        public Xamarin.Forms.Thickness SafeArea
        {
            get { return this.GetValue<Thickness>(SafeAreaProperty); }
            private set { SetValue(SafeAreaPropertyKey, value); }
        }

        public Xamarin.Forms.ControlTemplate ContentTemplate
        {
            get { return this.GetValue<ControlTemplate>(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        /// <summary>
        /// Setting the same template again does not reach here, because Xamarin.Forms raises
        /// property changes only when the value differs.
        /// </summary>
        static void ContentTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is BasePage basePage)
            {
                basePage.ChangedContentTemplate();
            }
        }

        /// <summary>
        /// TcApp.Current must be a TcApp when a dictionary is passed, because AppResources reads
        /// its Resources.
        /// </summary>
        public BasePage(ResourceDictionary current = null)
        {
            if (current != null)
                AppResources.ReplaceResources(current, true);

            // Does nothing if the app, its locator or the DeviceService is not available yet;
            // OnAppearing calls it again, so the insets can still be filled later.
            SetSafeArea();

        }

        /// <summary>
        /// For an int, 3 replacing 3 returns early, while 4 replacing 3 stores 4 and raises
        /// OnPropertyChanged with the calling member's name.
        /// </summary>
        protected void ChangeObservableProperty<T>(ref T previous, T value, [CallerMemberName] string propertyName = null)
        {
            if ((value != null && value.Equals(previous)) ||
                     (previous != null && previous.Equals(value)))
                return;

            previous = value;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// TcApp.Current uses an as-cast, so in an app that is not a TcApp this reads Resources
        /// from null and throws.
        /// </summary>
        protected ResourceDictionary AppResources
        {
            get { return TcApp.Current.Resources; }
        }

        /// <summary>
        /// A bound command fully takes over the back button. CanExecute is not consulted, and
        /// returning true stops the default pop.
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

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Order is appearing, then show, then first-show. OnShowCommand also runs from
            // OnResume, so it fires both on appearance and when the app wakes.
            OnAppearingCommand?.Execute(null);
            OnShowCommand?.Execute(null);
            OnFirtShowCommand?.Execute(null);
            // Clearing the property keeps the first-show command from running on later
            // appearances.
            OnFirtShowCommand = null;

            SetSafeArea();
        }

        void SetSafeArea()
        {
            // Each link in the chain may be null; if any is, the insets stay at zero.
            var services = TcApp.Current?.Locator?.GetInstance<DeviceService>();

            if (services != null)
            {
                // Values are computed only while SafeArea is still the zero Thickness, so later
                // calls keep the first values. A device reporting zero insets gets the same zeros
                // recomputed on each call.
                if (default(Thickness).Equals(SafeArea))
                {
                    // With insets 44 and 34, SafeArea is (0, 44, 0, 34), TopSafeArea is (0, 44, 0,
                    // 0) and BottomSafeArea is (0, 0, 0, 34).
                    SafeArea = new Thickness(0, services.TopSafeArea, 0, services.BottonSafeArea);

                    TopSafeArea = new Thickness(0, SafeArea.Top, 0, 0);
                    BottomSafeArea = new Thickness(0, 0, 0, SafeArea.Bottom);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            OnDisappearingCommand?.Execute(null);
        }

        /// <summary>
        /// Runs the resume command and then the show command, but not the appearing command, which
        /// belongs to OnAppearing only.
        /// </summary>
        public void OnResume()
        {
            OnResumeCommand?.Execute(null);
            OnShowCommand?.Execute(null);
        }

        public void OnSleep()
        {
            // Called on the current page from TcApp.OnSleep; the disappearing command is not run
            // here.
            OnSleepCommand?.Execute(null);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            // This checks the page's ControlTemplate, not ContentTemplate. Each child added while
            // it is set replaces the previous tracked one, so the last one added is kept.
            if (ControlTemplate != null)
            { 
                _child = child;
            }
        }

        protected override void OnChildRemoved(Element child)
        {
            base.OnChildRemoved(child);
            // Any removal, not only of the tracked child, clears the tracked child's binding
            // context and ends tracking.
            if(_child!=null)
                _child.BindingContext = null;
            _child = null;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Keeps the tracked child's binding context equal to the page's each time the page's
            // context changes.
            if (_child != null)
                _child.BindingContext = BindingContext;
        }

        private Xamarin.Forms.Element _child;

        /// <summary>
        /// Subclasses may override this hook. A null template leaves Content unchanged, and a
        /// template whose content is not a View sets Content to null.
        /// </summary>
        protected virtual void ChangedContentTemplate()
        {
            if (ContentTemplate != null)
                Content = ContentTemplate.CreateContent() as Xamarin.Forms.View;
        }

    }
}
