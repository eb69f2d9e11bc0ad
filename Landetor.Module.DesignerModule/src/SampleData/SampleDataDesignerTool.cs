/*
 * Auto-properties hold the tool's Name and IconUri. Assigning either does not raise the declared
 * PropertyChanged event.
 */
using Landetor.Common.Designer.Tool;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Input;
using System.ComponentModel;
namespace Landetor.Module.DesignerModule.SampleData
{
	public partial class SampleDataDesignerTool : ITool
	{
		public string Name
		{
			get;
			set;
		}

		public string IconUri
		{
			get;
			set;
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
