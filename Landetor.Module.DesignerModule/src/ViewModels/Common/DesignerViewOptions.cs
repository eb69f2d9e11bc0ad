/*
 * Holds two designer view switches, grid visibility and snap-to-grid, and exports them through
 * MEF; each setter raises a change notice on every assignment, even when the value is unchanged.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;

namespace Landetor.Module.DesignerModule.ViewModels.Common
{
	[Export]
	public class DesignerViewOptions : NotificationObject
	{
		bool _isGridVisible;
		public bool IsGridVisible
		{
			get { return _isGridVisible; }
			set
			{
				_isGridVisible = value;
				RaisePropertyChanged(() => IsGridVisible);
			}
		}

		bool _isSnapToGrid;
		public bool IsSnapToGrid
		{
			get { return _isSnapToGrid; }
			set
			{
				_isSnapToGrid = value;
				RaisePropertyChanged(() => IsSnapToGrid);
			
			}
		}

		public DesignerViewOptions()
		{
			// Goes through the setters rather than the fields, so construction also raises
			// notices; both options start on.
			IsGridVisible = true;
			IsSnapToGrid = true;
		}
	}
}
