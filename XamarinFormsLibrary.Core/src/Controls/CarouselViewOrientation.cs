/*
 * Horizontal or Vertical carousel orientation; Horizontal is 0 and is the default value.
 */
namespace XamarinFormsLibrary.Controls
{
    public enum CarouselViewOrientation
    {
        Horizontal = 0,
        Vertical = 1
    }
}
