/*
 * Turns the other toggles of a group off when one of them is switched on, so check boxes and
 * switches act like radio buttons. Setting the Elements attached property adds one
 * OptionalListBehavior to the element if it has none. The behaviour unhooks the previous list,
 * then hooks each new item's toggle event, plus the list's CollectionChanged when the list offers
 * it. Any toggle then runs CheckedChanged, which reads Elements and AlwaysItemChecked from the
 * associated element. With AlwaysItemChecked set, unchecking the last checked item turns it back
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using XamarinFormsLibrary.Controls;
using XamarinFormsLibrary.Extensions;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Behaviours
{
    public class OptionalListBehavior : BehaviorBase<View>
    {
        /// <summary>
        /// Items of other types can sit in the list, but they are never hooked, always read as
        /// unchecked and never set.
        /// </summary>
        public static readonly BindableProperty ElementsProperty = BindableProperty.CreateAttached(
            "Elements",
            typeof(IList<View>),
            typeof(OptionalListBehavior),
            null, BindingMode.OneWay, propertyChanged: SelectedItemChanged);

        /// <summary>
        /// Has no change callback, so on its own it adds no behaviour. It is read on each toggle,
        /// so a change takes effect at the next one.
        /// </summary>
        public static readonly BindableProperty AlwaysItemCheckedProperty = BindableProperty.CreateAttached(
            "AlwaysItemChecked",
            typeof(bool),
            typeof(OptionalListBehavior),
            false, BindingMode.OneWay);

        public static IList<View> GetElements(BindableObject view)
        {
            return view.GetValue(ElementsProperty) as IList<View>;
        }

        public static void SetElements(BindableObject view, IList<View> value)
        {
            view.SetValue(ElementsProperty, value);
        }

        private static void SelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = InitBehaviour(bindable) as OptionalListBehavior;
            if (behavior != null)
            {
                behavior.OnSelectedItem(newValue as IEnumerable, oldValue as IEnumerable);
            }
        }

        public static bool GetAlwaysItemChecked(BindableObject view)
        {
            return (bool)view.GetValue(AlwaysItemCheckedProperty);
        }

        public static void SetAlwaysItemChecked(BindableObject view, bool value)
        {
            view.SetValue(AlwaysItemCheckedProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            base.OnDetachingFrom(bindable);

            // Unhooks the items and collection still held in Elements, so they stop calling into
            // this instance.
            if (bindable != null)
            {
                RemoveEvent(GetElements(bindable));
            }
        }

        /// <summary>
        /// The old list is unhooked first, so an item present in both lists ends up with a single
        /// subscription. Only the new collection gets CollectionChanged here; RemoveEvent drops it
        /// from the old one.
        /// </summary>
        private void OnSelectedItem(IEnumerable newValue, IEnumerable oldValue)
        {
            RemoveEvent(oldValue);
            AddEvent(newValue);

            if (newValue is INotifyCollectionChanged notifyCollection)
            {
                notifyCollection.CollectionChanged += NotifyCollection_CollectionChanged;
            }
        }

        private void NotifyCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added items are hooked and removed items unhooked; Move and Replace leave
            // subscriptions unchanged. For Reset, only items carried on the event args are
            // unhooked.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddEvent(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveEvent(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    RemoveEvent(e.OldItems);
                    RemoveEvent(e.NewItems);
                    break;
            }
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // Switch toggles are routed into the shared logic along with their new state.
            CheckedChanged(sender, e.Value);
        }

        private void CheckedChanged(object sender, bool e)
        {
            var elements = GetElements(AssociatedObject);
            if (!elements.IsNullOrNotElements())
            {
                // Matched by reference, so the sender must be the same instance that is held in
                // Elements.
                var currentItem = elements.FirstOrDefault(val => val == sender);
                // Trace with A on and B switched on: B is checked, so A is set off. That raises
                // A's toggle, which lands in the else branch, finds B checked and leaves A off.
                if (currentItem != null && IsChecked(currentItem))
                {
                    foreach (var item in elements.Where(val => val != currentItem))
                    {
                        SetChecked(item, false);
                    }
                }
                else if (GetAlwaysItemChecked(AssociatedObject))
                {
                    // Reached when the sender went off or is not in the list. If no item is left
                    // checked, the sender is switched back on, so unchecking the only checked item
                    // is undone. A sender outside the list is null here and is ignored by
                    // SetChecked.
                    var view = elements.FirstOrDefault(IsChecked);
                    if (view == null)
                    {
                        SetChecked(currentItem, true);
                    }
                }
            }
        }

        /// <summary>
        /// Unrecognised view types count as unchecked.
        /// </summary>
        private bool IsChecked(View item)
        {
            if (item is TcCheckBoxView checkBox)
            {
                return checkBox.Checked;
            }
            else if (item is Switch switchView)
            {
                return switchView.IsToggled;
            }
            else if (item is TcSwitchView tcSwitchView)
            {
                return tcSwitchView.IsToggled;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Takes object, so a null or unsupported item falls through every type test and nothing is
        /// set.
        /// </summary>
        private void SetChecked(object item, bool val)
        {
            if (item is TcCheckBoxView checkBox)
            {
                checkBox.Checked = val;
            }
            else if (item is Switch switchView)
            {
                switchView.IsToggled = val;
            }
            else if (item is TcSwitchView tcSwitchView)
            {
                tcSwitchView.IsToggled = val;
            }
        }

        /// <summary>
        /// A null list is skipped. Otherwise this removes this instance's handlers from the
        /// collection and from each supported item.
        /// </summary>
        private void RemoveEvent(IEnumerable list)
        {
            if (list != null)
            {
                if (list is INotifyCollectionChanged notifyCollection)
                {
                    notifyCollection.CollectionChanged -= NotifyCollection_CollectionChanged;
                }

                foreach (var item in list)
                {
                    if (item is TcCheckBoxView checkBox)
                    {
                        checkBox.CheckedChanged -= CheckedChanged;
                    }
                    else if (item is Switch switchView)
                    {
                        switchView.Toggled -= Switch_Toggled;
                    }
                    else if (item is TcSwitchView tcSwitchView)
                    {
                        tcSwitchView.Toggled -= Switch_Toggled;
                    }
                }
            }
        }

        /// <summary>
        /// Hooks only the item toggle events; the collection event is added by OnSelectedItem.
        /// </summary>
        private void AddEvent(IEnumerable list)
        {
            if (list != null)
            {
                foreach (var item in list)
                {
                    if (item is TcCheckBoxView checkBox)
                    {
                        checkBox.CheckedChanged += CheckedChanged;
                    }
                    else if (item is Switch switchView)
                    {
                        switchView.Toggled += Switch_Toggled;
                    }
                    else if (item is TcSwitchView tcSwitchView)
                    {
                        tcSwitchView.Toggled += Switch_Toggled;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for bindables that are not visual elements, and SelectedItemChanged then
        /// does nothing.
        /// </summary>
        private static Behavior InitBehaviour(BindableObject bindable)
        {
            Behavior behavior = null;
            if (bindable is VisualElement element)
            {
                behavior = element.Behaviors.FirstOrDefault(val => val is OptionalListBehavior);
                if (behavior == null)
                {
                    behavior = new OptionalListBehavior();
                    element.Behaviors.Add(behavior);
                }
            }

            return behavior;
        }
    }
}
