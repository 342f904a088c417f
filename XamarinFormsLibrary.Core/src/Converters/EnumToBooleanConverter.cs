/*
 * True when an enum value is the one the parameter names. The parameter may carry the enum's
 * type in front, so "EstadoRespuesta.selected" and "selected" name the same value; a number
 * names the value with that number.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Converters
{
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum enumValue && Convert(enumValue, parameter?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public static bool Convert(Enum value, string parameter)
        {
            if (value == null || string.IsNullOrEmpty(parameter))
                return false;

            var name = parameter.Substring(parameter.LastIndexOf('.') + 1);

            if (int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
                return System.Convert.ToInt32(value, CultureInfo.InvariantCulture) == number;

            return value.ToString() == name;
        }
    }
}
