/*
 * Base for designer key commands: subclasses implement onExecute, and Execute passes the command
 * parameter on to it as the designer's key event arguments. CanExecute always returns true and
 * CanExecuteChanged is never raised here.
 */
using System;
using System.Windows.Input;
using Landetor.Common.Designer.Input;

namespace Landetor.Module.DesignerModule.ViewModels.Commands
{
    abstract class DesignerKeyCommandBase : ICommand
    {
        protected DesignerVM _viewModel;


        public DesignerKeyCommandBase(DesignerVM viewModel)
        {
            _viewModel = viewModel;
        }

        protected abstract void onExecute(IDesignerKeyEventArgs args);

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // The hard cast means a parameter that is not an IDesignerKeyEventArgs throws
            // InvalidCastException, while null reaches onExecute as null.
            onExecute((IDesignerKeyEventArgs)parameter);
        }
    }
}
