/*
 * Toggles a switch by sliding a thumb (TrackView) left or right. A tap, or any set of IsToggled,
 * goes through AnimateChangeIsToggled. That method stores the new IsToggled value, animates the
 * thumb for 200 ms, pins it with proportional bounds, then raises Toggled and executes
 * ToggledCommand. Every visual property, and IsToggled itself, is registered with
 * TcSwitchViewChanged, so any change recolours BoxView and resets the label through
 * ActualizeControl. The _isToggling flag and the value == IsToggled check keep the nested
 * IsToggled set inside the animation from starting a second animation; a value set meanwhile
 * (by a binding or a Toggled handler) is slid to once the animation ends.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinFormsLibrary.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TcSwitchView : AbsoluteLayout
    {
        public static readonly BindableProperty ColorOnProperty = BindableProperty.Create(nameof(ColorOn), typeof(Color), typeof(TcSwitchView), Color.FromHex("#55a5f0"), BindingMode.TwoWay, null, TcSwitchViewChanged);
        public static readonly BindableProperty ColorOffProperty = BindableProperty.Create(nameof(ColorOff), typeof(Color), typeof(TcSwitchView), Color.FromHex("#b5b5b5"), BindingMode.TwoWay, null, TcSwitchViewChanged);
        public static readonly BindableProperty TextOnProperty = BindableProperty.Create(nameof(TextOn), typeof(string), typeof(TcSwitchView), "ON", BindingMode.TwoWay, null, TcSwitchViewChanged);
        public static readonly BindableProperty TextOffProperty = BindableProperty.Create(nameof(TextOff), typeof(string), typeof(TcSwitchView), "OFF", BindingMode.TwoWay, null, TcSwitchViewChanged);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TcSwitchView), Color.White, BindingMode.TwoWay, null, TcSwitchViewChanged);
        /// <summary>
        /// Has no change callback, because it is only read when a toggle animation finishes, with
        /// IsToggled passed as the command parameter.
        /// </summary>
        public static readonly BindableProperty ToggledCommandProperty = BindableProperty.Create(nameof(ToggledCommand), typeof(ICommand), typeof(TcSwitchView), null);
        /// <summary>
        /// Registered with both a changing callback, which starts the animation, and a changed
        /// callback, which refreshes colours and text.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(TcSwitchView), false, BindingMode.TwoWay, null, TcSwitchViewChanged, IsToggledPropertyChanging);

        /// <summary>
        /// True from just before IsToggled is set until after the command has run, so taps during
        /// the 200 ms slide return early.
        /// </summary>
        private bool _isToggling;

        public Color ColorOn
        {
            get => this.GetValue<Color>(ColorOnProperty);
            set => SetValue(ColorOnProperty, value);
        }

        public Color ColorOff
        {
            get => this.GetValue<Color>(ColorOffProperty);
            set => SetValue(ColorOffProperty, value);
        }

        public string TextOn
        {
            get => this.GetValue<string>(TextOnProperty);
            set => SetValue(TextOnProperty, value);
        }

        public string TextOff
        {
            get => this.GetValue<string>(TextOffProperty);
            set => SetValue(TextOffProperty, value);
        }

        public Color TextColor
        {
            get => this.GetValue<Color>(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public ICommand ToggledCommand
        {
            get => this.GetValue<ICommand>(ToggledCommandProperty);
            set => SetValue(ToggledCommandProperty, value);
        }

        public bool IsToggled
        {
            get => this.GetValue<bool>(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }

        /// <summary>
        /// Runs before the new value is stored, so IsToggled still holds the old value here and a
        /// real change passes the equality check in AnimateChangeIsToggled.
        /// </summary>
        private static void IsToggledPropertyChanging(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcSwitchView view && newValue is bool value)
            {
                view.AnimateChangeIsToggled(value);
            }
        }
        private static void TcSwitchViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TcSwitchView tcSwitch)
            {
                tcSwitch.ActualizeControl();
            }
        }

        public event EventHandler<ToggledEventArgs> Toggled;

        public TcSwitchView()
        {
            InitializeComponent();

            // Runs after InitializeComponent because BoxView and LabelView exist only from then
            // on. It also applies the default colours and text, which no change callback has drawn
            // yet.
            ActualizeControl();
        }

        private async void AnimateChangeIsToggled(bool value, bool stored = false)
        {
            if (_isToggling || (value == IsToggled && !stored))
            {
                return;
            }

            _isToggling = true;

            IsToggled = value;

            var rect = TrackView.Bounds;

            // With a width of 88 and padding of 2, the on position gives X = 44 + 2 = 46 and the
            // off position gives X = 2. Padding.Right is used in both cases.
            rect.X = (value ? (this.Bounds.Width / 2) + this.Padding.Right : this.Padding.Right);

            await TrackView.LayoutTo(rect, 200, Easing.CubicInOut);

            // Replaces the absolute animated rectangle with proportional bounds (X of 1 is the
            // right side, 0 is the left), so later layout passes keep the thumb on the correct
            // side.
            SetLayoutBounds(TrackView, new Rectangle(value ? 1 : 0, 1, 0.478, 1));

            Toggled?.Invoke(this, new ToggledEventArgs(IsToggled));

            ToggledCommand?.Execute(IsToggled);

            // Cleared only after the handlers have run, so a tap from inside a Toggled handler is
            // also ignored.
            _isToggling = false;

            // IsToggled set during the slide was stored without moving the thumb.
            if (IsToggled != value)
            {
                AnimateChangeIsToggled(IsToggled, true);
            }
        }

        /// <summary>
        /// Only the colour and text depend on IsToggled; the text colour is the same in both
        /// states.
        /// </summary>
        private void ActualizeControl()
        {
            BoxView.BackgroundColor = IsToggled
                ? ColorOn
                : ColorOff;

            LabelView.Text = IsToggled
                ? TextOn
                : TextOff;

            LabelView.TextColor = TextColor;
        }

        /// <summary>
        /// Wired to the TapGestureRecognizer in the XAML. The async call is not awaited.
        /// </summary>
        void SwitchTapped(object sender, EventArgs e)
        {
            AnimateChangeIsToggled(!IsToggled);
        }
    }
}
