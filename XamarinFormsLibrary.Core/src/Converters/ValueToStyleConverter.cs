/*
 * Picks one of two application styles by a value: the parameter "StyleIfTrue|StyleIfFalse"
 * names them, and the value is read as a bool as ValueToBooleanConverter does. A missing key or a
 * parameter without two names gives null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Converters
{
    public class ValueToStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var names = (parameter as string)?.Split('|');
            if (names == null || names.Length != 2)
                return null;

            var key = names[ValueToBooleanConverter.IsTrue(value) ? 0 : 1];
            return Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var style)
                ? style as Style
                : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
