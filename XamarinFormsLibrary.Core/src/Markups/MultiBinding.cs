/*
 * Markup for a binding over several values: the values of Bindings go through Converter, with
 * ConverterParameter, into the target property. It hands the work on to Forms' own MultiBinding,
 * with the library's IMultiValueConverter wrapped into Forms' converter contract.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace XamarinFormsLibrary.Markups
{
    [ContentProperty(nameof(Bindings))]
    public class MultiBinding : IMarkupExtension<BindingBase>
    {
        public IList<BindingBase> Bindings { get; } = new List<BindingBase>();

        public IMultiValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Xamarin.Forms.MultiBinding
            {
                Converter = Converter == null ? null : new FormsConverter(Converter),
                ConverterParameter = ConverterParameter
            };
            foreach (var item in Bindings)
                binding.Bindings.Add(item);
            return binding;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        class FormsConverter : Xamarin.Forms.IMultiValueConverter
        {
            readonly IMultiValueConverter _converter;

            public FormsConverter(IMultiValueConverter converter)
            {
                _converter = converter;
            }

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
                => _converter.Convert(values, targetType, parameter, culture);

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
                => throw new NotSupportedException();
        }
    }
}
