using System;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    /// <summary>
    /// A visual that previews a tool object; the MEF contract of ToolObjectVisualInfoExport.
    /// </summary>
    public interface IToolObjectVisual : IDisposable
    {
    }
}
