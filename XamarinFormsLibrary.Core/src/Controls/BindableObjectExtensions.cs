/*
 * Helpers for Xamarin.Forms elements. They give a typed read of a bindable property that falls
 * back to the default value, a timed disable of a visual element, a shortcut to the application
 * resources and a search of the element tree. GetTemplateChild walks the tree through
 * FindVisualChildren, which reads each element's non-public logical children by reflection. At
 * each element it tries that element's name scope until a match turns up.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using XamarinFormsLibrary.Extensions;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Controls
{
    /// <summary>
    /// методы расширения для BindableObject
    /// </summary>
    public static class BindableObjectExtensions
    {
        /// <summary>
        ///  метод безопасного приведения для GetValue
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bindable"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public static T GetValue<T>(this BindableObject bindable, BindableProperty property)
        {
            object value = bindable.GetValue(property);
            // A stored value of another type, or null, yields default(T); e.g. reading a property
            // that holds the number 5 as string returns null.
            if (value is T result)
            {
                return result;
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        ///  отключение кнопок на определенное время
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="miliseconds"></param>
        public static void DisabledForTime(this BindableObject bindable, int miliseconds)
        {
            // Anything that is not a VisualElement is left untouched.
            var control = bindable as VisualElement;
            if (control != null)
            {
                control.IsEnabled = false;
                // The wait runs on the thread pool and the re-enable is sent back to the UI
                // thread. Overlapping calls are not tracked, so the earliest timer to finish
                // re-enables the control; e.g. a 1000 ms call followed 200 ms later by a 500 ms
                // call leaves it enabled at 700 ms.
                Task.Run(async () =>
                {
                    await Task.Delay(miliseconds);
                    Device.BeginInvokeOnMainThread(() => control.IsEnabled = true);
                });
            }
        }

        /// <summary>
        /// поиск дочернего элемента по имени
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static T GetTemplateChild<T>(this Element parent, string name) where T : Element
        {
            // A null parent, or a name that IsNullOrEmpty rejects, ends the search with no result.
            if (parent == null || name.IsNullOrEmpty())
            {
                return default(T);
            }
            // The parent's own name scope is tried first; only when it has no match does the
            // search descend.
            T child = parent.FindByName<T>(name);
            if (child != null)
            {
                return child;
            }

            // Only direct logical children are listed here; depth comes from the recursive call,
            // which tries each child's name scope in turn, so the first match in depth-first order
            // wins.
            foreach (var visualChild in parent.FindVisualChildren<Element>(false))
            {
                var resultChild = visualChild.GetTemplateChild<T>(name);
                if (resultChild != null)
                {
                    return resultChild;
                }
            }
            return null;
        }

        /// <summary>
        /// возвращает все подчиненные элементы
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        public static IEnumerable<T> FindVisualChildren<T>(this Element element, bool recursive = true) where T : Element
        {
            if (element != null)
            {
                // The child list is read through a non-public instance property by reflection, and
                // an element type without it yields nothing. Because this is an iterator, the
                // lookup runs only when enumeration begins.
                var property = element.GetType().GetProperty("LogicalChildrenInternal",
                  System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                if (property != null)
                {
                    var logicalChildren = (IEnumerable<Element>)property.GetValue(element);
                    foreach (Element child in logicalChildren)
                    {
                        // Elements of other types are skipped but still descended into, so a T
                        // nested under a non-T is still found; each child comes before its own
                        // descendants.
                        if (child != null && child is T)
                        {
                            yield return (T)child;
                        }

                        if (recursive)
                        {
                            foreach (T childOfChild in child.FindVisualChildren<T>(true))
                            {
                                yield return childOfChild;
                            }
                        }
                    }
                }

            }
        }


        /// <summary>
        /// быстрый доступ к ресурсам приложения
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static ResourceDictionary GetAppResources(this BindableObject element)
        {
            // The element argument is not used; the result is the current application's resource
            // dictionary.
            return Application.Current.Resources;
        }
    }
}
