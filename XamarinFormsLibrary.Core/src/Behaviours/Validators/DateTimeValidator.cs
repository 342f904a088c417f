/*
 * Passes a value when the ToDateTime extension returns non-null for Format. When Nullable is set,
 * a value that IsNullOrEmpty accepts also passes.
 */
using System;
using XamarinFormsLibrary.Extensions;

namespace XamarinFormsLibrary.Behaviours.Validators
{
    public class DateTimeValidator : IValidator
    {
        public string Message { get; set; } = "This not Date.";
        public bool Nullable { get; set; }
        public string Format { get; set; } = "";

        public bool Check(string value)
        {
            if (Nullable && value.IsNullOrEmpty())
                return true;
            return value.ToDateTime(Format) !=  null;
        }
    }
}
