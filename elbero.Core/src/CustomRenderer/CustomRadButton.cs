/*
 * A Telerik RadButton subtype that adds no behavior of its own.
 */
using Telerik.XamarinForms.Input;

namespace elbero.Core.CustomRenderer
{
    public class CustomRadButton : RadButton
    {
        public CustomRadButton()
        {
        }
    }
}
