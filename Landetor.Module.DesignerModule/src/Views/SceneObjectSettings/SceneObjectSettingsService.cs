/*
 * Picks the settings view for a scene object from the registered views, matching on implemented
 * interfaces. It first detaches the previously returned view by setting its SceneObject to null. A
 * null object yields the SceneSettings view from the service locator, and an unmatched object
 * yields null.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Landetor.Common.Designer.Scene;
using CommonServiceLocator;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
	[Export]
	public class SceneObjectSettingsService
	{
		ISceneObjectSettingView _currentSettingsView;

		[ImportMany(AllowRecomposition = true)]
		public Lazy<ISceneObjectSettingView, ISceneObjectSettingInfo>[] RegisteredSceneObjectSettings { get; set; }

		public object GetObjectSettingsView(ISceneObject sceneObj)
		{
			if (_currentSettingsView != null)
			{
				_currentSettingsView.SceneObject = null;
			}
			_currentSettingsView = null;


			if (sceneObj == null)
			{
				_currentSettingsView = ServiceLocator.Current.GetInstance<SceneSettings>();
				return _currentSettingsView;
			}

			var sceneObjType = sceneObj.GetType();

			var settingsView = RegisteredSceneObjectSettings.FirstOrDefault((el) =>
			{
				// GetInterface matches by simple type name. The first registration whose interface
				// the object implements wins.
				var interfaceType = sceneObjType.GetInterface(el.Metadata.SceneObjectType.Name);

				return interfaceType != null;
			});

			if (settingsView != null)
			{
				_currentSettingsView = settingsView.Value;
				_currentSettingsView.SceneObject = sceneObj;

				return _currentSettingsView;
			}
			return null;
		}
	}
}
