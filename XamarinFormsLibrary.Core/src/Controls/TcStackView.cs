/*
 * Subclasses StackLayout only to add six bindable properties (corner radius, border thickness and
 * colour, gradient direction and start and end colours), each with a default value and a CLR
 * wrapper. It holds no drawing or layout logic of its own: the values are only stored in and read
 * back from the bindable property system.
 */
using Xamarin.Forms;

namespace XamarinFormsLibrary.Controls
{
    public class TcStackView : StackLayout
    {
        #region Dependency Properties

        /// <summary>
        /// Each default value must match the declared type, because BindableProperty.Create rejects
        /// a mismatch; this is why the corner radius default is 0.0 as a double and the border
        /// thickness default is 0 as an int.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(TcStackView), 0.0);
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(TcStackView), 0);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(TcStackView), Color.White);
        public static readonly BindableProperty GradientDirectionProperty = BindableProperty.Create(nameof(GradientDirection), typeof(DirectionGradient), typeof(TcStackView), DirectionGradient.Horizontal);
        public static readonly BindableProperty GradientEndColorProperty = BindableProperty.Create(nameof(GradientEndColor), typeof(Color), typeof(TcStackView), Color.Default);
        public static readonly BindableProperty GradientStartColorProperty = BindableProperty.Create(nameof(GradientStartColor), typeof(Color), typeof(TcStackView), Color.Default);

        #endregion

        #region Properties

        /// <summary>
        /// The wrappers only pass through GetValue and SetValue, so bindings, styles and XAML
        /// attributes (such as CornerRadius="1" on BoxView in the switch) all reach the same stored
        /// value. The nameof argument in each Create call must keep matching its wrapper name for
        /// XAML to find the property.
        /// </summary>
        public double CornerRadius
        {
            get => this.GetValue<double>(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public int BorderThickness
        {
            get => this.GetValue<int>(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public Color BorderColor
        {
            get => this.GetValue<Color>(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public DirectionGradient GradientDirection
        {
            get => this.GetValue<DirectionGradient>(GradientDirectionProperty);
            set => SetValue(GradientDirectionProperty, value);
        }

        public Color GradientEndColor
        {
            get => this.GetValue<Color>(GradientEndColorProperty);
            set => SetValue(GradientEndColorProperty, value);
        }

        public Color GradientStartColor
        {
            get => this.GetValue<Color>(GradientStartColorProperty);
            set => SetValue(GradientStartColorProperty, value);
        }

        #endregion
    }
}
