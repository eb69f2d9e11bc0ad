// Stand-in for System.Windows.Interactivity (Blend SDK): triggers and actions, written for this project from its callers.
using System.Reflection;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Invokes its actions, with the event's args as parameter, when the source raises the event
    /// named EventName (default "Loaded"). The source is SourceObject when that property is set (a
    /// binding counts, even while its value is null), else the associated object. Changing either
    /// of these moves the handler.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
            "EventName", typeof(string), typeof(EventTrigger), new PropertyMetadata("Loaded", onSourceChanged));

        public static readonly DependencyProperty SourceObjectProperty = DependencyProperty.Register(
            "SourceObject", typeof(object), typeof(EventTrigger), new PropertyMetadata(null, onSourceChanged));

        private static readonly MethodInfo OnEventMethod =
            typeof(EventTrigger).GetMethod("onEvent", BindingFlags.Instance | BindingFlags.NonPublic);

        private object _source;
        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public object SourceObject
        {
            get { return GetValue(SourceObjectProperty); }
            set { SetValue(SourceObjectProperty, value); }
        }

        /// <summary>
        /// The name of the event listened to; derived triggers may fix it.
        /// </summary>
        protected virtual string GetEventName()
        {
            return EventName;
        }

        private void onEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            hookSource();
        }

        protected override void OnDetaching()
        {
            unhookSource();
            base.OnDetaching();
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }

        private static void onSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EventTrigger trigger = (EventTrigger)d;
            if (trigger.AssociatedObject != null)
            {
                trigger.hookSource();
            }
        }

        private void hookSource()
        {
            unhookSource();

            object source;
            if (ReadLocalValue(SourceObjectProperty) != DependencyProperty.UnsetValue)
            {
                source = SourceObject;
            }
            else
            {
                source = AssociatedObject;
            }
            string eventName = GetEventName();
            if (source == null || string.IsNullOrEmpty(eventName))
            {
                return;
            }

            EventInfo eventInfo = source.GetType().GetEvent(eventName);
            if (eventInfo == null)
            {
                throw new ArgumentException(string.Format("{0} has no event {1}.", source.GetType(), eventName));
            }
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, OnEventMethod);
            eventInfo.AddEventHandler(source, _handler);
            _source = source;
            _event = eventInfo;
        }

        private void unhookSource()
        {
            if (_source != null)
            {
                _event.RemoveEventHandler(_source, _handler);
                _source = null;
                _event = null;
                _handler = null;
            }
        }
    }
}
