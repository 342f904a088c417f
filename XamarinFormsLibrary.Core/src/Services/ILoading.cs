/*
 * Contract for a loading indicator with a title, a completion percentage, a showing state and
 * asynchronous hiding.
 */
using System.Threading.Tasks;

namespace XamarinFormsLibrary.Services
{
    public interface ILoading
    {
        string Title { get; set; }
        int PercentComplete { get; set; }
        bool IsShowing { get; }
        Task Hide();
    }
}
