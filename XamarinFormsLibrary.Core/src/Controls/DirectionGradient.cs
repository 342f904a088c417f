/*
 * Four gradient directions with explicit values 0 to 3: two axes and two diagonals.
 */
namespace XamarinFormsLibrary.Controls
{
    /// <summary>
    /// Gradiend Default Horizonal
    /// </summary>
    public enum DirectionGradient
    {
        Horizontal = 0,
        Vertical = 1,
        TopDiagonal = 2,
        BottonDiagonal = 3
    }
}
