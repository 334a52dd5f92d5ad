/*
 * Runs a command when the attached view raises the named event. The command gets
 * CommandParameter when set, else the event arguments passed through Converter when set, else the
 * event arguments themselves.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.Behaviors
{
    /// <summary>
    /// OnAttachedTo looks the event up by name, so EventName must already be set when the behavior
    /// is attached.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));
        public static readonly BindableProperty ConverterProperty = BindableProperty.Create(nameof(Converter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        private VisualElement associatedObject;
        private EventInfo eventInfo;
        /// <summary>
        /// The handler is kept so that OnDetachingFrom removes the same delegate instance it added.
        /// </summary>
        private Delegate handler;

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public IValueConverter Converter { get => (IValueConverter)GetValue(ConverterProperty); set => SetValue(ConverterProperty, value); }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            associatedObject = bindable;
            // The behavior takes the view's binding context, so its Command binding resolves
            // against the same view model as the view.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            // An EventName the view's type does not expose throws here, so a misspelled name fails
            // when the behavior is attached, not when the event fires.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"No event {EventName} on {bindable.GetType().Name}");
            // GetDeclaredMethod also finds the private OnEvent because the method is declared on
            // this type.
            var invoke = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            // OnEvent takes (object, object), so the delegate can bind to any handler type whose
            // sender and argument are reference types.
            handler = invoke.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            // The null-conditional call covers a detach after the event lookup above never
            // succeeded.
            eventInfo?.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// This keeps the behavior's context in step when the view's context is replaced after
        /// attach.
        /// </summary>
        private void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = associatedObject.BindingContext;

        private void OnEvent(object sender, object eventArgs)
        {
            if (Command == null) return;
            // Example: if CommandParameter is set, it wins even when a Converter is set. Otherwise
            // the converter gets the event args with typeof(object) and a null parameter and
            // culture.
            object parameter = CommandParameter ?? (Converter != null ? Converter.Convert(eventArgs, typeof(object), null, null) : eventArgs);
            // When CanExecute is false, the event is ignored and nothing is reported.
            if (Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
