/*
 * Resolves a translation key, given as markup content, to text through a static localization
 * service, then optionally turns that text into an int, double or float. ProvideValue looks the
 * key up and logs a line when the service is unset or the key yields empty text. It then hands the
 * result to Convert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Services;

namespace XamarinFormsLibrary.i18n
{
    [ContentProperty("Text")]
    public class StringExtension : IMarkupExtension
    {
        /// <summary>
        /// Must be assigned before any markup using this extension is parsed; while it is null,
        /// every lookup logs an error and returns null.
        /// </summary>
        public static ILocalizableService CurrentLocalize { get; set; }

        public string Text { get; set; }

        public StringConvert ConvertTo { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var value = default(string);

            if (CurrentLocalize != null && !Text.IsNullOrEmpty())
            {
                value = CurrentLocalize.Get(Text);

                if (value.IsNullOrEmpty())
                    LogService.WriteLine("ERR no se ha podido encontrar el texto de la clave " + Text);
            }
            else
            {
                LogService.WriteLine("ERR no existe LocalizableService.");
            }

            return Convert(value, ConvertTo);
        }

        private static object Convert(string val, StringConvert convert)
        {
            var tryVal = (object)val;

            // Each parse uses the current culture. A failed parse keeps the original string, so
            // "abc" with Int returns "abc" rather than 0.
            switch (convert)
            {
                case StringConvert.Int:
                    if (int.TryParse(val, out var intVal))
                        tryVal = intVal;

                    break;

                case StringConvert.Double:
                    if (double.TryParse(val, out var doubleVal))
                        tryVal = doubleVal;

                    break;

                case StringConvert.Float:
                    if (float.TryParse(val, out var floatVal))
                        tryVal = floatVal;

                    break;

                default:
                    tryVal = val;
                    break;
            }

            return tryVal;
        }
    }
}
