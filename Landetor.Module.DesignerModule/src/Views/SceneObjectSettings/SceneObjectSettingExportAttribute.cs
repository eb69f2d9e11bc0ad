/*
 * MEF export attribute that registers a class as an ISceneObjectSettingView. It attaches the
 * edited scene object type as metadata.
 */
using System;
using System.ComponentModel.Composition;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	[MetadataAttribute]
	public class SceneObjectSettingExportAttribute : ExportAttribute, ISceneObjectSettingInfo
	{
		public SceneObjectSettingExportAttribute(Type sceneObjectType)
			: base(typeof(ISceneObjectSettingView))
		{
			SceneObjectType = sceneObjectType;
		}

		public Type SceneObjectType { get; set; }
	}
}
