/*
 * A WPF command that can always execute; Execute casts its parameter to ILayer and passes it to a
 * static visibility handler, and the command keeps the designer view model it was constructed
 * with.
 */
using System;
using System.Windows.Input;
using Landetor.Common.Designer.Layer;

namespace Landetor.Module.DesignerModule.ViewModels.Commands
{
    class DesignerLayerVisibilityChanged : ICommand
    {
        static void onLayerVisibilityChanged(ILayer layer)
        {

        }
              
        DesignerVM _viewModel;

        public DesignerLayerVisibilityChanged(DesignerVM viewModel)
        {
            _viewModel = viewModel;
        }
        #region ICommand Members


        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // The explicit cast throws InvalidCastException for a parameter of any other type,
            // while a null parameter reaches the handler as null.
            onLayerVisibilityChanged((ILayer)parameter);
        }

        #endregion
    }
}
