/*
 * Contract for converting several bound values into one value for a target type.
 */
using System;
using System.Globalization;

namespace XamarinFormsLibrary.Markups
{
    // Markups
    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);
    }
}
