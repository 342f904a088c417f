/*
 * Binding converter that turns an int into a Style from the application resources, picking one of
 * two style names by whether the int equals a given value.
 */
using System;
using System.Globalization;
using XamarinFormsLibrary.Extensions;
using Xamarin.Forms;
using elbero.Core.Models;

namespace elbero.Core.Converters
{
	public class NumToStyleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter,	CultureInfo culture)
		{
			if (value is int intValue)
			{
				string[] parameters = Convert(parameter as string);
				return Compare(intValue, parameters);
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		private string[] Convert(string str)
		{
			if (!str.IsNullOrEmpty()) return str.Split('|');
			return null;
		}

		private Style Compare(int value, string[] parameters)
		{
            Style result = null;
            ResourceDictionary dictionary = Application.Current.Resources;

			// Yields null unless the parameter splits into exactly three parts and the chosen key
			// exists in the resources.
			if (dictionary != null && parameters != null && parameters.Length == 3)
			{
				string match = parameters[0];
				// Parameter reads "match|styleIfEqual|styleOtherwise" and compares as text; with
				// "3|A|B", value 3 gives A and 5 gives B.
				string styleName = parameters[match.Equals(value.ToString()) ? 1 : 2];

				if (dictionary.ContainsKey(styleName))
				{
					result = dictionary[styleName] as Style;
				}
			}
			return result;
		}
	}
}
