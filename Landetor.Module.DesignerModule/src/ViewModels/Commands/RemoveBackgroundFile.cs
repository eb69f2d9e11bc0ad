/*
 * Command that clears the background image of the view model's scene; it can always run and
 * ignores its parameter.
 */
using System;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using ISPrism.ViewModel.Common.Interactivity;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;

namespace Landetor.Module.DesignerModule.ViewModels.Commands
{
    public class RemoveBackgroundFile : ICommand
    {
        protected DesignerVM _viewModel;

        public RemoveBackgroundFile(DesignerVM viewModel)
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
            // Assumes the view model's Scene and its SceneBackground are already set when the
            // command runs.
            _viewModel.Scene.SceneBackground.BackgroundImage = null;
        }

        #endregion
    }
}
