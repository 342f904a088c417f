/*
 * Adds an attached float Elevation to any visual element. When the value changes, this routing
 * effect is attached, and Xamarin.Forms resolves it to the platform effect registered under the
 * name given to the base constructor.
 */
using Xamarin.Essentials;
using XamarinFormsLibrary.Controls;
using Xamarin.Forms;
using XamarinFormsLibrary.Extensions;

namespace XamarinFormsLibrary.Effects
{
    /// <summary>
    /// Clase de efecto de elevación en IOS y Android
    /// </summary>
    public class ElevationEffect : RoutingEffect
    {
        /// <summary>
        /// The default is 0.0f, so assigning 0 never raises ElevationChanged, and an element left
        /// at zero gets no effect.
        /// </summary>
        public static readonly BindableProperty ElevationProperty =
            BindableProperty.CreateAttached("Elevation", typeof(float), typeof(ElevationEffect), 0.0f, propertyChanged: ElevationChanged);

        /// <summary>
        /// Define el valor del elevation del android
        /// </summary>
        /// <param name="view">View que se añade el elevationValue</param>
        /// <returns>Float</returns>
        public static float GetElevation(BindableObject view)
        {
            return view.GetValue<float>(ElevationProperty);
        }
        /// <summary>
        /// Define el valor del elevation del android
        /// </summary>
        /// <param name="view">View que se añade el elevationValue</param>
        /// <param name="value">Float</param>
        public static void SetElevation(BindableObject view, float value)
        {
            view.SetValue(ElevationProperty, value);
        }

        /// <summary>
        /// Metodo base para realizar el efecto de elevation
        /// </summary>
        /// <param name="bindable">Bindable View</param>
        /// <param name="oldValue">Valor antiguo</param>
        /// <param name="newValue">Nuevo valor</param>
        private static void ElevationChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as VisualElement;
            // Any VisualElement qualifies, not only views, and CreateEffectIfNotExists keeps a
            // single ElevationEffect per element however often the value changes.
            if (view != null && newValue is float elevation)
            {
                view.CreateEffectIfNotExists<ElevationEffect>();
                SetElevation(view, elevation);
            }

        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ElevationEffect() : base("XamarinFormsLibrary.ElevationEffect")
        {
        }

    }
}
