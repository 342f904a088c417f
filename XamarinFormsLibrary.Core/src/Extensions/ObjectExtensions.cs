/*
 * Null-safe helpers on plain values the library and the app call: strings, casts, collections,
 * dates and doubles.
 */
using System;
using System.Collections;
using System.Globalization;

namespace XamarinFormsLibrary.Extensions
{
    public static class ObjectExtensions
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        /// <summary>
        /// The value as T, or defaultValue when it is null or of another type.
        /// </summary>
        public static T Convert<T>(this object value, T defaultValue = default(T))
            => value is T result ? result : defaultValue;

        /// <summary>
        /// Two nulls count as the same type; a null and a value do not.
        /// </summary>
        public static bool IsSameType(this object value, object other)
            => value == null || other == null ? value == other : value.GetType() == other.GetType();

        public static bool HasElements(this IEnumerable list) => list != null && list.GetEnumerator().MoveNext();

        public static bool IsNullOrNotElements(this IEnumerable list) => !list.HasElements();

        /// <summary>
        /// The date written in format, or null when the text does not match it.
        /// </summary>
        public static DateTime? ToDateTime(this string value, string format)
            => DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                ? date : (DateTime?)null;

        public static bool IsEqual(this double value, double other) => Math.Abs(value - other) < double.Epsilon;

        public static bool IsZero(this double value) => value.IsEqual(0);

        /// <summary>
        /// Runs the action only when there is a value.
        /// </summary>
        public static void RunSafe<T>(this T value, Action<T> action) where T : class
        {
            if (value != null)
                action?.Invoke(value);
        }
    }
}
