using Landetor.Common.Designer.Input;

namespace Landetor.Module.DesignerModule.ViewModels.Commands
{
	class DesignerMouseRightButtonDown : DesignerMouseCommandBase
	{
		public DesignerMouseRightButtonDown(DesignerVM viewModel)
			: base(viewModel)
		{
		}

		/// <summary>
		/// Without a selected tool the button press is ignored.
		/// </summary>
		protected override void onExecute(IDesignerMouseEventArgs args)
		{
			if (_viewModel.SelectedTool != null)
			{
				_viewModel.SelectedTool.HandleMouseRightButtonDown(_viewModel.Scene, args);
			}
		}
	}
}
