/*
 * Holds a circular progress's settings as bindable properties for a renderer to read, and shows
 * its text through one inner label. Text and TextSize reach that label through their change
 * callbacks, and TextColor is read from and written to the label itself. BackColor and ForeColor
 * are plain properties, so they raise no change notice and cannot be bound.
 */
using Xamarin.Forms;

namespace elbero.Core.CustomRenderer
{
    /// <summary>
    /// Circular progress from Minimun to Maximun at Value, with Text in its middle. The text is a
    /// plain label; the ring (BackColor, ForeColor, BarHeight, AnimationDuration) is left to a
    /// platform renderer, and without one only the text shows.
    /// </summary>
    public class CustomCircleProgress : ContentView
    {
        /// <summary>
        /// Maximun and Minimun both default to 0, and none of these three properties has validation
        /// or coercion, so Value can fall outside Minimun..Maximun and Maximun can be set below
        /// Minimun.
        /// </summary>
        public static readonly BindableProperty MaximunProperty = BindableProperty.Create(nameof(Maximun), typeof(int), typeof(CustomCircleProgress), 0);
        public static readonly BindableProperty MinimunProperty = BindableProperty.Create(nameof(Minimun), typeof(int), typeof(CustomCircleProgress), 0);
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(int), typeof(CustomCircleProgress), 0);
        public static readonly BindableProperty BarHeightProperty = BindableProperty.Create(nameof(BarHeight), typeof(double), typeof(CustomCircleProgress), 0d);
        public static readonly BindableProperty AnimationDurationProperty = BindableProperty.Create(nameof(AnimationDuration), typeof(int), typeof(CustomCircleProgress), 0);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomCircleProgress), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomCircleProgress)bindable)._label.Text = (string)newValue);
        /// <summary>
        /// The callback runs only when the value changes, so while TextSize stays at its default 0
        /// the label keeps its own default font size; setting TextSize to 20 makes the label's
        /// FontSize 20.
        /// </summary>
        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(int), typeof(CustomCircleProgress), 0,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomCircleProgress)bindable)._label.FontSize = (int)newValue);

        /// <summary>
        /// Created by the field initializer, so it already exists when the constructor makes it the
        /// Content.
        /// </summary>
        readonly Label _label = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

        public CustomCircleProgress()
        {
            Content = _label;
        }

        public int Maximun { get => (int)GetValue(MaximunProperty); set => SetValue(MaximunProperty, value); }
        public int Minimun { get => (int)GetValue(MinimunProperty); set => SetValue(MinimunProperty, value); }
        public int Value { get => (int)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double BarHeight { get => (double)GetValue(BarHeightProperty); set => SetValue(BarHeightProperty, value); }
        public int AnimationDuration { get => (int)GetValue(AnimationDurationProperty); set => SetValue(AnimationDurationProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public int TextSize { get => (int)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        /// <summary>
        /// Not a bindable property: the colour is kept only on the label, so it cannot be bound or
        /// set by a style on this view.
        /// </summary>
        public Color TextColor { get => _label.TextColor; set => _label.TextColor = value; }
    }
}
