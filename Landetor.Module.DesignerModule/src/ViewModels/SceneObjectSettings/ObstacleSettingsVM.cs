/*
 * Obstacle settings view model; all of its behaviour comes from the generic path-object settings
 * base.
 */
using Landetor.Common.Designer.Scene;
using System.ComponentModel.Composition;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
	[Export]
	public class ObstacleSettingsVM : PathObjectSettingsBaseVM<Landetor.Common.Designer.Scene.IObstacle>
	{
	}
}
