/*
 * Gives a page an attached status bar BackgroundColor. When the value changes on a visual
 * element, this routing effect is attached to it once, and Xamarin.Forms resolves it to the
 * platform effect registered under the name given to the base constructor, which colours the
 * device's status bar.
 */
using Xamarin.Forms;
using XamarinFormsLibrary.Extensions;

namespace XamarinFormsLibrary.Effects
{
    public class StatusBarEffect : RoutingEffect
    {
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(StatusBarEffect), Color.Default, propertyChanged: OnBackgroundColorChanged);

        private static void OnBackgroundColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as VisualElement)?.CreateEffectIfNotExists<StatusBarEffect>();
        }

        public StatusBarEffect() : base("XamarinFormsLibrary.StatusBarEffect")
        {
        }
    }
}
