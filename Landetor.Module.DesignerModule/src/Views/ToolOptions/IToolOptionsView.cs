/*
 * View contract holding the tool options object it presents.
 */
using Landetor.Common.Designer.Tool;

namespace Landetor.Module.DesignerModule.Views.ToolOptions
{
    public interface IToolOptionsView
    {
        IToolOptions ToolOptions { get; set; }
    }
}
