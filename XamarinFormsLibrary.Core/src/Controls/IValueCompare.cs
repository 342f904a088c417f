/*
 * Contract for comparing two objects, with a boolean result from Compare.
 */
namespace XamarinFormsLibrary.Controls
{
    public interface IValueCompare
    {
        bool Compare(object val1, object val2);

    }
}
