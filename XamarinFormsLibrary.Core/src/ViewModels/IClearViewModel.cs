/*
 * Contract for view models that can reset their state through Clear.
 */
namespace XamarinFormsLibrary.ViewModels
{
    public interface IClearViewModel
    {
        void Clear();
    }
}
