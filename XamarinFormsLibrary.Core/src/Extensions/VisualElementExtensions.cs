/*
 * Extension helpers for visual elements. One sums Y offsets up the parent chain to get an
 * element's top position on screen. The other two attach an effect or behavior of a given type
 * only when the element does not already carry one, so repeated calls leave a single instance.
 */
using XamarinFormsLibrary.Services;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Linq;

namespace XamarinFormsLibrary.Extensions
{
    /// <summary>
    /// Extensions for VisualElement
    /// </summary>
    public static partial class VisualElementExtensions
    {
        /// <summary>
        /// Optiene la altura de top del objeto visual tomando en concideración su padre si existe (Y)
        /// </summary>
        /// <param name="view">Vista</param>
        /// <returns>Regresa el tamaño Top en Y</returns>
        public static double GetTop(this VisualElement view, bool isStatusBar = true)
        {
            // Example: a view at Y=10 inside a layout at Y=40 inside a page at Y=0 whose parent is
            // the Application gives 10, then 50, then 50 again.
            double top = 0;
            if (view != null)
            {
                top += view.Y;
                if (view.Parent?.GetType() != typeof(Application))
                {
                    var parent = view.Parent as VisualElement;
                    // The walk stops when a parent is not a VisualElement, because the cast yields
                    // null, or right after adding the element whose parent is the Application.
                    while (parent != null)
                    {
                        top += parent.Y;
                        if (parent.Parent is Application)
                        {
                            parent = null;
                        }
                        else
                        {
                            parent = parent.Parent as VisualElement;
                        }
                    }
                }
            }

            if (!isStatusBar)
            {
                // When isStatusBar is false, the TopSafeArea from the DeviceService resolved
                // through TcApp.Current.Locator is subtracted, so the offset is measured from
                // below that area; a null view then yields minus that height.
                var deviceService = TcApp.Current.Locator.GetInstance<DeviceService>();
                top -= deviceService.TopSafeArea;
            }

            return top;
        }

        /// <summary>
        /// Crea un efecto sino existe
        /// </summary>
        /// <typeparam name="T">Tipo de efecto</typeparam>
        /// <param name="view">Objeto de vista</param>
        /// <returns>Efecto creado</returns>
        public static T CreateEffectIfNotExists<T>(this VisualElement view) where T : Effect, new()
        {
            var effect = view.GetSafeEffect<T>();
            if (view != null && effect == null)
            {
                effect = new T();
                view.Effects.Add(effect);
            }
            return effect;
        }

        /// <summary>
        /// Crea un comportamiento sino existe
        /// </summary>
        /// <typeparam name="T">Tipo de comportamiento</typeparam>
        /// <param name="view">Objeto de vista</param>
        public static void CreateBehaviorIfNotExists<T>(this VisualElement view) where T : Behavior, new()
        {
            if (view != null)
            {
                var behavior = view.GetSafeBehavior<T>();
                if (behavior == null)
                {
                    behavior = new T();
                    view.Behaviors.Add(behavior);
                }
            }
        }

        /// <summary>
        /// The element's first effect of type T, or null, also for a null element.
        /// </summary>
        public static T GetSafeEffect<T>(this VisualElement view) where T : Effect
            => view?.Effects.OfType<T>().FirstOrDefault();

        public static T GetSafeBehavior<T>(this VisualElement view) where T : Behavior
            => view?.Behaviors.OfType<T>().FirstOrDefault();
    }
}
