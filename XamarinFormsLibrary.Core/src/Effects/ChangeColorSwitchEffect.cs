/*
 * Gives a Switch three attached color properties, for the false state, the true state and the
 * thumb, backed by a routing effect that Xamarin.Forms resolves through the name passed to the
 * base constructor. When any of the three colors changes on a Switch, the effect is first added to
 * the switch if it lacks one, and the color stays on the switch as an attached value. On elements
 * other than Switch the value is stored but no effect is added.
 */
using XamarinFormsLibrary.Controls;
using Xamarin.Forms;
using XamarinFormsLibrary.Extensions;
using System.ComponentModel;

namespace XamarinFormsLibrary.Effects
{
    /// <summary>
    /// Efecto para los switch cambiar de color de fondo cuando es verdades o falso
    /// </summary>
    public class ChangeColorSwitchEffect : RoutingEffect
    {
        /// <summary>
        /// Propiedad del negocio
        /// </summary>
        public static readonly BindableProperty FalseColorProperty =
           BindableProperty.CreateAttached("FalseColor", typeof(Color), typeof(ChangeColorSwitchEffect), Color.Transparent, propertyChanged: OnFalseColorChanged);

        /// <summary>
        /// Define un color para cuando es falso
        /// </summary>
        /// <param name="view">Vista Bindable</param>
        /// <returns>Color con el valor del FALSO del switch</returns>
        public static Color GetFalseColor(BindableObject view)
        {
            // The value is read straight from the attached property, so it is Transparent, or
            // Silver for the thumb, when nothing was set.
            return view.GetValue<Color>(FalseColorProperty);
        }

        /// <summary>
        /// Configura un color para cuando es falso
        /// </summary>
        /// <param name="view">Vista Bindable</param>
        /// <param name="color">Valor de color del falso del Switch</param>

        public static void SetFalseColor(BindableObject view, Color color)
        {
            view.SetValue(FalseColorProperty, color);
        }

        /// <summary>
        /// Cuando los cambios correspondientes del color 
        /// </summary>
        private static void OnFalseColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Xamarin.Forms raises this handler only when the value actually changes, so assigning
            // Transparent, the default, never attaches the effect.
            var view = bindable as Switch;
            if (view != null && newValue is Color)
            {
                var color = (Color)newValue;
                // CreateEffectIfNotExists keeps one instance of the effect per switch, so setting
                // all three colors still attaches it once.
                view.CreateEffectIfNotExists<ChangeColorSwitchEffect>();
                // This writes the new color back to the property that already holds it, so no
                // further change is raised.
                SetFalseColor(view, color);
            }
        }

        /// <summary>
        /// Propiedad del negocio
        /// </summary>
        public static readonly BindableProperty TrueColorProperty =
           BindableProperty.CreateAttached("TrueColor", typeof(Color), typeof(ChangeColorSwitchEffect), Color.Transparent, propertyChanged: OnTrueColorChanged);

        /// <summary>
        /// Define un color para cuando es Verdadero
        /// </summary>
        /// <param name="view">Vista Bindable</param>
        /// <returns>Color con el valor del Verdadero del switch</returns>

        public static Color GetTrueColor(BindableObject view)
        {
            return view.GetValue<Color>(TrueColorProperty);
        }
        /// <summary>
        /// Configura un color para cuando es Verdadero
        /// </summary>
        /// <param name="view">Vista Bindable</param>
        /// <param name="color">Valor de color de Verdadero del Switch</param>

        public static void SetTrueColor(BindableObject view, Color color)
        {
            view.SetValue(TrueColorProperty, color);
        }
        /// <summary>
        /// Cuando los cambios correspondientes del color 
        /// </summary>

        private static void OnTrueColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // This follows the same flow as the false color: only a Switch that receives a
            // different value gets the effect attached.
            var view = bindable as Switch;
            if (view != null && newValue is Color)
            {
                var color = (Color)newValue;
                view.CreateEffectIfNotExists<ChangeColorSwitchEffect>();
                SetTrueColor(view, color);
            }
        }

        /// <summary>
        /// Propiedad del negocio
        /// </summary>
        public static readonly BindableProperty ThumbColorProperty =
           BindableProperty.CreateAttached("ThumbColor", typeof(Color), typeof(ChangeColorSwitchEffect), Color.Silver, propertyChanged: OnThumbColorChanged);

        /// <summary>
        /// Define un color para cuando el movimiento
        /// </summary>
        /// <param name="view">Vista Bindable</param>
        /// <returns>Color con el valor del thumb del switch</returns>
        public static Color GetThumbColor(BindableObject view)
        {
            return view.GetValue<Color>(ThumbColorProperty);
        }
        /// <summary>
        /// Configura un color para cuando el movimiento
        /// </summary>
        /// <param name="view">Vista Bindable</param>
        /// <param name="color">Valor de color de thumb del Switch</param>
        public static void SetThumbColor(BindableObject view, Color color)
        {
            view.SetValue(ThumbColorProperty, color);
        }

        /// <summary>
        /// Cuando los cambios correspondientes del color 
        /// </summary>
        private static void OnThumbColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The thumb default is Silver rather than Transparent, so here it is assigning Silver
            // that leaves the effect unattached.
            var view = bindable as Switch;
            if (view != null && newValue is Color)
            {
                var color = (Color)newValue;
                // This uses the same single-instance attach and write-back as the other two
                // colors.
                view.CreateEffectIfNotExists<ChangeColorSwitchEffect>();
                SetThumbColor(view, color);
            }
        }
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ChangeColorSwitchEffect() : base("XamarinFormsLibrary.ChangeColorSwitchEffect")
        {
        }

    }
}
