/*
 * Handles a key release in the designer. If the key is in the reserved table, its action runs and
 * handling stops there. Otherwise, the first available tool whose ShortcutKey matches becomes the
 * selected tool. Delete is the only reserved key, and it removes the selected scene object from
 * the view model's scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landetor.Common.Designer.Input;
using System.Windows.Input;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.ViewModels.Commands
{
	class DesignerKeyUp : DesignerKeyCommandBase
	{
		private Dictionary<Key, Action<IDesignerKeyEventArgs>> _reserved;

		public DesignerKeyUp(DesignerVM viewModel)
			: base(viewModel)
		{
			createReservedActions();
		}

		private void createReservedActions()
		{
			_reserved = new Dictionary<Key, Action<IDesignerKeyEventArgs>>();

			_reserved[Key.Delete] = (args) =>
			{
				_viewModel.Scene.RemoveObject(args.SelectedSceneObject);

			};
		}

		protected override void onExecute(IDesignerKeyEventArgs args)
		{
			if (_reserved.ContainsKey(args.Key))
			{
				_reserved[args.Key](args);
				return;
			}


			// FirstOrDefault keeps list order, so if two tools share a shortcut key, the earlier
			// tool wins. No match leaves the selection unchanged.
			var toolToChoose = _viewModel.AvailableTools.FirstOrDefault((el) =>
			{

				return el.ShortcutKey == args.Key;
			});

			if (toolToChoose != null)
			{
				_viewModel.SelectedTool = toolToChoose;
			}
		}

	}
}
