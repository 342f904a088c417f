/*
 * Picks a DataTemplate for each item. The item is first converted if Converter is set. Templates
 * is then scanned in order, and the first entry whose Key matches wins; otherwise DefaultTemplate
 * is used. Compare uses Collate when it is set, Equals for same-type pairs, and otherwise
 * CompareWithDataBasic, which parses the key's text to the value's type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using XamarinFormsLibrary.Converters;
using XamarinFormsLibrary.Extensions;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Controls
{
    public class KeyValueDataTemplateSelector : DataTemplateSelector
    {
        public List<EnumTemplateItem> Templates { get; set; } = new List<EnumTemplateItem>();
        public DataTemplate DefaultTemplate { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public IValueCompare Collate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The item's own runtime type is passed as the target type, and the container stands
            // in as the parameter when ConverterParameter is null.
            var value = Converter != null ? Converter.Convert(item, item?.GetType(), ConverterParameter ?? container, CultureInfo.CurrentCulture) : item;
            var template = Templates.FirstOrDefault(val => Compare(value, val.Key));
            
            if (template != null)
            {
                return template.Template;
            }
            return DefaultTemplate;
        }

        protected virtual bool Compare(object val1, object val2)
        {
            // A null value or key never matches, so a null item falls through to DefaultTemplate.
            if (val1 is null || val2 is null)
            {
                return false;
            }
            if(Collate != null)
            {
                return Collate.Compare(val1, val2);
            }
            if (val1.IsSameType(val2))
            {
                return val1.Equals(val2);
            }

            return CompareWithDataBasic(val1, val2);
        }

        protected virtual bool CompareWithDataBasic(object val1, object val2)
        {
            // The key's text is parsed to the value's type. For example, the int value 3 with key
            // "3" parses to 3 and matches. A key that cannot be parsed falls through to the final
            // Equals, which is false for an int against a string.
            var strVal = val2.ToString();
            if (val1 is Enum enumVal)
            {
                return EnumToBooleanConverter.Convert(enumVal, strVal);
            }
            if (val1 is bool boolVal && bool.TryParse(strVal, out var boolParse))
            {
                return boolVal.Equals(boolParse);
            }
            if (val1 is int intVal && int.TryParse(strVal, out var intParse))
            {
                return intVal.Equals(intParse);
            }
            if (val1 is double doubleVal && double.TryParse(strVal, out var doubleParse))
            {
                return doubleVal.Equals(doubleParse);
            }
            if (val1 is float floatVal && float.TryParse(strVal, out var floatParse))
            {
                return floatVal.Equals(floatParse);
            }
            if (val1 is string strVal1)
            {
                return strVal1.Equals(strVal);
            }
            return val1.Equals(val2);
        }
    }
}
