/*
 * Reports the tool object type associated with the implementing visual.
 */
using System;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    public interface IToolObjectVisualInfo
    {
        Type ToolObjectType { get; }
    }
}
