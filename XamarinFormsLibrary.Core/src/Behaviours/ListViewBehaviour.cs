/*
 * Executes a command when a row of a list view is selected, and can clear the selection
 * afterwards. Two attached properties drive it: setting either one on an element adds a single
 * ListViewBehaviour to that element's Behaviors. The static selection handler reads both values
 * back from the sending list view, so the behaviour instance keeps no state of its own.
 */
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Behaviours
{
    public class ListViewBehaviour : BehaviorBase<VisualElement>
    {
        /// <summary>
        /// Defaults to true, and only a change fires OnAttachBehaviorChanged. Setting it to true
        /// alone therefore adds no behaviour, while setting it to false does.
        /// </summary>
        public static readonly BindableProperty IsSelectedItemProperty = BindableProperty.CreateAttached("IsSelectedItem", typeof(bool), typeof(ListViewBehaviour), true, BindingMode.OneWay, propertyChanged: OnAttachBehaviorChanged);

        public static readonly BindableProperty TappedCommandProperty = BindableProperty.CreateAttached("TappedCommand", typeof(ICommand), typeof(ListViewBehaviour), null, BindingMode.OneWay, propertyChanged: OnAttachBehaviorChanged);


        public static bool GetIsSelectedItem(BindableObject view)
        {
            return (bool)view.GetValue(IsSelectedItemProperty);
        }

        public static void SetIsSelectedItem(BindableObject view, bool value)
        {
            view.SetValue(IsSelectedItemProperty, value);
        }

        public static ICommand GetTappedCommand(BindableObject view)
        {
            return (ICommand)view.GetValue(TappedCommandProperty);
        }

        public static void SetTappedCommand(BindableObject view, ICommand value)
        {
            view.SetValue(TappedCommandProperty, value);
        }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);

            if (bindable is ListView listView)
            {
                listView.ItemSelected += DoItemSelected;
            }
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);

            if (bindable is ListView listView)
            {
                listView.ItemSelected -= DoItemSelected;
            }
        }

        /// <summary>
        /// Static, so one method can be added to and removed from any list view; the settings come
        /// from the sender's attached values.
        /// </summary>
        static void DoItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var isSelected = GetIsSelectedItem(sender as BindableObject);
            var command = GetTappedCommand(sender as BindableObject);

            if (sender is ListView listView)
            {
                // A null selection, such as the one left by the clearing below, runs no command.
                if (listView.SelectedItem != null && command != null)
                {
                    command.Execute(listView.SelectedItem);
                }

                // With IsSelectedItem false the row is deselected right after the command runs, so
                // tapping the same row again selects it anew.
                if (!isSelected)
                {
                    listView.SelectedItem = null;
                }
            }
        }

        private static void OnAttachBehaviorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            InitBehaviour(bindable as VisualElement);
        }

        private static void InitBehaviour(VisualElement element)
        {
            if (element != null)
            {
                // Reuses an existing instance, so setting both attached properties adds one
                // behaviour, not two.
                var behavior = element.Behaviors.FirstOrDefault(val => val is ListViewBehaviour) as ListViewBehaviour;
                if (behavior == null)
                {
                    behavior = new ListViewBehaviour();
                    element.Behaviors.Add(behavior);
                }
            }
        }
    }
}
