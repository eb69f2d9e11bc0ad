/*
 * Base for settings view models of path-shaped scene objects. It holds one object of the type
 * parameter and listens to its point collection. On each point change, or when a new object is
 * assigned, it raises notices for the object and for its area, which a shared utility computes.
 */
using System.Collections.Specialized;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Scene.Interfaces;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.Designer;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
	public abstract class PathObjectSettingsBaseVM<SceneObjectType> : NotificationObject, ISceneObjectSettingVM
		where SceneObjectType : class, IPathObject
	{
		protected SceneObjectType _sceneObject;
		public virtual ISceneObject SceneObject
		{
			get 
			{
				return _sceneObject; 
			}
			set
			{
				// Detaching from the old object's points first keeps a replaced object from still
				// raising notices here.
				if(_sceneObject != null)
				{
					_sceneObject.Points.CollectionChanged -= Points_CollectionChanged;
				}
				// A value that is not of the type parameter becomes null, so no handler is
				// attached and SceneObjectArea reports 0.
				_sceneObject = value as SceneObjectType;
				if(_sceneObject != null)
				{
					_sceneObject.Points.CollectionChanged += Points_CollectionChanged;
				}

				sceneObjectChanged();
			}
		}

		protected virtual void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			sceneObjectChanged();
		}

		protected virtual void sceneObjectChanged()
		{
			RaisePropertyChanged(() => SceneObject);
			RaisePropertyChanged(() => SceneObjectArea);
		}

		public double SceneObjectArea
		{
			get
			{
				if (_sceneObject == null)
					return 0;

				return Utils.PathObjectArea(_sceneObject);
			}
		}
	}
}
