/*
 * Declares the PropertyChanged event for a sample-data implementation of IScene. Nothing in this
 * declaration raises the event.
 */
using Landetor.Common.Designer.Scene;
using System.ComponentModel;
using Landetor.Common.Designer.Tool;
using Landetor.Common.Designer.Scene.Interfaces;
namespace Landetor.Module.DesignerModule.SampleData
{
	public partial class SampleDataScene : IScene
	{
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
