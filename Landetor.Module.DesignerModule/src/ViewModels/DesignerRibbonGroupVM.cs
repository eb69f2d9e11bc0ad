/*
 * MEF-exported ribbon view model with two commands. One shows the Designer view and the other the
 * ProjectSettings view, both in the region named MainRegion. Each command calls AddOrActivate with
 * the view type's full name. The injected DesignerViewOptions is exposed as a read-only property.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Landetor.Module.DesignerModule.Views;
using Landetor.Module.DesignerModule.ViewModels.Common;
using ISPrism.Region.Common.Extensions;

namespace Landetor.Module.DesignerModule.ViewModels
{
	[Export]
	public class DesignerRibbonGroupVM : NotificationObject
	{
		IRegionManager _regionManager;
		DesignerViewOptions _designerViewOptions;


		public DesignerViewOptions DesignerViewOptions
		{
			get
			{
				return _designerViewOptions;
			}
		}

		public ICommand ShowDesignerViewCommand { get; set; }
		public ICommand ShowProjectSettingsViewCommand { get; set; }
		[ImportingConstructor]
		public DesignerRibbonGroupVM(IRegionManager regionManager, DesignerViewOptions designerViewOptions)
		{
			_regionManager = regionManager;
			_designerViewOptions = designerViewOptions;
			// Both lambdas capture _regionManager, so the commands act on the region manager that
			// the container injected.
			ShowDesignerViewCommand =
				new DelegateCommand(() => _regionManager.AddOrActivate<Designer>("MainRegion", typeof(Designer).FullName));
			ShowProjectSettingsViewCommand =
				new DelegateCommand(() => _regionManager.AddOrActivate<ProjectSettings>("MainRegion", typeof(ProjectSettings).FullName));
		}
	}
}
