/*
 * Handles mouse moves on the designer by passing the event and the view model's scene to the
 * selected tool; with no tool selected, the move is ignored.
 */
namespace Landetor.Module.DesignerModule.ViewModels.Commands 
{ 
    using Landetor.Common.Designer.Input;
    using Landetor.Common;
    
    internal class DesignerMouseMove : DesignerMouseCommandBase
    {
        public DesignerMouseMove(DesignerVM viewModel)
            : base(viewModel)
        {
        }

        protected override void onExecute(IDesignerMouseEventArgs args)
        {
            if (_viewModel.SelectedTool != null)
            {
                _viewModel.SelectedTool.HandleMouseMove(_viewModel.Scene, args);
            }
        }
    }
}
