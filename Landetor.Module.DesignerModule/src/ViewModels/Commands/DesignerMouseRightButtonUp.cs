/*
 * Forwards a right-button release on the designer to the selected tool together with the view
 * model's scene, and does nothing while no tool is selected.
 */
using Landetor.Common.Designer.Input;

namespace Landetor.Module.DesignerModule.ViewModels.Commands
{
	class DesignerMouseRightButtonUp : DesignerMouseCommandBase
	{
		public DesignerMouseRightButtonUp(DesignerVM viewModel)
			: base(viewModel)
		{
		}

		protected override void onExecute(IDesignerMouseEventArgs args)
		{
			if (_viewModel.SelectedTool != null)
			{
				_viewModel.SelectedTool.HandleMouseRightButtonUp(_viewModel.Scene, args);
			}
		}
	}
}
