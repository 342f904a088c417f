/*
 * Attaches one shared tap recognizer to the children of a layout and routes each tap to a command
 * set on that layout. The first time Xamarin.Forms creates the value of TapCommand or TapItem on a
 * layout, the default-value creator builds the recognizer, stores it in a private attached
 * property and subscribes to the layout's child added and removed events. Each added child
 * receives the recognizer and a back-reference to the layout in that same private property. On a
 * tap, the child's binding context, optionally converted, is written to TapItem and passed to
 * TapCommand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Input;
using XamarinFormsLibrary.Controls;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Effects
{
    /// <summary>
    /// Efecto de comando agrega a todo los hijo del Layout
    /// </summary>
    public static class BindableLayoutEffect
    {
        /// <summary>
        /// Propiedad adjunta del comando
        /// </summary>
        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.CreateAttached("TapCommand", typeof(ICommand), typeof(Layout<View>), null, propertyChanged: null, defaultValueCreator: DefaultTapItem);

        /// <summary>
        /// Optiene el comando del evento TAP
        /// </summary>
        /// <param name="view">Vista</param>
        /// <returns>Comando</returns>
        public static ICommand GetTapCommand(BindableObject view)
        {
            if (view == null)
            {
                return null;
            }
            return view.GetValue<ICommand>(TapCommandProperty);
        }
        /// <summary>
        /// Establece el comando del evento Tap
        /// </summary>
        /// <param name="view">Vista</param>
        /// <param name="value">Comando</param>
        public static void SetTapCommand(BindableObject view, ICommand value)
        {
            // The command is read again on every tap, so replacing it affects the next tap without
            // rewiring any children.
            view?.SetValue(TapCommandProperty, value);
        }

        /// <summary>
        /// Propiedad adjunta del objeto de comando
        /// </summary>
        public static readonly BindableProperty TapItemProperty =
            BindableProperty.CreateAttached("TapItem", typeof(object), typeof(Layout<View>), null, propertyChanged: null, defaultValueCreator: DefaultTapItem);

        /// <summary>
        /// Optiene el objeto del evento Tap comando y objeto
        /// </summary>
        /// <param name="view">Vista</param>
        /// <returns>Objeto Bindable</returns>
        public static object GetTapItem(BindableObject view)
        {
            if (view == null)
            {
                return null;
            }
            // TappedExecute writes the converted item of the latest tap here just before the
            // command runs.
            return view.GetValue<object>(TapItemProperty);
        }
        /// <summary>
        /// Establece el objeto del evento Tap comando y elemento
        /// </summary>
        /// <param name="view">Vista</param>
        /// <param name="value">Objeto Bindable</param>
        public static void SetTapItem(BindableObject view, object value)
        {
            view?.SetValue(TapItemProperty, value);
        }

        /// <summary>
        /// Predicado de asignación de valores al objeto del evento Tap comando y elemento
        /// </summary>
        public static readonly BindableProperty ItemConverterProperty =
                BindableProperty.CreateAttached("ItemConverter", typeof(IValueConverter), typeof(Layout<View>), null);

        /// <summary>
        /// Optiene la conversión del objeto del evento Tap comando y objeto
        /// </summary>
        /// <param name="view">Vista</param>
        /// <returns>Objeto Bindable</returns>
        public static IValueConverter GetItemConverter(BindableObject view)
        {
            if (view == null)
            {
                return null;
            }
            // When this is set, each tapped child's binding context passes through this converter
            // before it is stored and sent, with ParameterConverter as the parameter.
            return view.GetValue<IValueConverter>(ItemConverterProperty); ;
        }
        /// <summary>
        /// Establece la conversión del objeto del evento Tap comando y objeto
        /// </summary>
        /// <param name="view">Vista</param>
        /// <param name="value">Conversión de valor</param>
        public static void SetItemConverter(BindableObject view, IValueConverter value)
        {
            view?.SetValue(ItemConverterProperty, value);
        }

        /// <summary>
        /// Propiedad adjunta del objeto de comando
        /// </summary>
        public static readonly BindableProperty ParameterConverterProperty =
            BindableProperty.CreateAttached("ParameterConverter", typeof(object), typeof(Layout<View>), null);

        /// <summary>
        /// Optiene el objeto del evento Tap comando y objeto
        /// </summary>
        /// <param name="view">Vista</param>
        /// <returns>Objeto Bindable</returns>
        public static object GetParameterConverter(BindableObject view)
        {
            if (view == null)
            {
                return null;
            }
            // This value is used only as the converter parameter and has no effect without an
            // ItemConverter.
            return view.GetValue<object>(ParameterConverterProperty);
        }
        /// <summary>
        /// Establece el objeto del evento Tap comando y objeto
        /// </summary>
        /// <param name="view">Vista</param>
        /// <param name="value">Objeto Bindable</param>
        public static void SetParameterConverter(BindableObject view, object value)
        {
            view?.SetValue(ParameterConverterProperty, value);
        }

        /// <summary>
        /// Propiedad adjunta del objeto de comando
        /// </summary>
        private static readonly BindableProperty InternalDataTapBindableProperty =
            BindableProperty.CreateAttached("InternalDataTapBindable", typeof(object), typeof(Layout<View>), null);

        /// <summary>
        /// Optiene el objeto del evento Tap comando y objeto
        /// </summary>
        /// <param name="view">Vista</param>
        /// <returns>Objeto Bindable</returns>
        private static object GetInternalDataTapBindable(BindableObject view)
        {
            if (view == null)
            {
                return null;
            }
            // The same private property has two meanings: on a layout it holds the shared
            // TapGestureRecognizer, and on a child it holds the layout that owns the child.
            return view.GetValue<object>(InternalDataTapBindableProperty);
        }
        /// <summary>
        /// Establece el objeto del evento Tap comando y objeto
        /// </summary>
        /// <param name="view">Vista</param>
        /// <param name="value">Objeto Bindable</param>
        private static void SetInternalDataTapBindable(BindableObject view, object value)
        {
            view?.SetValue(InternalDataTapBindableProperty, value);
        }

        /// <summary>
        /// Método especial de creación del valor del objeto de enlace
        /// </summary>
        /// <param name="bindable">Objeto Bindable</param>
        /// <returns>Creación default del objeto nullable</returns>
        private static object DefaultTapItem(BindableObject bindable)
        {
            // TapCommand and TapItem both use this default creator, so the null check on the
            // private property makes the recognizer and the event subscriptions happen once per
            // layout.
            var getInternal = GetInternalDataTapBindable(bindable);
            // Only Layout<View> objects are hooked up, and children already present at this moment
            // are not given the recognizer; only children added afterwards are.
            if (getInternal == null && bindable is Layout<View> layoutForm)
            {
                SetInternalDataTapBindable(bindable, DefaultValueCreator(bindable));
                layoutForm.ChildAdded += ChildAddedExecute;
                layoutForm.ChildRemoved += ChildRemovedExecute;
            }
            // The return value is the default for both properties, so TapCommand and TapItem start
            // as null.
            return null;
        }

        /// <summary>
        /// Creación del default para el objeto de interna de la vista
        /// </summary>
        /// <param name="bindable">Vista Bindable</param>
        /// <returns>Objeto creado</returns>
        private static TapGestureRecognizer DefaultValueCreator(BindableObject bindable)
        {
            // One recognizer instance is created per layout and shared by all its children. Its
            // handler is the static TappedExecute, which finds the layout through the tapped
            // child.
            var tap = new TapGestureRecognizer();
            tap.Tapped += TappedExecute;
            return tap;
        }

        /// <summary>
        /// Método de asignación de los hijos del layout
        /// </summary>
        /// <param name="sender">Objeto que emite la respuesta del  evento</param>
        /// <param name="args">Elementos agregado de parte del evento</param>
        private static void ChildAddedExecute(object sender, ElementEventArgs args)
        {
            // Elements that are not a View are skipped because only views carry gesture
            // recognizers.
            if (args.Element is View children)
            {
                // The sender is the layout raising the event; if it has no recognizer stored, the
                // child is left untouched.
                var tapInternal = GetInternalDataTapBindable(sender as BindableObject) as TapGestureRecognizer;
                if (tapInternal != null)
                {
                    children.GestureRecognizers.Add(tapInternal);
                    // The back-reference lets TappedExecute reach the layout's command and
                    // converter from the tapped child.
                    SetInternalDataTapBindable(children, sender);
                }
            }
        }

        /// <summary>
        /// Método de asignación de los hijos del layout
        /// </summary>
        /// <param name="sender">Objeto que emite la respuesta del  evento</param>
        /// <param name="args">Elementos agregado de parte del evento</param>
        private static void ChildRemovedExecute(object sender, ElementEventArgs args)
        {
            // The back-reference is cleared for any removed element, view or not, before the
            // recognizer is taken off.
            SetInternalDataTapBindable(args.Element, null);
            if (args.Element is View children)
            {
                var tapInternal = GetInternalDataTapBindable(sender as BindableObject) as TapGestureRecognizer;
                if (tapInternal != null)
                {
                    children.GestureRecognizers.Remove(tapInternal);
                }
            }
        }

        /// <summary>
        /// Método de información del TAP ejecutado en el evento
        /// </summary>
        /// <param name="sender">Objeto que emite la respuesta del  evento</param>
        /// <param name="args">Elementos agregado de parte del evento</param>
        private static void TappedExecute(object sender, EventArgs args)
        {
            // Example: with no ItemConverter, tapping a child whose BindingContext is 42 sets the
            // layout's TapItem to 42 and then executes TapCommand with 42 if CanExecute(42)
            // returns true.
            if (sender is BindableObject bindable)
            {
                // The sender is the child the recognizer fired on. Its private property holds the
                // owning layout, and a tap on an element without that reference does nothing.
                var defaultBindable = GetInternalDataTapBindable(bindable) as BindableObject;
                if (defaultBindable != null)
                {
                    var item = bindable.BindingContext;
                    // The converter is asked for typeof(object) with CultureInfo.CurrentCulture,
                    // and its result replaces the binding context for both TapItem and the
                    // command.
                    item = GetItemConverter(defaultBindable) is IValueConverter converter ? converter.Convert(item, typeof(object), GetParameterConverter(defaultBindable), CultureInfo.CurrentCulture) : item;
                    SetTapItem(defaultBindable, item);
                    // CanExecute is checked with the same converted item.
                    var command = GetTapCommand(defaultBindable);
                    if (command != null && command.CanExecute(item))
                    {
                        command.Execute(item);
                    }
                }
            }
        }
    }
}
