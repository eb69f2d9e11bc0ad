// Stand-in for System.Windows.Interactivity (Blend SDK): triggers and actions, written for this project from its callers.
using System.Windows.Input;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Executes Command when the trigger fires, if it can execute. The parameter is
    /// CommandParameter when that is set (a binding counts), else the trigger's parameter (an event
    /// trigger's event args).
    /// </summary>
    public class InvokeCommandAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(InvokeCommandAction), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(InvokeCommandAction), new PropertyMetadata(null));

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

        protected override void Invoke(object parameter)
        {
            ICommand command = Command;
            if (command == null)
            {
                return;
            }
            object commandParameter = ReadLocalValue(CommandParameterProperty) != DependencyProperty.UnsetValue
                ? CommandParameter
                : parameter;
            if (command.CanExecute(commandParameter))
            {
                command.Execute(commandParameter);
            }
        }
    }
}
