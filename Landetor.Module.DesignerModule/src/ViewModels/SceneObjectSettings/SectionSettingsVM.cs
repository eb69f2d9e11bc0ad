/*
 * Backs the section settings panel. Given a scene object, it keeps it only if it is a section, and
 * reports the section's total segment length and its count of outlet nodes; it raises notices for
 * both when the object changes. Two commands use the injected region manager to navigate the
 * details region to the segment editor or the connector editor.
 */
using System;
using System.Linq;
using Landetor.Common.Designer.Scene;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
	[Export]
	public class SectionSettingsVM : NotificationObject, ISceneObjectSettingVM
	{
		ISection _section;

		public ICommand EditSegmentsCommand
		{
			get;
			private set;
		}
		
		public ICommand EditConnectorsCommand
		{
			get;
			private set;
		}

        public ISceneObject SceneObject
		{
			get
			{
				return _section;
			}
			set
			{
                // Any other object type leaves the field null, and both figures then read 0.
                _section = value as ISection;
				RaisePropertyChanged(() => SectionLength);
				RaisePropertyChanged(() => SceneObject);
				RaisePropertyChanged(() => SprinklersCount);
			}
		}
		
		public double SectionLength
		{
			get
			{
				if(_section == null)
					return 0;
				var list = _section.GetAllSegments();
				// Example: segments of length 2.5 and 4 give 6.5; a section with no segments gives
				// 0.
				var res = list.Sum(el => el.Length);
				return res;
			}
		}

		public int SprinklersCount
		{
			get
			{
				if(_section == null)
					return 0;
				var list = _section.GetAllNodes();
				// Only nodes typed as section outlets count, so other node kinds in the same
				// section are left out.
				return list.Where(el => el.SectionNodeType == SectionNodeType.SectionOutlet).Count();
			}
		}

		void Connections_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			RaisePropertyChanged(() => SectionLength);
		}

		IRegionManager _regionManager;
		[ImportingConstructor]
		public SectionSettingsVM(IRegionManager regionManager)
		{
			_regionManager = regionManager;
			createCommands();
		}

		private void createCommands()
		{
			// Prism resolves these view names inside the details region, so the names must match
			// the views registered for it.
			EditSegmentsCommand = new DelegateCommand(() =>
				{
					_regionManager.RequestNavigate(RegionNames.SceneObjectSettingsDetailsRegion, "SectionSegmentsSettings");
				});

			EditConnectorsCommand = new DelegateCommand(() =>
				{
					_regionManager.RequestNavigate(RegionNames.SceneObjectSettingsDetailsRegion, "SectionConnectorsSettings");
				});
		}
	}
}
