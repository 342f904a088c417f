/*
 * Movement modes Swipe, Pan and None; Swipe is 0 and is the default value.
 */
namespace XamarinFormsLibrary.Controls
{
    public enum ModeMovementTopAndBottonView
    { 
        Swipe =0,
        Pan = 1,
        None = 2
    }
}
