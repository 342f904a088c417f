/*
 * Stand-in for Telerik UI for Xamarin's Input controls, which no registry here serves: RadButton
 * is a plain Forms button, and RadioButtonsManager keeps the buttons of each radio group by name.
 * Drawing is the platform's part.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadButton : Button
    {
    }

    public static class RadioButtonsManager
    {
        static readonly Dictionary<string, List<RadButton>> Groups = new Dictionary<string, List<RadButton>>();

        public static List<RadButton> GetGroupButtons(string group)
            => Groups.TryGetValue(group, out var buttons) ? buttons : Groups[group] = new List<RadButton>();
    }

    public class ToggleState
    {
        public int RadioGroupIndex { get; set; }
    }

    public class StateChangedEventArgs : System.EventArgs
    {
        public ToggleState NewState { get; set; }
    }
}
