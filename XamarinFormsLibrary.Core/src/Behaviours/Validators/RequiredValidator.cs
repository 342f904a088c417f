/*
 * Fails null, empty or whitespace-only values, so "   " counts as missing.
 */
using System;

namespace XamarinFormsLibrary.Behaviours.Validators
{
    public class RequiredValidator : IValidator
    {
        public string Message { get;set;} = "This field is required";

        public bool Check(string value)
        {
            return !String.IsNullOrWhiteSpace(value);
        }
    }
}
