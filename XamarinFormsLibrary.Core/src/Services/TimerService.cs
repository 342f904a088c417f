/*
 * The timer service that RegisterDefaultServices registers. Nothing in the library or the app
 * calls a member of it yet (ExamenViewModel runs its clock on Device.StartTimer), so it holds none.
 */
namespace XamarinFormsLibrary.Services
{
    public class TimerService
    {
    }
}
