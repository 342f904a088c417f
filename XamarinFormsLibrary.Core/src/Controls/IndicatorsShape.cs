/*
 * IndicatorsShape lists Circle and Square; Circle is 0 and is the default value.
 */
using Xamarin.Forms;

namespace XamarinFormsLibrary.Controls
{
    public enum IndicatorsShape
    {
        Circle,
        Square
    }

}
