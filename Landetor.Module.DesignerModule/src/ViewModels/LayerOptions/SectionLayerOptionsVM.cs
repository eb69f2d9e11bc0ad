/*
 * Exposes the scene's sections to a layer options panel. SectionsList holds the collection
 * instance that the injected scene returned at construction, so changes made to that instance show
 * in bindings without reassignment.
 */
using System.ComponentModel.Composition;
using Landetor.Common.Designer.Scene;
using System.Collections.ObjectModel;
using Landetor.Common.Designer.Layer;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Events;

namespace Landetor.Module.DesignerModule.ViewModels.LayerOptions
{
	[Export]
	public class SectionLayerOptionsVM : NotificationObject
	{
		IEventAggregator _eventAggregator;
		ILayer _layer;
		IScene _scene;
		public ILayer Layer
		{
			get { return _layer; }
			set
			{
				_layer = value;
				onLayerChanged();
			}
		}
		
		public ObservableCollection<ISection> SectionsList
		{
			get;
			private set;
		}
			 
		[ImportingConstructor]
		public SectionLayerOptionsVM(IScene scene,  IEventAggregator eventAggr)
		{
			_scene = scene;
			// Read once here; SectionsList is never reassigned afterwards.
			SectionsList = _scene.Sections;
			_eventAggregator = eventAggr;
		}

		void onLayerChanged()
		{
			
		}
	}
}
