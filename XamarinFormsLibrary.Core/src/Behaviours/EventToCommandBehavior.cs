/*
 * Runs a bound command whenever a named event fires on the view the behaviour is attached to. The
 * event is found by reflection on the view's runtime type and hooked to a delegate built over the
 * private OnEvent method. That delegate is kept in a field so the same instance can be removed on
 * detach, or when EventName changes. OnEvent picks the command argument, optionally passes it
 * through Converter, and executes the command only when CanExecute allows.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Behaviours
{
	public class EventToCommandBehavior : BehaviorBase<View>
	{
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);
		
		
		
		
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior), null);
		

		

		/// <summary>
		/// Changing this rebinds the handler through OnEventNameChanged: the old event is unhooked
		/// and the new one hooked.
		/// </summary>
		public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), propertyChanged: OnEventNameChanged);
	
		/// <summary>
		/// Delegate currently hooked to the view's event; null when nothing is registered, which
		/// lets DeregisterEvent return early.
		/// </summary>
		Delegate eventHandler;

		public string EventName
		{
			get { return (string)GetValue(EventNameProperty); }
			set { SetValue(EventNameProperty, value); }
		}

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		public static readonly BindableProperty InputConverterProperty = BindableProperty.Create(nameof(Converter), typeof(IValueConverter), typeof(EventToCommandBehavior), null);
		
		
		
		
		public IValueConverter Converter
		{
			get { return (IValueConverter)GetValue(InputConverterProperty); }
			set { SetValue(InputConverterProperty, value); }
		}
        public static readonly BindableProperty ParameterIsSenderProperty =
    BindableProperty.Create(nameof(ParameterIsSender), typeof(bool), typeof(EventToCommandBehavior), false);

		public bool ParameterIsSender
		{
			get { return (bool)GetValue(ParameterIsSenderProperty); }
			set { SetValue(ParameterIsSenderProperty, value); }
		}
		

		protected override void OnAttachedTo(View bindable)
		{
			base.OnAttachedTo(bindable);
			// Registration waits for attachment because the event is looked up on the associated
			// view's type.
			RegisterEvent(EventName);
		}

		protected override void OnDetachingFrom(View bindable)
		{
			DeregisterEvent(EventName);
			base.OnDetachingFrom(bindable);
		}
		
		/// <summary>
		/// A blank name registers nothing; a name the view's type does not declare as an event
		/// throws ArgumentException.
		/// </summary>
		void RegisterEvent(string name)
		{
			if (string.IsNullOrWhiteSpace(name))
				return;

			EventInfo eventInfo = AssociatedObject.GetType().GetRuntimeEvent(name);
			if (eventInfo == null)
				throw new ArgumentException(string.Format("EventToCommandBehavior: Can't register the '{0}' event.", EventName));

			// OnEvent is found by its name as a string, so renaming it breaks registration. Its
			// two object parameters let one method bind to handler types whose argument classes
			// differ, such as EventHandler<TextChangedEventArgs>.
			MethodInfo methodInfo = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod("OnEvent");
			eventHandler = methodInfo.CreateDelegate(eventInfo.EventHandlerType, this);
			eventInfo.AddEventHandler(AssociatedObject, eventHandler);
		}

		void DeregisterEvent(string name)
		{
			if (string.IsNullOrWhiteSpace(name))
				return;

			if (eventHandler == null)
				return;

			EventInfo eventInfo = AssociatedObject.GetType().GetRuntimeEvent(name);
			if (eventInfo == null)
				throw new ArgumentException(string.Format("EventToCommandBehavior: Can't de-register the '{0}' event.", EventName));

			eventInfo.RemoveEventHandler(AssociatedObject, eventHandler);
			eventHandler = null;
		}

		void OnEvent(object sender, object eventArgs)
		{
			if (Command == null)
				return;

			// Precedence: an explicit CommandParameter wins, then the sender when
			// ParameterIsSender is true, else the event args. With neither set on an Entry's
			// TextChanged event, for example, the command receives the TextChangedEventArgs.
			object resolvedParameter;
			if (CommandParameter != null)
			{
				resolvedParameter = CommandParameter;
			}
			else if (ParameterIsSender)
			{
				resolvedParameter = sender;
			}
			else
			{
				resolvedParameter = eventArgs;
			}

			// The converter gets object as target type and null for both parameter and culture.
			if (Converter != null)
				resolvedParameter = Converter.Convert(resolvedParameter, typeof(object), null, null);

			if (Command.CanExecute(resolvedParameter))
				Command.Execute(resolvedParameter);
		}

		static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
		{
			EventToCommandBehavior behavior = (EventToCommandBehavior)bindable;
			// Before attachment there is no view to hook; OnAttachedTo registers the current name
			// later.
			if (behavior.AssociatedObject == null)
				return;

			string oldEventName = (string)oldValue;
			string newEventName = (string)newValue;

			behavior.DeregisterEvent(oldEventName);
			behavior.RegisterEvent(newEventName);
		}
	}
}
