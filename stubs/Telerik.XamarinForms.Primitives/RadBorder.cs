/*
 * Stand-in for Telerik UI for Xamarin's Primitives, which no registry here serves: RadBorder is a
 * plain Forms content view; drawing its border is the platform's part.
 */
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class RadBorder : ContentView
    {
    }
}
