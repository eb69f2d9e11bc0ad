/*
 * Wraps designer mouse handling in ICommand objects that a view can bind to. Execute casts its
 * parameter to IDesignerMouseEventArgs and hands it to the subclass's onExecute. The left-button
 * subclass passes those arguments, together with the view model's scene, to whichever tool is
 * currently selected.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;
using Landetor.Common.Designer;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Tool;
using Landetor.Common.Designer.Input;

namespace Landetor.Module.DesignerModule.ViewModels.Commands
{
    internal abstract class DesignerMouseCommandBase : ICommand 
    {
        protected DesignerVM _viewModel;

        public DesignerMouseCommandBase( DesignerVM viewModel)
        {
            _viewModel = viewModel;
        }

        protected abstract void onExecute(IDesignerMouseEventArgs args);

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            // Always true, so a bound control never disables this command.
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // A parameter of any other type throws InvalidCastException here, while null passes
            // through as null.
            onExecute((IDesignerMouseEventArgs)parameter);   
        }

        #endregion
    }

    internal class DesignerMouseLeftButtonDown : DesignerMouseCommandBase
    {
        public DesignerMouseLeftButtonDown(DesignerVM viewModel) : base( viewModel ) { }

        protected override void onExecute(IDesignerMouseEventArgs args)
        {
            // With no tool selected, the click is dropped.
            if (_viewModel.SelectedTool != null)
            {
                _viewModel.SelectedTool.HandleMouseLeftButtonDown(_viewModel.Scene, args);
            }
        }
    }

}
