/*
 * Passes non-empty values in which the Format regular expression matches anywhere. Null or empty
 * values always fail, so a blank optional field is rejected.
 */
using System.Text.RegularExpressions;

namespace XamarinFormsLibrary.Behaviours.Validators
{
    public  class FormatValidator : IValidator
    {
        public string Message { get; set; } = "Invalid format";
        public string Format { get; set; } 

        public bool Check(string value) 
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Format must be set before Check runs, because the Regex constructor throws on a
                // null pattern. A new Regex is built on every call.
                Regex r = new Regex(this.Format);
                return r.IsMatch(value);
            }
            else
                return false;
        }
    }
}
