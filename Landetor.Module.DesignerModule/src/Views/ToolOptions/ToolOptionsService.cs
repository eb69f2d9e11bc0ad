using System;
using System.ComponentModel.Composition;
using System.Linq;
using Landetor.Common.Designer.Tool;

namespace Landetor.Module.DesignerModule.Views.ToolOptions
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public class ToolOptionsViewExportAttribute : ExportAttribute, IToolOptionsViewInfo
    {
        /// <summary>
        /// The given type is exposed as MEF metadata and matched against a tool's ToolOptions by
        /// ToolOptionsService.
        /// </summary>
        public ToolOptionsViewExportAttribute(Type toolOptionsType)
            : base(typeof(IToolOptionsView))
        {
            ToolOptionsType = toolOptionsType;
        }

        public Type ToolOptionsType { get; set; }
    }

    /// <summary>
    /// service that is aggregated on all IToolOptionsView implementations in this module
    /// IToolOptionsViews must define ToolOptionsViewExport exported as IToolOptionsView
    /// </summary>
    [Export]
    public class ToolOptionsService
    {
        [ImportMany(AllowRecomposition = true)]
        public Lazy<IToolOptionsView, IToolOptionsViewInfo>[] RegisteredToolOptionsViews
        {
            get;
            set;
        }

        /// <summary>
        /// returns options view for the tool, or null when the tool has no options or no view
        /// handles them.
        /// </summary>
        public object GetToolOptionsView(ITool tool)
        {
            if (tool == null || tool.ToolOptions == null) { return null; }

            var toolOptions = tool.ToolOptions;
            var view = RegisteredToolOptionsViews.FirstOrDefault(el => el.Metadata.ToolOptionsType.IsInstanceOfType(toolOptions));

            if (view != null)
            {
                view.Value.ToolOptions = toolOptions;
                return view.Value;
            }

            return null;
        }
    }
}
