/*
 * Reads a value as a bool: null, false, an empty text, zero and an empty collection are false,
 * anything else is true. The parameter "Not" turns the result around.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Converters
{
    public class ValueToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = IsTrue(value);
            return "Not".Equals(parameter) ? !result : result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        internal static bool IsTrue(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool boolValue:
                    return boolValue;
                case string text:
                    return text.Length > 0;
                case IEnumerable collection:
                    return collection.GetEnumerator().MoveNext();
                case IConvertible number when !(value is Enum):
                    return System.Convert.ToDouble(number, CultureInfo.InvariantCulture) != 0;
                default:
                    return true;
            }
        }
    }
}
