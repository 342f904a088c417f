/*
 * Implements the behaviour behind a tappable checkbox whose label and image reflect its Checked
 * state. Every display-related bindable property, and Checked itself, routes its changes to one
 * static refresh routine that rewrites the whole label and image from the current property values,
 * so each change re-applies every setting, not only the one that changed. A tap works out the new
 * value and writes it to Checked, which triggers the refresh. It then raises CheckedChanged and
 * executes CheckedCommand with a parameter that may be replaced and then converted.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using XamarinFormsLibrary.Extensions;

namespace XamarinFormsLibrary.Controls
{
    public partial class TcCheckBoxView
    {
        /// <summary>
        /// Two-way, so a tap that flips the value writes back to a bound source; its change
        /// callback refreshes the visuals, so the text and image also follow changes made from code
        /// or a binding.
        /// </summary>
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create(
                nameof(Checked), typeof(bool), typeof(TcCheckBoxView), false, BindingMode.TwoWay,
                propertyChanged: CheckedPropertyChangedDelegate);

        public static readonly BindableProperty CheckedTextProperty =
            BindableProperty.Create(nameof(CheckedText), typeof(string), typeof(TcCheckBoxView), string.Empty, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        public static readonly BindableProperty UncheckedTextProperty =
            BindableProperty.Create(nameof(UncheckedText), typeof(string), typeof(TcCheckBoxView), string.Empty, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        public static readonly BindableProperty DefaultTextProperty =
            BindableProperty.Create(nameof(DefaultText), typeof(string), typeof(TcCheckBoxView), string.Empty, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TcCheckBoxView), Color.Default, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        /// <summary>
        /// -1 is a sentinel that keeps the label's own font size during refresh.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TcCheckBoxView), (double)-1, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        public static readonly BindableProperty FontNameProperty =
            BindableProperty.Create(nameof(FontName), typeof(string), typeof(TcCheckBoxView), string.Empty, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        public static readonly BindableProperty CheckedImageProperty =
            BindableProperty.Create(nameof(CheckedImage), typeof(ImageSource), typeof(TcCheckBoxView), null, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        public static readonly BindableProperty UnCheckedImageProperty =
            BindableProperty.Create(nameof(UnCheckedImage), typeof(ImageSource), typeof(TcCheckBoxView), null, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        /// <summary>
        /// A zero width or height becomes -1 (no explicit size request) during refresh, so the
        /// default Size(0, 0) leaves the image to size itself.
        /// </summary>
        public static readonly BindableProperty SizeImageCheckProperty =
            BindableProperty.Create(nameof(SizeImageCheck), typeof(Size), typeof(TcCheckBoxView), new Size(0, 0), BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        /// <summary>
        /// The command, its parameter and the converter settings have no change callback because
        /// they are only read when a tap happens.
        /// </summary>
        public static readonly BindableProperty CheckedCommandProperty =
            BindableProperty.Create(nameof(CheckedCommand), typeof(ICommand), typeof(TcCheckBoxView), null, BindingMode.OneWay);

        public static readonly BindableProperty CheckedParameterCommandProperty =
            BindableProperty.Create(nameof(CheckedParameterCommand), typeof(object), typeof(TcCheckBoxView), null, BindingMode.OneWay);
        public static readonly BindableProperty ConverterCommandProperty =
            BindableProperty.Create(nameof(ConverterCommand), typeof(IValueConverter), typeof(TcCheckBoxView), null, BindingMode.OneWay);
        public static readonly BindableProperty ConverterParemeterCommandProperty =
            BindableProperty.Create(nameof(ConverterParemeterCommand), typeof(object), typeof(TcCheckBoxView), null, BindingMode.OneWay);


        /// <summary>
        /// When true (the default), a tap flips Checked; when false, a tap leaves Checked as it is
        /// but still raises the event and runs the command with the current value.
        /// </summary>
        public static readonly BindableProperty AutoChangeValueProperty =
             BindableProperty.Create(nameof(AutoChangeValue), typeof(bool), typeof(TcCheckBoxView), true, BindingMode.OneWay);

        public static readonly BindableProperty FormattedTextProperty =
            BindableProperty.Create(nameof(FormattedText), typeof(FormattedString), typeof(TcCheckBoxView), null, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);
        public static readonly BindableProperty TextAlignmentProperty =
                 BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(TcCheckBoxView), TextAlignment.Start, BindingMode.OneWay, propertyChanged: UIPropertyChangedDelegate);

        /// <summary>
        /// Raised only from a tap, after Checked has been updated; setting Checked from code or a
        /// binding does not raise it.
        /// </summary>
        public event EventHandler<bool> CheckedChanged;

        public TcCheckBoxView()
        {
            InitializeComponent();



            // Property-changed callbacks run only when a value changes, so this applies the
            // default values to the label and image once; the refresh ignores its old and new
            // values, so nulls are passed.
            UIPropertyChangedDelegate(this, null, null);
        }


        #region <PublicProperties>
        public bool Checked
        {
            get => this.GetValue<bool>(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }

        public string CheckedText
        {
            get => this.GetValue<string>(CheckedTextProperty);
            set => SetValue(CheckedTextProperty, value);
        }

        public string UncheckedText
        {
            get => this.GetValue<string>(UncheckedTextProperty);
            set => SetValue(UncheckedTextProperty, value);
        }

        public string DefaultText
        {
            get => this.GetValue<string>(DefaultTextProperty);
            set => SetValue(DefaultTextProperty, value);
        }

        public Color TextColor
        {
            get => this.GetValue<Color>(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public double FontSize
        {
            get => this.GetValue<double>(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public string FontName
        {
            get => (string)GetValue(FontNameProperty);
            set => SetValue(FontNameProperty, value);
        }

        public ImageSource CheckedImage
        {
            get => this.GetValue<ImageSource>(CheckedImageProperty);
            set => SetValue(CheckedImageProperty, value);
        }

        public ImageSource UnCheckedImage
        {
            get => this.GetValue<ImageSource>(UnCheckedImageProperty);
            set => SetValue(UnCheckedImageProperty, value);
        }

        public Size SizeImageCheck
        {
            get => this.GetValue<Size>(SizeImageCheckProperty);
            set => SetValue(SizeImageCheckProperty, value);
        }

        public ICommand CheckedCommand
        {
            get => this.GetValue<ICommand>(CheckedCommandProperty);
            set => SetValue(CheckedCommandProperty, value);
        }

        public object CheckedParameterCommand
        {
            get => this.GetValue<object>(CheckedParameterCommandProperty);
            set => SetValue(CheckedParameterCommandProperty, value);
        }

        public IValueConverter ConverterCommand
        {
            get => this.GetValue<IValueConverter>(ConverterCommandProperty);
            set => SetValue(ConverterCommandProperty, value);
        }
        public object ConverterParemeterCommand
        {
            get => this.GetValue<object>(ConverterParemeterCommandProperty);
            set => SetValue(ConverterParemeterCommandProperty, value);
        }

        public bool AutoChangeValue
        {
            get => this.GetValue<bool>(AutoChangeValueProperty);
            set => SetValue(AutoChangeValueProperty, value);
        }

        public FormattedString FormattedText
        {
            get => this.GetValue<FormattedString>(FormattedTextProperty);
            set => SetValue(FormattedTextProperty, value);
        }
        public TextAlignment TextAlignment
        {
            get => this.GetValue<TextAlignment>(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }
        #endregion
        #region <PrivateProperty>
        /// <summary>
        /// Picks the text for the current state and falls back to DefaultText when IsNullOrEmpty
        /// reports that state's text as empty; for example, Checked false, UncheckedText empty and
        /// DefaultText "Accept" give "Accept".
        /// </summary>
        private string Text => Checked ? CheckedText.IsNullOrEmpty() ? DefaultText : CheckedText :
            UncheckedText.IsNullOrEmpty() ? DefaultText : UncheckedText;
        #endregion
        #region <Delegados>
        private void Handle_Tapped(object sender, EventArgs e)
        {
            // With AutoChangeValue false, the current value is passed, so Checked stays the same
            // and only the notification and the command run.
            ChangeValueAndRunDelegateAndCommand(this, AutoChangeValue ? !Checked : Checked);
        }

        private static void UIPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            // Static callbacks receive any BindableObject; anything other than this control is
            // ignored.
            if (!(bindable is TcCheckBoxView checkBox))
                return;

            checkBox.TextLabel.Text = checkBox.Text;
            checkBox.TextLabel.TextColor = checkBox.TextColor;
            // Example: FontSize left at the default -1 keeps the label's current size, while
            // FontSize 14 sets 14.
            checkBox.TextLabel.FontSize = checkBox.FontSize.IsEqual(-1) ? checkBox.TextLabel.FontSize : checkBox.FontSize;
            // A null FontName keeps the label's current font family.
            checkBox.TextLabel.FontFamily = checkBox.FontName ?? checkBox.TextLabel.FontFamily;
            checkBox.TextLabel.FormattedText = checkBox.FormattedText;
            checkBox.TextLabel.HorizontalTextAlignment = checkBox.TextAlignment;
            // A zero dimension becomes -1 so the image sizes itself; for example, Size(24, 0)
            // requests height -1 and width 24.
            checkBox.ImageCheck.HeightRequest = checkBox.SizeImageCheck.Height.IsZero() ? -1 : checkBox.SizeImageCheck.Height;
            checkBox.ImageCheck.WidthRequest = checkBox.SizeImageCheck.Width.IsZero() ? -1 : checkBox.SizeImageCheck.Width;
            // The image depends on Checked, which is why a change to Checked has to run this
            // refresh as well.
            checkBox.ImageCheck.Source = checkBox.Checked ? checkBox.CheckedImage : checkBox.UnCheckedImage;
        }

        private static void CheckedPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            // Checked changes need the same full refresh; passing nulls works because the refresh
            // ignores the old and new values.
            UIPropertyChangedDelegate(bindable, null, null);
        }

        private static void ChangeValueAndRunDelegateAndCommand(TcCheckBoxView checkBox, bool val)
        {
            // Writes only when the value differs, so a tap with AutoChangeValue false leaves the
            // bound value untouched; a real change runs the refresh and pushes the value through
            // the two-way binding.
            if (checkBox.Checked != val)
                checkBox.Checked = val;

            // Uses CheckedParameterCommand when it is set, and otherwise the boxed new value; with
            // no parameter, a tap to true gives true.
            var parameter = checkBox.CheckedParameterCommand ?? val;

            // The converter is called with target type object, the converter parameter and the
            // current culture; a null result keeps the unconverted parameter.
            parameter = checkBox.ConverterCommand?.Convert(parameter, typeof(object), checkBox.ConverterParemeterCommand, System.Globalization.CultureInfo.CurrentCulture) ?? parameter;
            
            // The event fires before the command and carries the state value, while the command
            // may receive a replaced or converted parameter instead.
            checkBox.CheckedChanged?.Invoke(checkBox, val);
            checkBox.CheckedCommand?.Execute(parameter);
        }
        #endregion

    }
}
