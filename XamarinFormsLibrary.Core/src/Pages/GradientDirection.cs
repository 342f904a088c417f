/*
 * Four gradient directions with implicit values 0 to 3; LeftToRight is the default.
 */
namespace XamarinFormsLibrary.Pages
{
    public enum GradientDirection
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop,
    }
}
