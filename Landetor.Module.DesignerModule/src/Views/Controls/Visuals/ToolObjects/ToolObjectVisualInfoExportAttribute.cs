/*
 * A MEF metadata attribute that exports a class under the IToolObjectVisual contract and records
 * which tool-object interface it draws. ToolObjectVisualService matches this type's name against a
 * tool object's interfaces to pick the visual.
 */
using System;
using Landetor.Common.Designer.Tool;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    /// <summary>
    /// Exports a ToolObjectVisual 
    /// </summary>
    [global::System.ComponentModel.Composition.MetadataAttribute]
    [global::System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
    public class ToolObjectVisualInfoExportAttribute : global::System.ComponentModel.Composition.ExportAttribute, IToolObjectVisualInfo
    {
        public ToolObjectVisualInfoExportAttribute(Type toolObjectType)
            : base(typeof(IToolObjectVisual))
        {
            ToolObjectType = toolObjectType;
        }
        public Type ToolObjectType { get; set; }
    }
}
