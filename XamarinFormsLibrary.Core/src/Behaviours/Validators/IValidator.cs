/*
 * One validation rule: Check returns true when valid, and Message describes a failure.
 */
namespace XamarinFormsLibrary.Behaviours.Validators
{
    public interface IValidator
    {
        string Message { get; set; }

        bool Check(string value);
    }
}
