// Stand-in for ISPrism (the maker's framework): the command container action of its dialogs, written for this project from its callers.
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using CommonServiceLocator;
using ISPrism.ViewModel.Common.Commands;
using Microsoft.Practices.Prism.Regions;

namespace ISPrism.ViewModel.Common.Interactivity
{
    /// <summary>
    /// Runs a dialog's command and closes the dialog: the view holding the element is deactivated
    /// in its region. A result command closes it only when it returns true; with no command the
    /// dialog just closes.
    /// </summary>
    public class ExecuteAndCloseAction : TriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ExecuteAndCloseAction));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ExecuteAndCloseAction));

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
            var resultCommand = Command as IResultCommand<bool>;
            if (resultCommand != null)
            {
                if (!resultCommand.Execute(CommandParameter))
                    return;
            }
            else if (Command != null)
            {
                Command.Execute(CommandParameter);
            }

            var regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            for (DependencyObject element = AssociatedObject; element != null;
                element = VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element))
            {
                IRegion region = regionManager.Regions.FirstOrDefault(r => r.Views.Contains(element));
                if (region != null)
                {
                    region.Deactivate(element);
                    return;
                }
            }
        }
    }
}
