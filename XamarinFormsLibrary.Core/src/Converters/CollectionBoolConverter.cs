/*
 * Joins several values, each read as a bool, into one: the parameter "Or" asks for any of them,
 * anything else ("And") for all of them.
 */
using System;
using System.Globalization;
using System.Linq;
using XamarinFormsLibrary.Markups;

namespace XamarinFormsLibrary.Converters
{
    public class CollectionBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var bools = (values ?? new object[0]).Select(ValueToBooleanConverter.IsTrue);
            return "Or".Equals(parameter) ? bools.Any(b => b) : bools.All(b => b);
        }
    }
}
